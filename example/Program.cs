/*
 * Builds a scene of game objects and scripts in code, then drives it through Host.RunFrame in
 * steps of 1/60 s and prints what the scripts changed. Main chooses between two scenes. Scene runs
 * a fixed number of frames and reports once per simulated second. OffScreen sets up the benchmark
 * and runs until NTime stops advancing. Both rely on the stub calling Awake as soon as a script
 * stands on an active object, so a field set after an Add is missing in that script's Awake but
 * present by its Start, which comes in the first frame.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the host's part: builds the scene in code, wired as the scripts look things up, and runs
/// frames of 1/60 s. Arguments: the simulated seconds to run (30 if none), or "offscreen" for the
/// benchmark's scene.
/// </summary>
class Program
{
    /// <summary>
    /// Each call makes its own GameObject. The parent is set before the component is added, so the
    /// Awake that AddComponent triggers on an active object already sees its place in the
    /// hierarchy.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    // Objects whose Awake reads fields or children are wired while inactive, as a scene loads.
    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static void Main(string[] args)
    {
        // Only the exact word offscreen selects the benchmark. Any other first argument goes to
        // float.Parse, which throws unless it is a number; 12.5 runs 750 frames.
        if (args.Length > 0 && args[0] == "offscreen")
            OffScreen();
        else
            Scene(args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 30);
    }

    static void Scene(float seconds)
    {
        MaroonedMain main = Add<MaroonedMain>("Marooned Main");
        Transform dome = new GameObject("Sky Dome").transform;
        Camera pathCamera = Add<Camera>("_Camera_forPath", new GameObject("Camera Rig").transform);
        // Camera.main is the first enabled camera with this tag, so it gives the path camera while
        // that camera stays enabled. The other camera carries no tag.
        pathCamera.gameObject.tag = "MainCamera";
        pathCamera.gameObject.AddComponent<AudioListener>();
        pathCamera.gameObject.AddComponent<FlareLayer>();
        pathCamera.gameObject.AddComponent<CenterSkydome>().skyDome = dome;
        Camera otherCamera = Add<Camera>("Other Camera");
        otherCamera.enabled = false;
        otherCamera.gameObject.AddComponent<AudioListener>().enabled = false;
        CenterSkydome otherSkydome = otherCamera.gameObject.AddComponent<CenterSkydome>();
        otherSkydome.skyDome = dome;
        // Host.RunFrame calls Start and Update only on enabled scripts on active objects, so this
        // CenterSkydome does nothing until something enables it.
        otherSkydome.enabled = false;
        CameraSwitch cameraSwitch = Add<CameraSwitch>("Camera Switch");
        cameraSwitch.pathCamera = pathCamera;
        cameraSwitch.otherCamera = otherCamera;
        Add<FlyingCam>("Flying Cam").GetComponent<Camera>().enabled = false;

        HiddenSoundMgr sounds = Add<HiddenSoundMgr>("Hidden Sounds");
        for (int i = 0; i < 2; i++)
            Add<AudioSource>("Hidden Sound " + i, sounds.transform).gameObject.AddComponent<SoundEvent>();
        SoundResponse[] responses = new SoundResponse[2];
        for (int i = 0; i < responses.Length; i++)
        {
            Renderer glow = Add<Renderer>("Glow " + i);
            glow.transform.position = new Vector3(40 * i, 0, 20);
            glow.materials = new[] { new Material() };
            // The stub's Material holds only colors that were set, so each glow has a black
            // _EmissionColor before SoundResponse is added.
            glow.materials[0].SetColor("_EmissionColor", new Color(0, 0, 0));
            responses[i] = glow.gameObject.AddComponent<SoundResponse>();
        }

        GameObject fire = Inactive("Fire Light");
        Light fireLight = fire.AddComponent<Light>();
        fire.AddComponent<FireLightController>();
        // Activating wakes FireLightController now, with the Light already on the same object.
        fire.SetActive(true);
        GameObject particles = Inactive("Particles");
        ParticleSystem[] systems = new ParticleSystem[4];
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i] = Add<ParticleSystem>("Particle System " + i, particles.transform);
            systems[i].transform.position = new Vector3(0, 0, 6 * i);
        }
        // Added to the still inactive parent, so ParticleSystemManager wakes at SetActive only
        // after all four children, at z = 0, 6, 12 and 18, hang under it.
        particles.AddComponent<ParticleSystemManager>();
        particles.SetActive(true);
        GameObject levels = Inactive("Levels");
        // Set before activation; SceneManager.requested then collects each scene name asked for,
        // which the loop prints.
        levels.AddComponent<LoadLevels>().sceneToLoad = "Marooned Interior";
        levels.SetActive(true);

        ParticleSystem weld = Add<ParticleSystem>("Weld");
        weld.gameObject.AddComponent<WeldEvent>();
        Add<Light>("weldLight", weld.transform).enabled = false;
        MaterialSwap swap = Add<MaterialSwap>("Material Swap");
        swap.SnowEmp = new GameObject("Snow");
        swap.StoneEmp = new GameObject("Stone");
        swap.StoneEmp.SetActive(false);
        Antenna antenna = Add<Antenna>("Antenna");
        Add<LockInPlace>("Locked").anchorPoint = antenna.transform;
        Add<Animator>("Bot").gameObject.AddComponent<BotLook>();
        Add<Animator>("Pilot").gameObject.AddComponent<PilotLook>();
        SpriteRenderer flash = Add<SpriteRenderer>("Flash");
        flash.color = new Color(1, 1, 1, 0);
        flash.enabled = false;
        flash.gameObject.AddComponent<ChangeAlpha>();
        // The receiver is evaluated first, so KillDoTweens is added and woken before the two
        // Flicker objects exist; its flickers field is filled by its first Start.
        Add<KillDoTweens>("Tweens").flickers = new[] { Add<Flicker>("Flicker 0"), Add<Flicker>("Flicker 1") };

        main.AudioControl(true);
        float turned = 0, lastYaw = 0;
        // 30 s gives 1800 frames. Application.Quit from any script ends the loop after the frame
        // in which it was called.
        for (int frame = 1; frame <= seconds * 60 && !Application.quitRequested; frame++)
        {
            Host.RunFrame(1f / 60);
            float yaw = antenna.transform.localEulerAngles.y;
            // Adds the forward turn since the last frame, wrapped into 0 to 360. A yaw of 350 then
            // 5 adds 15, and an unchanged yaw adds 0.
            turned += (yaw - lastYaw + 360) % 360;
            lastYaw = yaw;
            // Every 60th frame is one simulated second, so frame 120 prints as 2 s.
            if (frame % 60 == 0)
                Console.WriteLine($"{frame / 60,3} s: antenna turned {turned:F0} deg, fire light range {fireLight.range:F2}, " +
                    $"emissive {string.Join(" / ", responses.Select(r => r.emissive.ToString("F1")))}, " +
                    $"{(pathCamera.enabled ? "path" : "other")} camera, {systems.Count(s => s.emission.enabled)} of {systems.Length} particle systems emit, " +
                    $"scene asked for: {string.Join(", ", SceneManager.requested)}");
        }
    }

    static void OffScreen()
    {
        Camera camera = Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<CenterSkydome>().skyDome = new GameObject("Sky Dome").transform;
        Animation animation = Add<Animation>("Animated");
        animation.isPlaying = true;
        animation.states.Add(new AnimationState { clip = new AnimationClip() });
        Antenna antenna = Add<Antenna>("Antenna");
        Add<LockInPlace>("Locked").anchorPoint = antenna.transform;
        // mainCamera and the textures are set after Add has woken the benchmark, so they are
        // present from its Start on.
        TerracottaOffScreen benchmark = Add<TerracottaOffScreen>("Benchmark");
        benchmark.mainCamera = camera;
        benchmark.offscreenCamera = Add<Camera>("Off-screen Camera");
        benchmark.RenderTex = new RenderTexture();
        benchmark.RenderIntermediateTex = new RenderTexture();

        // The loop ticks NTime in every frame it runs; a frame without a tick means it has ended.
        Stopwatch clock = Stopwatch.StartNew();
        float last;
        do
        {
            // Read before the frame, so a frame that leaves NTime.time unchanged ends the loop. A
            // benchmark that never ticks stops after one frame.
            last = NTime.time;
            Host.RunFrame(1f / 60);
        }
        while (NTime.time != last);
        // Graphics.presented counts only DrawTexture calls made while no render target is set,
        // that is, the draws to the screen.
        Console.WriteLine($"{Graphics.presented} frames presented, NTime.time {NTime.time:F1} s, antenna at {antenna.transform.localEulerAngles.y:F1} deg, " +
            $"clip sampled {animation.states[0].clip.sampled.Count} times, ended after {clock.Elapsed.TotalSeconds:F1} s");
    }
}
