using System;
using UnityEngine;

/// <summary>
/// 触发转发: passes the trigger messages of its object on to C# listeners.
/// </summary>
public class Trigger2DDivertor : MonoBehaviour {

    public event Action<Collider2D> onTriggerEnter2D;
    public event Action<Collider2D> onTriggerExit2D;

    void OnTriggerEnter2D(Collider2D collider) {
        if (onTriggerEnter2D != null) {
            onTriggerEnter2D(collider);
        }
    }

    void OnTriggerExit2D(Collider2D collider) {
        if (onTriggerExit2D != null) {
            onTriggerExit2D(collider);
        }
    }
}
