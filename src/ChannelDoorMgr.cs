/*
 * Collects balls that touch the channel door into a queue. The constructor hooks a handler onto
 * the door's Collision2DDivertor, adding the component if it is absent. The handler enqueues any
 * colliding object on one of the four ball area layers, and DoDestroy unhooks it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaNix;

public class ChannelDoorMgr {

    private StandardGameScene _curScene;
    private Collision2DDivertor _collision2DDivertor;

    public ChannelDoorMgr(StandardGameScene curScene, GameObject chanelDoor) {
        WaitForEnterChannelBallQueue = new Queue<GameObject>();
        _curScene = curScene;
        AddObstacleCollider(chanelDoor);
    }

    public void AddObstacleCollider(GameObject channelDoor) {
        Collider2D curGameObjectCllider = channelDoor.GetComponent<Collider2D>();
        if (curGameObjectCllider != null) {
            // Reuses a divertor already on the object rather than adding a second one.
            if ((_collision2DDivertor = curGameObjectCllider.gameObject.GetComponent<Collision2DDivertor>()) == null) {
                _collision2DDivertor = curGameObjectCllider.gameObject.AddComponent<Collision2DDivertor>();
            }
            _collision2DDivertor.onCollisionEnter2D += _collision2DDivertor_onCollisionEnter2D;
        }
    }

    public Queue<GameObject> WaitForEnterChannelBallQueue { get; set; }

    private void _collision2DDivertor_onCollisionEnter2D(Collision2D obj) {
        if (obj.gameObject.layer.Equals(MyDefine.LayerTopAreaBall) || obj.gameObject.layer.Equals(MyDefine.LayerLeftAreaBall) || obj.gameObject.layer.Equals(MyDefine.LayerMiddleAreaBall) || obj.gameObject.layer.Equals(MyDefine.LayerRightAreaBall)) {
            // Contains scans the queue, so a ball that touches the door again while waiting is
            // queued only once.
            if (!WaitForEnterChannelBallQueue.Contains(obj.gameObject)) {
                WaitForEnterChannelBallQueue.Enqueue(obj.gameObject);
            }
        }
    }

    public void DoDestroy() {
        _collision2DDivertor.onCollisionEnter2D -= _collision2DDivertor_onCollisionEnter2D;
    }
}
