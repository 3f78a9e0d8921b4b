/*
 * Drives a body right at a constant conveyorSpeed and, when space is pressed while a short
 * downward ray finds ground, launches it straight up.
 */
using UnityEngine;

public class ConveyorPlayerBehavior : MonoBehaviour
{
    Rigidbody2D rigidBody2D;
    public float conveyorSpeed = 20f, jumpPower = 50;
    bool grounded, jumpPressed;
    void Start()
    {
        rigidBody2D = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        // The ray reaches 0.1 past the bottom of a body whose height equals its scale. For
        // example, scale y = 1 gives a length of 0.6.
        grounded = Physics2D.Raycast(transform.position, -Vector2.up, transform.localScale.y / 2f + 0.1f, LayerMask.GetMask("Default")).collider;

        if(jumpPressed && grounded)
        {
            // A jump sets horizontal velocity to zero for that step; the next grounded-or-airborne
            // step restores conveyorSpeed.
            rigidBody2D.velocity = new Vector2(0, jumpPower);
        } 
        else
        {
            rigidBody2D.velocity = new Vector2(conveyorSpeed, rigidBody2D.velocity.y);
        }
        // Cleared on every step, so a press made while airborne is dropped instead of buffered
        // until landing.
        jumpPressed = false;
    }

    // Read every frame and kept for the next physics step, which a frame may not have.
    void Update()
    {
        if (Input.GetKeyDown("space"))
        {
            jumpPressed = true;
        }
    }
}
