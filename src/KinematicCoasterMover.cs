/*
 * Moves the object at constant speed through the children of waypointRoot named Waypoint_<number>,
 * in numeric order, after a start delay. Awake sorts the waypoints and places the object on the
 * first one. Update counts down the delay, then steps toward the current waypoint while turning to
 * face it, with the mesh correction applied. AdvanceIndex either restarts the cycle with a fresh
 * delay or disables the component.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class KinematicCoasterMover : MonoBehaviour
{
    [Header("Waypoints & Timing")]
    public Transform waypointRoot;
    public float speed = 5f;
    public float startDelay = 10f;
    public bool loop = true;
    public float rotationSpeed = 5f;

    [Header("Mesh Import Rotation Correction (tweak in Inspector)")]
    public Vector3 meshEulerOffset = new Vector3(-90, 180, -0.085f);

    /// <summary>
    /// Anchored at the end, so a name must finish with digits, which become the sort key:
    /// Waypoint_10 sorts after Waypoint_2, unlike plain string order.
    /// </summary>
    private static readonly Regex regex = new Regex(@"Waypoint_(\d+)$");
    private Transform[] waypoints;
    private int idx;
    private float delayTimer;
    private bool started;

    private Quaternion originalRotation;
    private Quaternion meshOffsetQuat;

    void Awake()
    {
        originalRotation = transform.rotation;

        // GetComponentsInChildren also returns waypointRoot itself and inactive children; OrderBy
        // is stable, so duplicate numbers keep the order they were found in.
        waypoints = waypointRoot
            .GetComponentsInChildren<Transform>(true)
            .Where(t => regex.IsMatch(t.name))
            .Select(t => new { t, i = int.Parse(regex.Match(t.name).Groups[1].Value) })
            .OrderBy(x => x.i)
            .Select(x => x.t)
            .ToArray();

        meshOffsetQuat = Quaternion.Euler(meshEulerOffset);

        idx = 0;
        delayTimer = startDelay;
        started = false;

        if (waypoints.Length > 0)
            transform.position = waypoints[0].position;
    }

    void Update()
    {
        if (waypoints == null || waypoints.Length == 0) return;

        if (!started)
        {
            delayTimer -= Time.deltaTime;
            transform.rotation = originalRotation;
            if (delayTimer <= 0f)
                started = true;
        }
        else
        {
            // On first waypoint of a loop, snap to look at next waypoint
            if (idx == 0 && transform.rotation == originalRotation && waypoints.Length > 1)
            {
                // Rotation equal to originalRotation marks the first frame after the delay,
                // because the delay branch resets the rotation every frame; snapping here gives
                // the slerp a heading to start from.
                Vector3 dir0 = (waypoints[1].position - waypoints[0].position).normalized;
                transform.rotation = Quaternion.LookRotation(dir0, Vector3.up) * meshOffsetQuat;
            }

            Vector3 target = waypoints[idx].position;
            Vector3 toTarget = target - transform.position;
            float dist = speed * Time.deltaTime;

            // Snapping when the target is within one frame's travel prevents overshoot: at speed 5
            // and 0.02 s that travel is 0.1 units, so a target 0.08 away is reached exactly and
            // the leftover 0.02 is dropped.
            if (toTarget.magnitude <= dist)
            {
                transform.position = target;
                AdvanceIndex();
            }
            else
            {
                transform.position += toTarget.normalized * dist;
                Quaternion aim = Quaternion.LookRotation(toTarget.normalized, Vector3.up) * meshOffsetQuat;
                // Slerp clamps its factor, so a rotationSpeed*deltaTime of 1 or more turns the
                // object fully onto aim in one frame.
                transform.rotation = Quaternion.Slerp(transform.rotation, aim, rotationSpeed * Time.deltaTime);
            }
        }
    }

    private void AdvanceIndex()
    {
        idx++;
        if (idx >= waypoints.Length)
        {
            if (loop)
            {
                idx = 0;
                delayTimer = startDelay;
                started = false;
                transform.rotation = originalRotation;
            }
            else
            {
                enabled = false;
            }
        }
    }

    void OnDrawGizmos()
    {
        if (waypointRoot == null) return;

        var wps = waypointRoot
            .GetComponentsInChildren<Transform>(true)
            .Where(t => regex.IsMatch(t.name))
            .Select(t => new { p = t.position, i = int.Parse(regex.Match(t.name).Groups[1].Value) })
            .OrderBy(x => x.i)
            .Select(x => x.p)
            .ToArray();

        Gizmos.color = Color.cyan;
        for (int i = 0; i + 1 < wps.Length; i++)
            Gizmos.DrawLine(wps[i], wps[i + 1]);
    }
}
