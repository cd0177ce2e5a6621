using UnityEngine;

/// <summary>
/// The example's level as a scene would lay it out: a track and a cart whose seat has a rider next
/// to it, and the local player's way at z = 20 past a door and a 2D zone.
/// </summary>
public class Level
{
    public readonly Transform track;
    public readonly KinematicCoasterMover cart;
    public readonly CoasterSeatCarrier seat;
    public readonly PlayerAvatar rider, player;
    public readonly PlayerLook look;
    public readonly Animator door;
    public readonly Camera sideCam, camera;

    public Level()
    {
        Engine.LoadScene();
        track = new GameObject("Track").transform;
        // Waypoint_10 comes before Waypoint_2 and a support stands among them.
        foreach (var (name, x, z) in new[] { ("Waypoint_0", 0, 0), ("Waypoint_1", 4, 0), ("Waypoint_10", 0, 4), ("Support", 2, 2), ("Waypoint_2", 4, 4) })
            Place(name, new Vector3(x, 0, z)).transform.parent = track;

        var cartObject = Place("Cart", new Vector3(0, 0, 0));
        cartObject.SetActive(false);
        cart = cartObject.AddComponent<KinematicCoasterMover>();
        cart.waypointRoot = track;
        cart.startDelay = 0.5f;
        cart.speed = 4;
        // The model sits in its import frame, turned a little off its first stretch.
        cartObject.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, 0.3f), Vector3.up) * Quaternion.Euler(cart.meshEulerOffset);
        seat = cartObject.AddComponent<CoasterSeatCarrier>();
        seat.seatPoint = Place("Seat", new Vector3(0, 1, 0)).transform;
        seat.seatPoint.parent = cartObject.transform;
        cartObject.SetActive(true);
        rider = AddPlayer("Rider", new Vector3(0.5f, 1, 0));

        player = AddPlayer("Player", new Vector3(-10, 0, 20.3f));
        player.photonView.IsMine = true;
        player.gameObject.AddComponent<PlayerController>();
        look = player.gameObject.AddComponent<PlayerLook>();
        camera = Place("Camera", player.transform.position).AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
        camera.transform.parent = player.transform;

        door = Place("Door", new Vector3(0, 0, 20)).AddComponent<Animator>();
        door.gameObject.AddComponent<OneTimeDoorOpener>().doorAnimator = door;
        sideCam = Place("SideCam", new Vector3(10, 2, 10)).AddComponent<Camera>();
        sideCam.enabled = false;
        var zone = Place("Zone", new Vector3(10, 0, 20)).AddComponent<Zone2DTrigger>();
        zone.sideCam = sideCam;
        zone.lockZ = 20;
    }

    /// <summary>
    /// A player's avatar with its tumble body.
    /// </summary>
    public PlayerAvatar AddPlayer(string name, Vector3 position)
    {
        var body = Place(name, position);
        var avatar = body.AddComponent<PlayerAvatar>();
        avatar.tumble = body.AddComponent<PlayerTumble>();
        avatar.tumble.rb = body.AddComponent<Rigidbody>();
        return avatar;
    }

    private static GameObject Place(string name, Vector3 position)
    {
        var placed = new GameObject(name);
        placed.transform.position = position;
        return placed;
    }
}
