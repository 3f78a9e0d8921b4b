/*
 * Adds extra gravity to a 2D body only while it is falling, so it comes down faster than it rises.
 */
using UnityEngine;

public class HeavyJumpBehavior : MonoBehaviour
{
    public float fallGravity = 2.5f;
    private Rigidbody2D rigidBody2D;
    private void Start()
    {
        rigidBody2D = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if(rigidBody2D.velocity.y < 0)
        {
            // Adds (fallGravity - 1) times gravity on top of normal gravity. The default 2.5 gives
            // 2.5× gravity while descending.
            rigidBody2D.velocity += Vector2.up * Physics2D.gravity.y * (fallGravity - 1) * Time.deltaTime;
        }
    }
}
