/*
 * Hooks a collision-enter handler onto the bottom obstacle's Collision2DDivertor, adding the
 * component if it is absent, and DoDestroy unhooks it. The handler body is empty, so collisions
 * with the obstacle trigger nothing here.
 */
using UnityEngine;
using FenvaNix;

public class SceneObstacleMgr {

    public SceneObstacleMgr(StandardGameScene curScene, GameObject bottomObstacle) {
        _curScene = curScene;

        AddObstacleCollider(bottomObstacle);
    }

    private StandardGameScene _curScene;
    private Collision2DDivertor _collision2DDivertor;

    public void AddObstacleCollider(GameObject bottomGameObject) {
        Collider2D curGameObjectCllider = bottomGameObject.GetComponent<Collider2D>();
        if(curGameObjectCllider != null) {
            // Reuses an existing divertor instead of adding another. With no Collider2D, nothing
            // is hooked and _collision2DDivertor stays null.
            if((_collision2DDivertor = curGameObjectCllider.gameObject.GetComponent<Collision2DDivertor>()) == null) {
                _collision2DDivertor = curGameObjectCllider.gameObject.AddComponent<Collision2DDivertor>();
            }
            _collision2DDivertor.onCollisionEnter2D += _collision2DDivertor_onCollisionEnter2D;
        }
    }

    private void _collision2DDivertor_onCollisionEnter2D(Collision2D obj) {
    }

    public void DoDestroy(){
        _collision2DDivertor.onCollisionEnter2D -= _collision2DDivertor_onCollisionEnter2D;
    }
}
