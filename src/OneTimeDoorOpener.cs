/*
 * Fires the Animator trigger once, on the first physics step in which any enabled player is within
 * triggerDistance; after that, hasTriggered skips every check for the life of the component.
 */
using UnityEngine;

public class OneTimeDoorOpener : MonoBehaviour
{
    [Tooltip("Animator to control")]
    public Animator doorAnimator;
    [Tooltip("Distance to player that opens the door")]
    public float triggerDistance = 2f;
    [Tooltip("Name of the trigger parameter in Animator")]
    public string triggerName = "Open";

    private bool hasTriggered = false;

    void FixedUpdate()
    {
        if (hasTriggered) return;

        foreach (var p in SemiFunc.PlayerGetList())
        {
            if (p.isDisabled) continue;
            var dist = Vector3.Distance(transform.position, p.transform.position);
            if (dist <= triggerDistance)
            {
                doorAnimator.SetTrigger(triggerName);
                hasTriggered = true;
                break;
            }
        }
    }
}
