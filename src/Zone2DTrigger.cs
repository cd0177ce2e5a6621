/*
 * Switches the local player into a side view while they are near this object. On entry it enables
 * sideCam and turns off the player's main camera object and PlayerLook script. While the mode is
 * active, each physics step pins the avatar's Z to lockZ and its yaw to 90 degrees, and leaving
 * the area restores everything.
 */
using System.Linq;
using UnityEngine;

public class Zone2DTrigger : MonoBehaviour
{
    [Tooltip("Side view camera to enable when in 2D mode")]
    public Camera sideCam;
    [Tooltip("Z position to lock the player at")]
    public float lockZ = 0f;
    [Tooltip("Radius around this object to trigger 2D mode")]
    public float triggerRadius = 4f;

    private bool isIn2D = false;
    private PlayerAvatar localAvatar;
    private GameObject playerCamObject;
    private MonoBehaviour playerLookScript;

    void FixedUpdate()
    {
        if (localAvatar == null)
        {
            // photonView.IsMine picks the avatar this client controls; the result is cached and
            // searched for again only while it is null.
            localAvatar = SemiFunc.PlayerGetList()
                .FirstOrDefault(p => p != null && p.photonView.IsMine && !p.isDisabled);
        }
        if (localAvatar == null) return;

        float dist = Vector3.Distance(localAvatar.transform.position, transform.position);

        // Leaving needs one unit beyond triggerRadius: with a radius of 4, the mode starts at 4 or
        // less but ends only past 5, so standing at the edge does not toggle it every step.
        if (!isIn2D && dist <= triggerRadius)
        {
            isIn2D = true;

            // Only the camera's own object is deactivated: its root holds the avatar itself.
            if (playerCamObject == null)
            {
                var cam = localAvatar
                    .GetComponentsInChildren<Camera>(true)
                    .FirstOrDefault(c => c.CompareTag("MainCamera"));
                if (cam != null)
                    playerCamObject = cam.gameObject;
            }

            if (playerLookScript == null)
            {
                // Matched by type name as a string, so any class named PlayerLook under the avatar
                // qualifies.
                playerLookScript = localAvatar
                    .GetComponentsInChildren<MonoBehaviour>(true)
                    .FirstOrDefault(c => c.GetType().Name == "PlayerLook");
            }

            if (sideCam)     sideCam.enabled    = true;
            if (playerCamObject) playerCamObject.SetActive(false);
            if (playerLookScript) playerLookScript.enabled = false;
        }
        else if (isIn2D && dist > triggerRadius + 1f)
        {
            if (sideCam)       sideCam.enabled    = false;
            if (playerCamObject) playerCamObject.SetActive(true);
            if (playerLookScript) playerLookScript.enabled = true;

            isIn2D = false;
        }

        if (isIn2D && localAvatar != null)
        {
            var pos = localAvatar.transform.position;
            pos.z = lockZ;
            localAvatar.transform.position = pos;

            var euler = localAvatar.transform.eulerAngles;
            euler.y = 90f;
            localAvatar.transform.rotation = Quaternion.Euler(euler);
        }
    }
}
