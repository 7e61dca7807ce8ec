// The host's part, played in place of the engine: the scene as the engine would load it, and the
// player loop run from input lines (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public static class Example
{
    /// <summary>
    /// Seconds per frame, passed as Time.deltaTime and used for the t= clock; 60 frames make one
    /// second.
    /// </summary>
    public const float FrameTime = 1f / 60;

    /// <summary>Loads the scene anew and gives its player.</summary>
    public static playerController LoadScene()
    {
        // Clears any earlier load; AddComponent runs Awake and OnEnable at once, so the camera and
        // input manager already exist when the player's components wake.
        EngineLoop.LoadScene();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 1.6f, 0);
        new GameObject("InputManager").AddComponent<InputManager>();

        var player = new GameObject("Player");
        player.AddComponent<CharacterController>();
        Child(player, "cameraStartPos", 1.6f);
        Child(player, "cameraTargetPos", 1f);
        var follow = Child(player, "follow", 1.6f);
        var controller = player.AddComponent<playerController>();
        SetField(controller, "footstopAudioSource", player.AddComponent<AudioSource>());
        foreach (var kind in new[] { "wood", "metal", "grass", "default" })
        {
            // Named like wood1 and wood2; steps= and the tests match clips by the surface prefix.
            SetField(controller, kind + "Clips", new[] { new AudioClip { name = kind + "1" }, new AudioClip { name = kind + "2" } });
        }
        controller.noiseIdle = new NoiseSettings { name = "idle" };
        controller.noiseWalk = new NoiseSettings { name = "walk" };
        controller.noiseSprint = new NoiseSettings { name = "sprint" };
        controller.noiseCrouch = new NoiseSettings { name = "crouch" };
        controller.noiseLand = new NoiseSettings { name = "land" };

        var vcam = new GameObject("CM vcamFps");
        vcam.AddComponent<CinemachineVirtualCamera>().Follow = follow;
        vcam.AddComponent<CinemachineBasicMultiChannelPerlin>();
        // A mouse y delta of 6 held 30 frames pitches 6 × 10 × 1/60 × 30 = 30 degrees up, a camera
        // forward.y of 0.5.
        vcam.AddComponent<CinemachinePOVextension>().verticalSpeed = 10;

        // A box 1 unit thick centred at y -0.5 has its top face at 0: wood spans x -10..10, metal
        // 10..20, plain -20..-10, all z -10..10; the low ceiling's underside is at 1.9.
        Box("wood floor", "Footstep/WOOD", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20));
        Box("metal floor", "Footstep/METAL", new Vector3(15, -0.5f, 0), new Vector3(10, 1, 20));
        Box("floor", "Untagged", new Vector3(-15, -0.5f, 0), new Vector3(10, 1, 20));
        Box("low ceiling", "Untagged", new Vector3(-15, 2.4f, 0), new Vector3(10, 1, 20));
        // Each ramp's top face starts at a floor's edge.
        var slope = Quaternion.Euler(20, 0, 0);
        // Its top edge at local (0, 0.5, 5) lands on the wood floor's edge (0, 0, -10); tilted 20
        // degrees about x, the face climbs toward -z, y ≈ 1.09 at z = -13.
        Box("ramp", "slope", new Vector3(0, 0, -10) - slope * new Vector3(0, 0.5f, 5), new Vector3(20, 1, 10), slope);
        var steep = Quaternion.Euler(0, 0, 60);
        // Its edge at local (-3, 0.5, 0) lands on the metal floor's far edge (20, 0, 0); turned 60
        // degrees about z, the face climbs toward +x, y ≈ 1.73 at x = 21.
        Box("steep ramp", "Untagged", new Vector3(20, 0, 0) - steep * new Vector3(-3, 0.5f, 0), new Vector3(6, 1, 20), steep);
        // Top face at y -6 over z 10..60: walking past the wood floor's +z edge drops six units
        // onto grass.
        Box("grass", "Footstep/GRASS", new Vector3(0, -6.5f, 35), new Vector3(100, 1, 50));
        return controller;
    }

    private static Transform Child(GameObject parent, string name, float height)
    {
        var child = new GameObject(name).transform;
        child.parent = parent.transform;
        child.localPosition = new Vector3(0, height, 0);
        return child;
    }

    private static void Box(string name, string tag, Vector3 center, Vector3 size, Quaternion? rotation = null)
    {
        var box = new GameObject(name) { tag = tag };
        box.transform.position = center;
        box.transform.rotation = rotation ?? Quaternion.identity;
        box.AddComponent<BoxCollider>().size = size;
    }

    /// <summary>Fills a serialized field, as the engine does when it loads the scene.</summary>
    public static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Holds the named controls (CONTROL[=VALUE]: a button at 1 unless given, a stick or the mouse at
    /// x,y), all others released, for the given number of frames.
    /// </summary>
    public static void Run(int frames, IEnumerable<string> controls)
    {
        // Only current values clear, so a button named again on the next line counts as held, not
        // newly pressed; 0 frames sets controls without running one.
        InputControls.ReleaseAll();
        foreach (var control in controls.Select(c => c.Split('=')))
        {
            // A bare name reads as 1, "<Mouse>/delta=3,-2" as (3, -2); numbers use the invariant
            // culture, and a bad one throws before any frame runs.
            var numbers = (control.Length == 1 ? "1" : control[1]).Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            InputControls.Set(control[0], new Vector2(numbers[0], numbers.Length > 1 ? numbers[1] : 0));
        }
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.RunFrame(FrameTime);
        }
    }

    public static string Noise() => GameObject.Find("CM vcamFps").GetComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile?.name ?? "none";

    public static void Main()
    {
        var player = LoadScene();
        var audio = player.GetComponent<AudioSource>();
        var controller = player.GetComponent<CharacterController>();
        int frames = 0;
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Clips recorded so far, so steps= lists only this line's.
            int played = audio.played.Count;
            try
            {
                if (words.Length == 2 && words[0] == "rebind-jump")
                {
                    InputManager.Instance.ChangeJumpBindingPath(words[1]);
                }
                else
                {
                    // An empty line fails at words[0] and is caught below; a negative count runs
                    // no frame, and Math.Max keeps the clock from going back.
                    int count = int.Parse(words[0]);
                    Run(count, words.Skip(1));
                    frames += Math.Max(count, 0);
                }
            }
            catch (Exception e) when (e is FormatException or OverflowException or IndexOutOfRangeException)
            {
                Console.Error.WriteLine($"skipped a line it can't read: {line}");
                continue;
            }
            // Turned 30 degrees toward +x, right is (0.87, 0, -0.5), so yaw = atan2(0.5, 0.87) =
            // 30; pitch = asin(forward.y) is positive looking up.
            Vector3 forward = Camera.main.transform.forward, right = Camera.main.transform.right;
            Console.WriteLine(FormattableString.Invariant(
                $"t={frames * FrameTime:F2} pos={player.transform.position} yaw={Degrees(Math.Atan2(-right.z, right.x)):F1} pitch={Degrees(Math.Asin(forward.y)):F1} height={controller.height:F2} grounded={controller.isGrounded} noise={Noise()} steps={string.Join(",", audio.played.Skip(played).Select(c => c.name))}"));
        }
    }

    /// <summary>
    /// Adding 0.0 turns -0 into +0, so a zero angle prints 0.0, not -0.0.
    /// </summary>
    private static double Degrees(double radians) => radians * 180 / Math.PI + 0.0;
}
