/*
 * Keeps an object aloft by pushing it diagonally up-right for flyingTime seconds after each Action
 * press. Otherwise its horizontal motion stops and gravity pulls it down. Gravity eases in from
 * zero over 0.75 s at wake. Falling below y = -4.7 freezes the object and reports a loss. Touching
 * this component's object reports a win, carries the flyer along as a child, moves this object off
 * toward (10, 9) and spins it with a speed that ramps to 15.
 */
using DG.Tweening;
using UnityEngine;

public class FlyingMicrogameBehavior : MonoBehaviour
{
    public GameObject flyingObject;
    public Rigidbody2D rigidBody;
    public float speed = 1f, flyingTime = 0.5f;
    MicrogameGetterBehavior microgameGetterBehavior;
    bool isFlying, lastInput, tweenStarted;
    public float winRotateSpeed;
    private bool won = false;
    float flyingTimeLeft, gravityScale;
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject == flyingObject)
        {
            if (microgameGetterBehavior.microgameHandlerBehavior)
            {
                microgameGetterBehavior.microgameHandlerBehavior.Win();
            }
            won = true;
            rigidBody.bodyType = RigidbodyType2D.Static;
            flyingObject.transform.SetParent(transform);
            transform.DOMove(new Vector3(10, 9, 0), 0.7f).SetEase(Ease.InQuad);
            DOTween.To(() => winRotateSpeed, x => winRotateSpeed = x, 15, 0.4f).SetEase(Ease.InQuad);
        }
    }

    void Awake()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
        // Overwrites whatever was assigned to the public rigidBody field with the flyer's own
        // body.
        rigidBody = flyingObject.GetComponent<Rigidbody2D>();
        gravityScale = rigidBody.gravityScale;
        rigidBody.gravityScale = 0;
        DOTween.To(() => rigidBody.gravityScale, x => rigidBody.gravityScale = x, gravityScale, 0.75f).SetEase(Ease.InQuad);
    }

    void Update()
    {
        if (flyingTimeLeft > 0)
        {
            flyingTimeLeft -= Time.deltaTime;
        }
        else
        {
            flyingTimeLeft = 0;
            isFlying = false;
        }
        // lastInput holds the previous frame's press. Together with !isFlying, this means a new
        // press cannot restart a flight that is still running.
        if (Input.GetButtonDown("Action") && !lastInput && !isFlying)
        {
            isFlying = true;
            flyingTimeLeft = flyingTime;
        }
        if (isFlying)
        {
            // Upward speed is 0.7 of the horizontal speed; for example, speed 1 gives (1, 0.7).
            rigidBody.velocity = new Vector3(speed, speed * 0.7f, 0); 
        }
        else
        {
            rigidBody.velocity = new Vector3(0, rigidBody.velocity.y, 0);
        }
        // Checked every frame, so Lose is called again for as long as the object stays below the
        // line.
        if (flyingObject.transform.position.y < -4.7)
        {
            rigidBody.bodyType = RigidbodyType2D.Static;
            if (microgameGetterBehavior.microgameHandlerBehavior)
            {
                microgameGetterBehavior.microgameHandlerBehavior.Lose();
            }
        }
        lastInput = Input.GetButtonDown("Action");
    }

    private void FixedUpdate()
    {
        if (won)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z - winRotateSpeed);
        }
        // Spins the flyer 20 degrees per physics step throughout the game.
        flyingObject.transform.eulerAngles = new Vector3(flyingObject.transform.eulerAngles.x, flyingObject.transform.eulerAngles.y, flyingObject.transform.eulerAngles.z - 20f);
    }
}
