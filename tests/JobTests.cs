/*
 * These xUnit tests drive game components through frames of the shared Host scene and check their
 * timing, toggles and math against fixed numbers. Time passes only through Host.RunFrame. Input is
 * simulated by filling the Input key, mouse-button and axis collections between frames. Results
 * are read back from component state, the Animator history, Debug.messages, SceneManager.requested
 * and Application.quitRequested.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in scene is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so Host.Clear runs before every test and objects
    /// from one test cannot leak into the next.
    /// </summary>
    public JobTests()
    {
        Host.Clear();
    }

    /// <summary>
    /// Converts seconds to whole 60 Hz frames by rounding. For example, 0.25 s gives 15 frames and
    /// 0.4 s gives 24, so requested times that are not multiples of 1/60 are slightly off.
    /// </summary>
    static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            Host.RunFrame(1f / 60);
    }

    static T Make<T>(string name = "object") where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Compares vectors by the length of their difference, allowing 0.001 for float drift.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.InRange((expected - actual).magnitude, 0, 0.001f);

    [Fact]
    public void ParseFollowsTheLineRules()
    {
        string file = Path.GetTempFileName();
        // The lines cover a full-line comment, a line with no '=', a quoted value with a trailing
        // comment, an extra '=', a repeated key, a value that is only a comment, and a value
        // containing "//".
        File.WriteAllLines(file, new[] { "// Skip = 1", "No equals", "Name = \"x\" // note", "A=B=C", "Key = 1", "Key = 2", "Cut = // all", "Url = http://blah.jpg // note" });
        ConfigFileParser.Parse(file);
        File.Delete(file);
        // The expected results are: quotes and " // note" are stripped, "A=B=C" keeps only B, the
        // later "Key" wins, "Cut" with nothing before its comment is dropped, and the "//" inside
        // the URL survives.
        Assert.Equal("x", ConfigFileParser.options["Name"]);
        Assert.Equal("B", ConfigFileParser.options["A"]);
        Assert.Equal("2", ConfigFileParser.options["Key"]);
        Assert.Equal("http://blah.jpg", ConfigFileParser.options["Url"]);
        Assert.DoesNotContain(ConfigFileParser.options.Keys, k => k.Contains("Skip") || k.Contains("No") || k == "Cut");
    }

    [Fact]
    public void ConversionsFallBackOnBadText()
    {
        // The invariant culture makes "2.5" parse with '.' as the decimal point, whatever the
        // machine's locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.True(ConfigFileParser.ConfigStringToBool("true"));
        Assert.False(ConfigFileParser.ConfigStringToBool("False"));
        Assert.True(ConfigFileParser.ConfigStringToBool("TRUE"));
        Assert.False(ConfigFileParser.ConfigStringToBool("yes"));
        Assert.Equal(2.5f, ConfigFileParser.ConfigStringToFloat("2.5"));
        Assert.Equal(0f, ConfigFileParser.ConfigStringToFloat("two"));
        Assert.Equal(42, ConfigFileParser.ConfigStringToInt("42"));
        Assert.Equal(0, ConfigFileParser.ConfigStringToInt("4.2"));
        // Exactly three inputs fail ("yes", "two" and "4.2"), and each failure logs one message
        // beginning with a space.
        Assert.Equal(3, Debug.messages.Count(m => m.StartsWith(" Unable to convert")));
    }

    [Fact]
    public void AntennaTurnsOnceASecond()
    {
        Antenna antenna = Make<Antenna>();
        Run(0.25f);
        // A quarter second yielding 90 degrees implies one full turn per second.
        Assert.Equal(90, antenna.transform.localEulerAngles.y, 0.1f);
    }

    [Fact]
    public void BotStaysStartledAfterHalfASecond()
    {
        BotLook bot = Make<BotLook>();
        Animator animator = bot.gameObject.AddComponent<Animator>();
        Host.RunFrame(1f / 60);
        bot.TransitionToStartled();
        // The startle flag must still be false at 0.4 s and true by 0.6 s, and it stays set a
        // second later.
        Run(0.4f);
        Assert.False(animator.GetBool("StartledBOT"));
        Run(0.2f);
        Assert.True(animator.GetBool("StartledBOT"));
        Run(1);
        Assert.True(animator.GetBool("StartledBOT"));
    }

    [Fact]
    public void PilotStartleIsAOneFramePulse()
    {
        PilotLook pilot = Make<PilotLook>();
        Animator animator = pilot.gameObject.AddComponent<Animator>();
        Host.RunFrame(1f / 60);
        pilot.TransitionToStartled();
        float start = Time.time;
        // The loop stops on the first frame that records any Animator change. Both entries
        // appearing together in that frame shows the flag is set and cleared within one frame,
        // about half a second after the call.
        for (int i = 0; i < 60 && animator.history.Count == 0; i++)
            Host.RunFrame(1f / 60);
        Assert.InRange(Time.time - start, 0.5f, 0.52f);
        Assert.Equal(new[] { "Startled=True", "Startled=False" }, animator.history.Select(h => h.Key + "=" + h.Value));
    }

    /// <summary>
    /// The order is camera, audio listener, skydome, so two concatenated calls give six flags with
    /// the path camera first.
    /// </summary>
    static bool[] States(Camera camera) => new[] { camera.enabled, camera.GetComponent<AudioListener>().enabled, camera.GetComponent<CenterSkydome>().enabled };

    [Fact]
    public void TouchShowsTheOtherCameraUntilTheTimeoutPasses()
    {
        Transform dome = new GameObject("dome").transform;
        Camera path = Make<Camera>("path"), other = Make<Camera>("other");
        foreach (Camera camera in new[] { path, other })
        {
            camera.gameObject.AddComponent<AudioListener>();
            camera.gameObject.AddComponent<CenterSkydome>().skyDome = dome;
        }
        CameraSwitch cameraSwitch = Make<CameraSwitch>();
        cameraSwitch.pathCamera = path;
        cameraSwitch.otherCamera = other;
        Input.mouseButtons.Add(0);
        // The mouse button is held for a full second, then released.
        Run(1);
        Input.mouseButtons.Clear();
        Assert.Equal(new[] { false, false, false, true, true, true }, States(path).Concat(States(other)));
        // The other camera is still shown 0.1 s before touchTimeout, even though more than
        // touchTimeout has passed since the touch began. This means the timeout counts from the
        // end of the touch.
        Run(cameraSwitch.touchTimeout - 0.1f);
        Assert.True(other.enabled);
        Run(0.2f);
        Assert.Equal(new[] { true, true, true, false, false, false }, States(path).Concat(States(other)));
    }

    [Fact]
    public void SkyDomeFollowsItsCentre()
    {
        CenterSkydome centre = Make<CenterSkydome>();
        centre.skyDome = new GameObject("dome").transform;
        centre.transform.position = new Vector3(1, 2, 3);
        Host.RunFrame(1f / 60);
        Near(new Vector3(1, 2, 3), centre.skyDome.position);
    }

    [Fact]
    public void ChangeAlphaFlashesTheSpriteWithTheFlareOff()
    {
        // The flare is a separate object so the test can see ChangeAlpha switch it off during the
        // flash and back on afterwards.
        FlareLayer flare = Make<FlareLayer>("_Camera_forPath");
        SpriteRenderer sprite = Make<SpriteRenderer>("flash");
        sprite.color = new Color(1, 1, 1, 0);
        sprite.enabled = false;
        sprite.gameObject.AddComponent<ChangeAlpha>();
        Host.RunFrame(1f / 60);
        sprite.gameObject.SendMessage("OnChangeAlpha");
        // At 0.4 s the sprite is shown at full alpha. By 1.2 s it has faded back to zero and been
        // hidden.
        Run(0.4f);
        Assert.True(sprite.enabled);
        Assert.False(flare.enabled);
        Assert.Equal(1, sprite.color.a, 0.01f);
        Run(0.8f);
        Assert.False(sprite.enabled);
        Assert.True(flare.enabled);
        Assert.Equal(0, sprite.color.a, 0.01f);
    }

    [Fact]
    public void FireLightFlickersWithinItsRangeOrTurnsOffWithoutALight()
    {
        Light light = Make<Light>("fire");
        light.gameObject.AddComponent<FireLightController>();
        // Over 300 frames the range must dip between 2.5 and 9.9 and peak between 10 and 15.
        float min = light.range, max = light.range;
        for (int i = 0; i < 300; i++)
        {
            Host.RunFrame(1f / 60);
            min = Math.Min(min, light.range);
            max = Math.Max(max, light.range);
        }
        Assert.InRange(min, 2.5f, 9.9f);
        Assert.InRange(max, 10, 15);
        // Without a Light on its object, the controller disables itself and logs the error.
        Assert.False(Make<FireLightController>("dark").enabled);
        Assert.Contains("Error: Light component not found!", Debug.messages);
    }

    [Fact]
    public void FlyingCamTogglesFliesAndClampsPitch()
    {
        GameObject rig = new GameObject("rig");
        AudioListener mainListener = Make<AudioListener>("main");
        mainListener.gameObject.tag = "MainCamera";
        // Parenting the main listener under the rig lets the test check that flight both mutes
        // that listener and deactivates the whole rig.
        mainListener.transform.parent = rig.transform;
        FlyingCam flyingCam = Make<FlyingCam>();
        Host.RunFrame(1f / 60);
        Input.keys.Add(KeyCode.C);
        // One frame with C held enters flight.
        Host.RunFrame(1f / 60);
        Assert.True(flyingCam.GetComponent<Camera>().enabled && flyingCam.GetComponent<AudioListener>().enabled);
        Assert.False(mainListener.enabled || rig.activeSelf);
        Vector3 start = flyingCam.transform.position;
        Input.keys.Add(KeyCode.W);
        Host.RunFrame(1f / 60);
        // One frame of W moves the camera by exactly flyingSpeed, so the speed is applied per
        // frame and is not scaled by the 1/60 s frame time.
        Near(start + Vector3.forward * flyingCam.flyingSpeed, flyingCam.transform.position);
        Input.keys.Clear();
        // A frame with no keys between the two presses makes the second C a fresh press rather
        // than a held key.
        Host.RunFrame(1f / 60);
        Input.keys.Add(KeyCode.C);
        Host.RunFrame(1f / 60);
        Assert.False(flyingCam.GetComponent<Camera>().enabled || flyingCam.GetComponent<AudioListener>().enabled);
        Assert.True(mainListener.enabled && rig.activeSelf);
        Input.axes["Mouse Y"] = 10;
        Run(1);
        // A pitch of 300 degrees equals -60, so a steady Mouse Y of 10 for a second is clamped at
        // 60 degrees.
        Assert.Equal(300, flyingCam.transform.localEulerAngles.x, 0.01f);
        // Without a camera tagged MainCamera the toggle still enters and leaves flight.
        mainListener.gameObject.tag = "Untagged";
        FlyingCam alone = Make<FlyingCam>();
        alone.GetComponent<Camera>().enabled = false;
        Input.keys.Clear();
        Host.RunFrame(1f / 60);
        Input.keys.Add(KeyCode.C);
        Host.RunFrame(1f / 60);
        Assert.True(alone.GetComponent<Camera>().enabled);
        Input.keys.Clear();
        Host.RunFrame(1f / 60);
        Input.keys.Add(KeyCode.C);
        Host.RunFrame(1f / 60);
        Assert.False(alone.GetComponent<Camera>().enabled);
    }

    [Fact]
    public void HiddenSoundsFireOnlyWhileAudioIsOn()
    {
        MaroonedMain main = Make<MaroonedMain>("Marooned Main");
        HiddenSoundMgr sounds = Make<HiddenSoundMgr>("sounds");
        AudioSource[] sources = { Make<AudioSource>("sound"), Make<AudioSource>("sound") };
        foreach (AudioSource source in sources)
        {
            source.gameObject.AddComponent<SoundEvent>();
            source.transform.parent = sounds.transform;
        }
        // Two 26 s runs give the random sound triggers enough time to fire. With audio off, none
        // may play.
        Run(26);
        Assert.DoesNotContain(sources, s => s.isPlaying);
        main.m_AudioOn = true;
        Run(26);
        Assert.Contains(sources, s => s.isPlaying);
    }

    [Fact]
    public void LoadLevelsAsksForItsSceneOnAwake()
    {
        GameObject levels = new GameObject("levels");
        // The object starts inactive so that LoadLevels wakes only on SetActive(true), after
        // sceneToLoad has been set.
        levels.SetActive(false);
        levels.AddComponent<LoadLevels>().sceneToLoad = "Level";
        levels.SetActive(true);
        Assert.Equal("Level", SceneManager.requested.Last());
    }

    [Fact]
    public void LockInPlaceFollowsItsAnchorOrStaysPut()
    {
        LockInPlace locked = Make<LockInPlace>(), loose = Make<LockInPlace>();
        locked.anchorPoint = new GameObject("anchor").transform;
        locked.anchorPoint.position = new Vector3(4, 5, 6);
        loose.transform.position = new Vector3(1, 1, 1);
        Host.RunFrame(1f / 60);
        Near(new Vector3(4, 5, 6), locked.transform.position);
        Near(new Vector3(1, 1, 1), loose.transform.position);
    }

    [Fact]
    public void MaroonedMainControlsAudioAndQuitsOnTheNextFrame()
    {
        MaroonedMain main = Make<MaroonedMain>("Marooned Main");
        AudioSource[] sources = { Make<AudioSource>(), Make<AudioSource>() };
        main.AudioControl(true);
        // AudioControl reaches every AudioSource in the scene, not only ones on its own object.
        Assert.True(main.m_AudioOn && sources.All(s => s.isPlaying));
        main.AudioControl(false);
        Assert.False(main.m_AudioOn || sources.Any(s => s.isPlaying));
        Assert.Same(main, MaroonedMain.Instance);
        main.RequestExit();
        // RequestExit does not quit right away. The quit shows up only after the next frame runs.
        Assert.False(Application.quitRequested);
        Host.RunFrame(1f / 60);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void MaterialSwapFlipsSnowAndStone()
    {
        MaterialSwap swap = Make<MaterialSwap>();
        swap.SnowEmp = new GameObject("snow");
        swap.StoneEmp = new GameObject("stone");
        swap.SwapMaterial();
        Assert.True(!swap.SnowEmp.activeSelf && swap.StoneEmp.activeSelf);
        swap.ResetMaterial();
        Assert.True(swap.SnowEmp.activeSelf && !swap.StoneEmp.activeSelf);
    }

    [Fact]
    public void ParticlesEmitOnlyNearTheMainCameraThirtyAFrame()
    {
        Make<Camera>("camera").gameObject.tag = "MainCamera";
        GameObject manager = new GameObject("particles");
        // The manager is added while its object is inactive and woken only after all 35 children
        // exist.
        manager.SetActive(false);
        ParticleSystem[] systems = new ParticleSystem[35];
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i] = Make<ParticleSystem>("system");
            systems[i].transform.parent = manager.transform;
            // The first 30 systems sit 50 units from the camera and start emitting. The last 5 sit
            // 5 units away and start silent.
            systems[i].transform.position = new Vector3(i < 30 ? 50 : 5, 0, 0);
            systems[i].enableEmission = i < 30;
        }
        manager.AddComponent<ParticleSystemManager>();
        manager.SetActive(true);
        Host.RunFrame(1f / 60);
        // In the first frame the manager handles 30 systems and turns off the far ones. The near
        // five wait, still off.
        Assert.DoesNotContain(systems, s => s.emission.enabled);
        Host.RunFrame(1f / 60);
        // The second frame handles the remaining five and turns them on, leaving only the near
        // systems emitting.
        Assert.Equal(systems.Skip(30), systems.Where(s => s.emission.enabled));
    }

    [Fact]
    public void SoundReachesAResponseByDistanceAfterItsFadeIn()
    {
        Renderer renderer = Make<Renderer>("response");
        renderer.transform.position = new Vector3(100, 0, 0);
        renderer.materials = new[] { new Material() };
        renderer.materials[0].SetColor("_EmissionColor", new Color(0, 0, 0));
        SoundResponse response = renderer.gameObject.AddComponent<SoundResponse>();
        AudioSource source = Make<AudioSource>("source");
        Run(11);
        // The emissive value fades in: between 40 and 48 after 11 s, and exactly 50 once 12.1 s
        // have passed.
        Assert.InRange(response.emissive, 40, 48);
        Run(1.1f);
        Assert.Equal(50, response.emissive);
        source.gameObject.AddComponent<SoundEvent>().MakeSoundEvent();
        Assert.True(source.isPlaying);
        // The source is 100 units from the response. The response is unchanged at 0.45 s and has
        // risen by 0.55 s.
        Run(0.45f);
        Assert.Equal(50, response.emissive);
        Run(0.1f);
        Assert.True(response.emissive > 50);
        // The material's emission red channel must not end up at 1.5.
        Assert.NotEqual(1.5f, renderer.materials[0].GetColor("_EmissionColor").r);
    }

    [Fact]
    public void WeldingStartsParticlesAndLight()
    {
        ParticleSystem particles = Make<ParticleSystem>("weld");
        particles.gameObject.AddComponent<WeldEvent>();
        Light light = Make<Light>("weldLight");
        light.enabled = false;
        light.transform.parent = particles.transform;
        // OnTriggerEnter is sent as a message, with no collider involved. It must start the
        // particles and enable the child light.
        particles.gameObject.SendMessage("OnTriggerEnter");
        Assert.True(particles.isPlaying && light.enabled);
    }

    [Fact]
    public void OffScreenLoopRunsScriptsByHandUntilFifteenSecondsPass()
    {
        Camera camera = Make<Camera>("camera");
        Antenna antenna = Make<Antenna>("antenna");
        Animation animation = Make<Animation>("animated");
        animation.transform.position = new Vector3(0, 0, 10);
        animation.isPlaying = true;
        animation.cullingType = AnimationCullingType.BasedOnRenderers;
        AnimationClip seen = new AnimationClip { localBounds = new Bounds(new Vector3(0, 0, 0), new Vector3(1, 1, 1)) };
        // This clip's bounds sit at z = -10 in world space, behind the camera at the origin, so it
        // should never be sampled.
        AnimationClip unseen = new AnimationClip { localBounds = new Bounds(new Vector3(0, 0, -20), new Vector3(1, 1, 1)) };
        animation.states.Add(new AnimationState { clip = seen });
        animation.states.Add(new AnimationState { clip = unseen });
        TerracottaOffScreen offScreen = Make<TerracottaOffScreen>("benchmark");
        offScreen.mainCamera = camera;
        offScreen.RenderTex = new RenderTexture();
        offScreen.RenderIntermediateTex = new RenderTexture();
        float start = NTime.time;
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        // A tiny frame time keeps the antenna's many turns below one whole turn.
        Host.RunFrame(1e-5f);
        // NTime is read in sixtieths of a second to count the ticks that the single frame ran by
        // hand.
        float ticks = (NTime.time - start) * 60;
        Assert.True(ticks > 1);
        // Each tick turns the antenna by 360 × 1e-5 degrees, so the angle divided by that step
        // should roughly equal the tick count.
        Assert.InRange(antenna.transform.localEulerAngles.y / (360 * 1e-5f), ticks * 0.95f, ticks * 1.05f + 1);
        // The visible clip is sampled in about half of the ticks.
        Assert.InRange(seen.sampled.Count, ticks * 0.45f - 1, ticks * 0.55f);
        float last;
        do
        {
            last = NTime.time;
            Host.RunFrame(1f / 60);
        }
        while (NTime.time != last && clock.Elapsed.TotalSeconds < 30);
        // The loop must stop between 15 and 20 real seconds.
        Assert.InRange(clock.Elapsed.TotalSeconds, 15, 20);
        Assert.Empty(unseen.sampled);
        // Starting the off-screen render again makes NTime advance once more.
        offScreen.StartOffScreenRender();
        Host.RunFrame(1f / 60);
        Assert.True(NTime.time > last);
    }
}
