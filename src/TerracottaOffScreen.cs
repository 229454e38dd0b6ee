/*
 * Steps the scene by hand and renders it offscreen instead of relying on the normal player loop.
 * Start caches, per script type, reflection lookups for FixedUpdate, Update and LateUpdate across
 * every MonoBehaviour found by Resources.FindObjectsOfTypeAll, then starts a coroutine that on
 * each pass invokes those methods, samples legacy Animations, runs the main camera's render
 * callbacks around mainCamera.Render, passes 1/60 to NTime.ManualTick and copies RenderTex into
 * one tile of a 5 by 5 grid on RenderIntermediateTex. Between passes it yields only after
 * accumulated profiler rendering time exceeds 18.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerracottaOffScreen : MonoBehaviour
{
    bool offscreenEnabled;

    Plane[] mainCameraPlanes;
    MonoBehaviour[] scripts;

    /// <summary>
    /// Per script type, method name to MethodInfo, or null when the type lacks that method;
    /// DoMethods adds other names on first use.
    /// </summary>
    Dictionary<System.Type, Dictionary<string, System.Reflection.MethodInfo>> dictTypeMethod;
    const System.Reflection.BindingFlags BINDING_FLAGS = System.Reflection.BindingFlags.Instance| System.Reflection.BindingFlags.Public| System.Reflection.BindingFlags.NonPublic;
    Animation[] animations;

    public Camera mainCamera;
    public Camera offscreenCamera;
    public RenderTexture RenderTex;
    public RenderTexture RenderIntermediateTex;

    Galbevio.Benchmark.TimeProfiler profiler = new Galbevio.Benchmark.TimeProfiler();

    /// <summary>
    /// Compared with profiler.GetElapsedTime to end the loop, and checked only on passes that
    /// present a frame.
    /// </summary>
    const float OFF_SCREEN_RENDERING_DURATION = 15000.0f;
    const int OFF_SCREEN_WIDTH = 1920;
    const int OFF_SCREEN_HEIGHT = 1080;
    const int TILES_PER_ROW = 5;
    const int TILES_PER_COL = 5;

    float tileWidth;
    float tileHeight;

    void Start()
    {

        // Integer division gives exact tiles here: 1920 / 5 = 384 and 1080 / 5 = 216.
        tileWidth = OFF_SCREEN_WIDTH / TILES_PER_ROW;
        tileHeight = OFF_SCREEN_HEIGHT / TILES_PER_COL;
        // Taken once, so Update-style methods run only on scripts that existed at Start; camera
        // child scripts added later reach DoMethods but are logged, not called, if their type was
        // not seen here.
        scripts = Resources.FindObjectsOfTypeAll<MonoBehaviour>();

        dictTypeMethod = new Dictionary<System.Type, Dictionary<string, System.Reflection.MethodInfo>>();
        foreach (MonoBehaviour script in scripts)
        {
            System.Type type = script.GetType();
            if (dictTypeMethod.ContainsKey(type) == false)
            {
                Dictionary<string, System.Reflection.MethodInfo> dictMethod = new Dictionary<string, System.Reflection.MethodInfo>();
                dictMethod.Add("FixedUpdate", type.GetMethod("FixedUpdate", BINDING_FLAGS));
                dictMethod.Add("Update", type.GetMethod("Update", BINDING_FLAGS));
                dictMethod.Add("LateUpdate", type.GetMethod("LateUpdate", BINDING_FLAGS));
                dictTypeMethod.Add(type, dictMethod);        
            }
        }

        animations = FindObjectsOfType<Animation>();
        StartOffScreenRendering();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each call starts another coroutine; a second one running alongside shares offscreenEnabled
    /// and the profiler.
    /// </summary>
    public void StartOffScreenRender()
    {
        StartOffScreenRendering();
    }

    void StartOffScreenRendering()
    {
        offscreenEnabled = true;
        StartCoroutine(DoOffScreenRendering());
    }

    IEnumerator DoOffScreenRendering()
    {
        yield return new WaitForEndOfFrame();
        float timeLast30Fps = 0.0f;
        int tileIndex = 0;
        float timeRenderingTotal = 0.0f;
        profiler.Reset();

        while (offscreenEnabled == true)
        {
            profiler.StartRendering();

            // Planes are recomputed each pass so animation culling tests the camera's current
            // view.
            mainCameraPlanes = GeometryUtility.CalculateFrustumPlanes(mainCamera);

            DoMethods(scripts, "FixedUpdate");
            DoMethods(scripts, "Update");
            // If NTime.time advances by the 1/60 given to ManualTick, this fires every second
            // pass, since 2 / 60 ≈ 0.0333 exceeds 0.033, giving 30 samples per 60 ticks.
            if ((NTime.time - timeLast30Fps) > 0.033f)
            {
                DoAnimation();
                timeLast30Fps = NTime.time;
            }
            DoMethods(scripts, "LateUpdate");

            // Scripts on the camera and its children are gathered fresh each pass so their
            // OnPreCull, OnPreRender and OnPostRender run around Render.
            MonoBehaviour[] scriptsTmp = mainCamera.GetComponentsInChildren<MonoBehaviour>();
            DoMethods(scriptsTmp, "OnPreCull");
            DoMethods(scriptsTmp, "OnPreRender");

            mainCamera.Render();

            DoMethods(scriptsTmp, "OnPostRender");

            NTime.ManualTick(1.0f / 60.0f);

            Graphics.SetRenderTarget(RenderIntermediateTex);
            // Only the very first pass clears the grid; later sweeps overwrite tiles in place.
            if (tileIndex == 0)
            {
                GL.Clear(true, true, new Color(0.0f, 0.0f, 0.0f));
            }
            // Tile position comes from tileIndex: index 7 lands in column 7 % 5 = 2 and row (7 /
            // 5) % 5 = 1, at x 768, y 216; indices past 24 wrap to the start.
            Graphics.DrawTexture(new Rect(tileWidth * (tileIndex % TILES_PER_ROW), tileHeight * ((tileIndex / TILES_PER_ROW) % TILES_PER_COL), tileWidth, tileHeight), RenderTex);
            // RenderTex's contents are not needed after the copy.
            RenderTex.DiscardContents();
            // Restores the screen as the target before a possible present.
            Graphics.SetRenderTarget(null);
            tileIndex++;
            bool needUpdate = false;
            if (timeRenderingTotal > 18.0f)
            {
                // Presents the whole grid stretched to the screen resolution, then yields one
                // frame; this is the loop's only yield.
                Graphics.DrawTexture(new Rect(0, 0, Screen.currentResolution.width, Screen.currentResolution.height), RenderIntermediateTex);
                yield return new WaitForEndOfFrame();
                timeRenderingTotal = 0.0f;
                needUpdate = true;
            }
            profiler.StopRendering();
            timeRenderingTotal += profiler.GetRenderingTime();

            // Ends once a present has happened and elapsed profiler time passes the duration.
            if (needUpdate && (profiler.GetElapsedTime() > OFF_SCREEN_RENDERING_DURATION))
                offscreenEnabled = false;
        }

        yield return new WaitForEndOfFrame();
        yield return null;
    }

    /// <summary>
    /// Calls a named parameterless method by reflection on each live, active and enabled script;
    /// lookups are cached per type, misses included as null.
    /// </summary>
    private void DoMethods(MonoBehaviour[] mbs, string methodName, GameObject[] parameters = null)
    {
        foreach (MonoBehaviour mb in mbs)
        {
            if (mb == null || mb.isActiveAndEnabled == false)
                continue;

            Dictionary<string, System.Reflection.MethodInfo> dictMethod;
            System.Type type = mb.GetType();
            if (dictTypeMethod.TryGetValue(type, out dictMethod))
            {
                System.Reflection.MethodInfo methodInfo = null;
                if (!dictMethod.TryGetValue(methodName, out methodInfo))
                {
                    methodInfo = type.GetMethod(methodName, BINDING_FLAGS);
                    dictMethod.Add(methodName, methodInfo);
                }
                if (methodInfo != null)
                    methodInfo.Invoke(mb, parameters);
            }
            else
            {
                // A type absent from the cache is reported, not invoked.
                Galbevio.Benchmark.DebugLog.logError("Should not Happen! " + type.Name + "." + methodName);
                Galbevio.Benchmark.DebugLog.logError(StackTraceUtility.ExtractStackTrace());
            }
        }
    }

    private void DoAnimation()
    {
        float time = NTime.time;
        if (animations != null)
        {
            foreach (Animation animation in animations)
            {
                if (animation == null || animation.isActiveAndEnabled == false)
                    continue;
                if (animation.isPlaying == true)
                {
                    foreach (AnimationState animationState in animation)
                    {
                        bool isVisibleToCamera = true;
                        // Animations set to cull are sampled only when their clip bounds touch the
                        // camera frustum; the bounds are shifted by the object's position but not
                        // rotated or scaled.
                        if (animation.cullingType != AnimationCullingType.AlwaysAnimate)
                        {
                            Bounds bounds = animationState.clip.localBounds;
                            bounds.center = bounds.center + animation.gameObject.transform.position;
                            isVisibleToCamera = this.isVisibleToCamera(bounds);
                        }
                        // Every state of a playing Animation is sampled, looping by time modulo
                        // clip length: at time 5.5 a 2 second clip is sampled at 1.5.
                        if (isVisibleToCamera)
                            animationState.clip.SampleAnimation(animation.gameObject, time % animationState.clip.length);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the planes computed at the start of the current pass.
    /// </summary>
    bool isVisibleToCamera(Bounds bounds)
    {
        return GeometryUtility.TestPlanesAABB(mainCameraPlanes, bounds);
    }
}
