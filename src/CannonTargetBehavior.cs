/*
 * Reports a win to the owning cannon microgame on any trigger entry, then shrinks itself to
 * nothing over 0.2 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class CannonTargetBehavior : MonoBehaviour
{
    public CannonMicrogameBehavior cannonMicrogameBehavior;
    private void OnTriggerEnter()
    {
        cannonMicrogameBehavior.Win();
        transform.DOScale(new Vector3(0, 0, 0), 0.2f);
    }
}
