// The start: does the mod loader's and the engine's part (loads the plug-in, lays out a scene, runs
// frames) and prints what happens.
using System;
using UnityEngine;

// The loader adds the plug-in to a new GameObject under its manager; the engine runs its Awake.
var plugin = new GameObject("CoasterMod");
plugin.transform.parent = new GameObject("BepInEx_Manager").transform;
plugin.AddComponent<CoasterMod.CoasterMod>();

var level = new Level();
Console.WriteLine($"scene changed: plug-in kept {Engine.FindAll<CoasterMod.CoasterMod>().Count}, detached {plugin.transform.parent == null}, {plugin.hideFlags}");
foreach (var (from, to, color) in Engine.DrawGizmos())
    Console.WriteLine($"gizmo {from} to {to}, cyan {color.Equals(Color.cyan)}");

var (opened, sideView) = (0, false);
for (int frame = 1; frame <= 300; frame++)
{
    // The local player walks at 10 units a second to x = 20 and back.
    var player = level.player.transform;
    player.position += new Vector3(frame <= 150 ? 0.2f : -0.2f, 0, 0);
    Engine.Frame();

    if (frame % 25 == 0)
        Console.WriteLine($"{frame}: cart at {level.cart.transform.position}, rider {Vector3.Distance(level.rider.transform.position, level.seat.seatPoint.position):F2} from seat, tumbling {level.rider.tumble.isTumbling}");
    if (level.door.triggersSet.Count != opened)
        Console.WriteLine($"{frame}: door trigger {level.door.triggersSet[opened++]} set, player x {player.position.x:F1}");
    if (level.sideCam.enabled != sideView || sideView && frame % 20 == 0)
        Console.WriteLine($"{frame}: side cam {level.sideCam.enabled}, PlayerLook {level.look.enabled}, camera active {level.camera.gameObject.activeSelf}, player active {player.gameObject.activeSelf}, z {player.position.z:F2}, yaw {player.eulerAngles.y:F1}");
    sideView = level.sideCam.enabled;
}
