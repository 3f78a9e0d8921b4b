/*
 * Randomizes the target position and the starting cannon angle, then lets the vertical axis tilt
 * the cannon between min and max degrees. The first Action press is stored in Update and acted on
 * in FixedUpdate. There the code spawns one ball moving along the cannon's facing direction and
 * spins it on each step. A ball past x = 10 or y = 7 reports a loss, unless a win has already been
 * recorded. A win comes through the CannonTargetBehavior that Start attaches to the target.
 */
using UnityEngine;

public class CannonMicrogameBehavior : MonoBehaviour
{
    MicrogameGetterBehavior microgameGetterBehavior;
    public GameObject cannonPivot, cannon, cannonball, target;
    GameObject l_cannonBall;
    bool fired, firePressed;
    public float speed = 0.01f, max = 90, min = -90;
    public float cannonballSpeed = 5;
    public Vector3 minTargetPosition, maxTargetPosition; 
    void Start()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
        // Attaches the trigger handler at runtime and gives it a reference back to this component
        // so it can call Win.
        target.AddComponent<CannonTargetBehavior>();
        target.GetComponent<CannonTargetBehavior>().cannonMicrogameBehavior = this;
        target.transform.position = new Vector3(UnityEngine.Random.Range(minTargetPosition.x, maxTargetPosition.x), UnityEngine.Random.Range(minTargetPosition.y, maxTargetPosition.y), 0);
        // Float Random.Range includes both ends, so the starting angle can be exactly min or max.
        cannonPivot.transform.eulerAngles= new Vector3(cannonPivot.transform.eulerAngles.x, cannonPivot.transform.eulerAngles.y, UnityEngine.Random.Range(min, max));
    }

    private void FixedUpdate()
    {
        if (fired && l_cannonBall)
        {
            // These bounds assume the cannon fires to the right and upward; a ball leaving through
            // the left or bottom never reports here.
            if (l_cannonBall.transform.position.x > 10.0f || l_cannonBall.transform.position.y > 7f)
            {
                if (microgameGetterBehavior.microgameHandlerBehavior && !microgameGetterBehavior.microgameHandlerBehavior.won)
                {
                    microgameGetterBehavior.microgameHandlerBehavior.Lose();
                }
            }
            l_cannonBall.transform.eulerAngles = new Vector3(l_cannonBall.transform.eulerAngles.x, l_cannonBall.transform.eulerAngles.y, l_cannonBall.transform.eulerAngles.z - 10f);
        }
        // fired makes this run once, even though firePressed stays true.
        if (firePressed && !fired)
        {
            fired = true;
            l_cannonBall = Instantiate(cannonball, cannon.transform.position, Quaternion.identity);
            // Uses a 3D Rigidbody, so the target is hit through the 3D OnTriggerEnter.
            l_cannonBall.GetComponent<Rigidbody>().velocity = cannon.transform.right * cannonballSpeed;
        }
    }

    void Update()
    {
        // Read every frame and kept for the next physics step, which a frame may not have.
        if (Input.GetButtonDown("Action"))
        {
            firePressed = true;
        }
        // DeltaAngle turns the 0-360 euler value into -180 to 180 so a negative min clamps
        // correctly; 350° becomes -10°. The step of speed degrees is per frame, not scaled by
        // time.
        cannonPivot.transform.eulerAngles = new Vector3(cannonPivot.transform.eulerAngles.x, cannonPivot.transform.eulerAngles.y, Mathf.Clamp(Mathf.DeltaAngle(0f, cannonPivot.transform.eulerAngles.z) + Input.GetAxisRaw("Vertical") * speed, min, max));
    }

    public void Win()
    {
        if (microgameGetterBehavior.microgameHandlerBehavior)
        {
            microgameGetterBehavior.microgameHandlerBehavior.Win();
        }
    }
}
