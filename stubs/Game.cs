// Stand-in for the host game's classes that src/ calls, and for Photon's PhotonView.
using System;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public static class SemiFunc
{
    /// <summary>
    /// The scene's player avatars, inactive ones too, in the order they were added.
    /// </summary>
    public static List<PlayerAvatar> PlayerGetList() => Engine.FindAll<PlayerAvatar>();

    /// <summary>
    /// A spring toward the target, damped by the velocity.
    /// </summary>
    public static Vector3 PhysFollowPosition(Vector3 current, Vector3 target, Vector3 velocity, float stiffness)
    {
        return (target - current) * stiffness - velocity;
    }

    /// <summary>
    /// A spring about the axis of the turn still to go, by its angle in radians, damped by the
    /// angular velocity.
    /// </summary>
    public static Vector3 PhysFollowRotation(Transform transform, Quaternion targetRotation, Rigidbody rigidbody, float stiffness)
    {
        var turn = (targetRotation * Quaternion.Inverse(transform.rotation)).n;
        if (turn.W < 0) turn = -turn;
        var axis = new Vector3(turn.X, turn.Y, turn.Z);
        return axis.normalized * (2 * MathF.Atan2(axis.magnitude, turn.W) * stiffness) - rigidbody.angularVelocity;
    }
}

public class PlayerAvatar : MonoBehaviour
{
    public bool isDisabled;
    public PlayerTumble tumble;
    public PhotonView photonView = new PhotonView();
    public float fallDamageResetTimer;

    public void FallDamageResetSet(float time) => fallDamageResetTimer = time;
}

/// <summary>
/// A forced tumble ends when its override time runs out.
/// </summary>
public class PlayerTumble : MonoBehaviour
{
    public Rigidbody rb;
    public bool isTumbling;
    private float overrideTimer;

    public void TumbleRequest(bool isTumbling, bool playerInput) => this.isTumbling = isTumbling;

    public void TumbleOverrideTime(float time) => overrideTimer = time;

    void FixedUpdate()
    {
        if (overrideTimer > 0 && (overrideTimer -= Time.fixedDeltaTime) <= 0)
            isTumbling = false;
    }
}

public class PlayerController : MonoBehaviour
{
    void Start()
    {
        Console.WriteLine($"{this} Start");
    }
}

public class PlayerLook : MonoBehaviour;

namespace Photon.Pun
{
    public class PhotonView
    {
        public bool IsMine { get; set; }
    }
}
