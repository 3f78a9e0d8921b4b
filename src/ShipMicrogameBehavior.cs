/*
 * Spins a ship until the Action button launches it along its facing. On Awake it attaches a
 * ShipBehavior to the ship, pointing back here, so that hitting a collider loses and entering a
 * trigger wins. Both results are passed on only when a handler is reachable.
 */
using UnityEngine;

public class ShipMicrogameBehavior : MonoBehaviour
{
    public GameObject ship;
    public GameObject casing;
    public float rotateSpeed = 5;
    public float fireSpeed = 5;
    private bool fired;
    private MicrogameGetterBehavior microgameGetterBehavior;
    private Rigidbody2D shipRigidbody2D;

    void Awake()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
        shipRigidbody2D = ship.GetComponent<Rigidbody2D>();
        ship.AddComponent<ShipBehavior>();
        ship.GetComponent<ShipBehavior>().shipMicrogameBehavior = this;
        // Keeps the ship's x and y angles and gives the casing a random z angle from 0 to 359.
        casing.transform.eulerAngles = new Vector3(ship.transform.eulerAngles.x, ship.transform.eulerAngles.y, Random.Range(0, 360));
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Action"))
        {
            fired = true;
            shipRigidbody2D.velocity = ship.transform.up * fireSpeed;
        }
    }

    void FixedUpdate()
    {
        if (!fired)
        {
            // Turns the ship by rotateSpeed degrees per physics step, wrapped below 360.
            ship.transform.eulerAngles = new Vector3(ship.transform.eulerAngles.x, ship.transform.eulerAngles.y, (ship.transform.eulerAngles.z + rotateSpeed) % 360);
        }
    }

    public void Win()
    {
        if (microgameGetterBehavior.microgameHandlerBehavior)
        {
            microgameGetterBehavior.microgameHandlerBehavior.Win();
        }
    }

    public void Lose()
    {
        if (microgameGetterBehavior.microgameHandlerBehavior)
        {
            microgameGetterBehavior.microgameHandlerBehavior.Lose();
            // Freezes the ship in place after a loss.
            shipRigidbody2D.bodyType = RigidbodyType2D.Static;
        }
    }
}
