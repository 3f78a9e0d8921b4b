/*
 * Forwards the ship's collisions to a loss and its trigger entries to a win.
 */
using UnityEngine;

public class ShipBehavior : MonoBehaviour
{
    public ShipMicrogameBehavior shipMicrogameBehavior;

    void OnCollisionEnter2D()
    {
        shipMicrogameBehavior.Lose();
    }

    void OnTriggerEnter2D()
    {
        shipMicrogameBehavior.Win();
    }
}
