/*
 * Spawns a bubble at x = -10 with an object parented to it, then drifts the bubble right while
 * bobbing until Action is pressed. The press detaches the object and gives it gravity so it falls,
 * and it also plays the bubble's animation. The drift speed eases from 0 up to the inspector value
 * over 1.5 s. FixedUpdate reports a loss whenever the object is past x = 10 or below y = -5.
 */
using DG.Tweening;
using UnityEngine;

public class BubbleMicrogameBehavior : MonoBehaviour
{
    public GameObject bubblePrefab, objectPrefab;
    public float gravityScale = 4f;
    public float bubbleSpeed, fallSpeed;
    float floatY;
    float originalY = 3, originalSpeed;
    GameObject bubble;
    Animator bubbleAnimator;
    GameObject c_object;
    Animator c_animator;
    public GameObject land;
    bool popped;
    void Start()
    {
        bubble = Instantiate(bubblePrefab, new Vector3(-10, 0, 2), Quaternion.identity);
        bubbleAnimator = bubble.GetComponent<Animator>();
        // Both animators start frozen. The bubble resumes at 1.5 on pop, and the object resumes
        // when BubbleLandBehavior catches it.
        bubbleAnimator.speed = 0f;
        c_object = Instantiate(objectPrefab, new Vector3(-10, 0, 1), Quaternion.identity);
        c_animator = c_object.GetComponent<Animator>();
        c_animator.speed = 0f;
        c_object.transform.parent = bubble.transform;
        originalSpeed = bubbleSpeed;
        bubbleSpeed = 0;
        DOTween.To(() => bubbleSpeed, x => bubbleSpeed = x, originalSpeed, 1.5f).SetEase(Ease.InQuad);
    }

    void FixedUpdate()
    {
        // Bobs around y = 3 with an amplitude of 1/8 unit. The value is computed in physics steps
        // and read by Update.
        floatY = originalY + Mathf.Sin(Time.time * 8) / 8;
        if (c_object.transform.position.x >= 10 || c_object.transform.position.y <= -5)
        {
            // Called on every physics step while the object is out of bounds, not just once.
            GetComponent<MicrogameGetterBehavior>().microgameHandlerBehavior.Lose();
        }
    }

    void Update()
    {
        if (Input.GetButtonDown("Action"))
        {
            c_object.transform.parent = null;
            c_object.GetComponent<Rigidbody2D>().gravityScale = gravityScale;
            bubbleAnimator.speed = 1.5f;
            popped = true;
        }
        else if(bubble && !popped)
        {
            // Moves at bubbleSpeed × 50 units per second; for example, bubbleSpeed 0.1 gives 5
            // units/s. Movement stops once popped.
            bubble.transform.position = new Vector3(bubble.transform.position.x + Time.deltaTime * (bubbleSpeed * 50), floatY, 0);
        }
    }
}
