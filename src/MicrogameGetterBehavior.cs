/*
 * Finds the object tagged "microgameHandler" at Start and caches its MicrogameHandlerBehavior. The
 * field stays null when there is no such object, and the scripts here test for that.
 */
using UnityEngine;

public class MicrogameGetterBehavior : MonoBehaviour
{
    public GameObject microgameHandler;
    public MicrogameHandlerBehavior microgameHandlerBehavior;
    void Start()
    {
        microgameHandler = GameObject.FindGameObjectWithTag("microgameHandler");
        if (microgameHandler)
        {
            microgameHandlerBehavior = microgameHandler.GetComponent<MicrogameHandlerBehavior>();
        }
    }

}
