/*
 * On any 3D collision, reports a win to the handler and destroys its own object. Without a
 * handler, the object stays.
 */
using UnityEngine;

public class WinColliderBehavior : MonoBehaviour
{
    private MicrogameGetterBehavior microgameGetterBehavior;

    // Start is called before the first frame update
    void Start()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
    }

    void OnCollisionEnter()
    {
        if (microgameGetterBehavior.microgameHandlerBehavior)
        {
            microgameGetterBehavior.microgameHandlerBehavior.Win();
            Destroy(gameObject);
        }
    }
}
