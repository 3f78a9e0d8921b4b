/*
 * When an object tagged "bubbleApple" collides with this one, resumes that object's animation,
 * freezes its body in place and reports a win to the handler, if a handler exists.
 */
using DG.Tweening;
using UnityEngine;

public class BubbleLandBehavior : MonoBehaviour
{
    MicrogameGetterBehavior microgameGetterBehavior;
    void Start()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (microgameGetterBehavior.microgameHandlerBehavior && collision.gameObject.tag == "bubbleApple")
        {
            var animator = collision.gameObject.GetComponent<Animator>();
            var rigidBody2D = collision.gameObject.GetComponent<Rigidbody2D>();
            // The apple's animator is started here; BubbleMicrogameBehavior spawns it with speed
            // 0.
            animator.speed = 1f;
            rigidBody2D.bodyType = RigidbodyType2D.Static;
            microgameGetterBehavior.microgameHandlerBehavior.Win();
        }
    }
}
