/*
 * Latches onto the first enabled player found within grabDistance of seatPoint. Every physics step
 * after that, it holds that player in forced tumble while impulses pull their tumble rigidbody
 * toward the seat's position and rotation. This class never sets playerTarget back to null, and
 * while the player is disabled the drive only pauses.
 */
using UnityEngine;

public class CoasterSeatCarrier : MonoBehaviour
{
    [Tooltip("Child under the cart where the player sits (must be parented)")]
    public Transform seatPoint;
    [Header("Grab & Follow Settings")]
    [Tooltip("How close the player must be to latch on")]
    public float grabDistance = 1.0f;
    [Tooltip("Spring stiffness for position follow")]
    public float positionStiffness = 10f;
    [Tooltip("Spring stiffness for rotation follow")]
    public float rotationStiffness = 0.2f;

    private PlayerAvatar playerTarget;

    void FixedUpdate()
    {
        // 1) Find player if none latched yet
        if (playerTarget == null)
        {
            foreach (var p in SemiFunc.PlayerGetList())
            {
                if (p.isDisabled) continue;
                // Uses <=, so a player exactly at grabDistance latches, and list order decides
                // between players in range.
                if (Vector3.Distance(seatPoint.position, p.transform.position) <= grabDistance)
                {
                    playerTarget = p;
                    break;
                }
            }
        }

        // 2) If latched, drive physics
        if (playerTarget != null && !playerTarget.isDisabled)
        {
            var rb = playerTarget.tumble.rb;
            // ensure not in normal tumble
            if (!playerTarget.tumble.isTumbling)
                playerTarget.tumble.TumbleRequest(true, false);
            // Both calls repeat every physics step for as long as the player stays latched.
            playerTarget.tumble.TumbleOverrideTime(1f);
            playerTarget.FallDamageResetSet(0.1f);

            // position follow
            Vector3 force = SemiFunc.PhysFollowPosition(
                playerTarget.tumble.transform.position,
                seatPoint.position,
                rb.velocity,
                positionStiffness
            );
            // positionStiffness scales both the follow computation and the impulse: with stiffness
            // 10 and a fixedDeltaTime of 0.02, the returned force is multiplied by 0.2.
            rb.AddForce(force * (positionStiffness * Time.fixedDeltaTime), ForceMode.Impulse);

            // rotation follow
            Vector3 torque = SemiFunc.PhysFollowRotation(
                playerTarget.tumble.transform,
                seatPoint.rotation,
                rb,
                rotationStiffness
            );
            rb.AddTorque(torque * Time.fixedDeltaTime, ForceMode.Impulse);
        }
    }
}
