using System;
using UnityEngine;

/// <summary>
/// 碰撞转发: passes the physics messages of its object on to C# listeners.
/// </summary>
public class Collision2DDivertor : MonoBehaviour {

    public event Action<Collision2D> onCollisionEnter2D;
    public event Action<Collision2D> onCollisionStay2D;

    void OnCollisionEnter2D(Collision2D collision) {
        if (onCollisionEnter2D != null) {
            onCollisionEnter2D(collision);
        }
    }

    void OnCollisionStay2D(Collision2D collision) {
        if (onCollisionStay2D != null) {
            onCollisionStay2D(collision);
        }
    }
}
