// Stand-in for the Unity engine: the components and services that the project calls, holding
// their state only. Nothing is drawn, played or simulated: it leaves out rendering, physics,
// audio output, particles, animation curves and scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float aspect = 16f / 9;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;

        // The first enabled camera tagged MainCamera.
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        /// <summary>
        /// Does nothing here; Unity draws the camera's view.
        /// </summary>
        public void Render()
        {
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only sets isPlaying, which stays true until Stop; in Unity it also turns false when a
        /// clip that does not loop ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Light : Behaviour
    {
        public float range = 10;
    }

    public class FlareLayer : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        // Every value set, in order.
        public readonly List<KeyValuePair<string, bool>> history = new List<KeyValuePair<string, bool>>();

        public void SetBool(string name, bool value)
        {
            history.Add(new KeyValuePair<string, bool>(name, value));
        }

        public bool GetBool(string name) => history.LastOrDefault(h => h.Key == name).Value;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        /// <summary>
        /// True only for a color set through SetColor here; in Unity it is true for any property
        /// the material's shader declares.
        /// </summary>
        public bool HasProperty(string name) => colors.ContainsKey(name);

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name) => colors[name];
    }

    public class Renderer : Behaviour
    {
        public Material[] materials = new Material[0];
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool enableEmission = true;

        public EmissionModule emission => new EmissionModule { system = this };

        public void Play()
        {
            isPlaying = true;
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled => system.enableEmission;
        }
    }

    public class CharacterController : Component
    {
        // No collisions: the transform moves by the whole motion.
        public void Move(Vector3 motion)
        {
            transform.position += motion;
        }
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate,
        BasedOnRenderers
    }

    public class AnimationClip : Object
    {
        public Bounds localBounds;
        public float length = 1;
        // Every time it was sampled at, in order.
        public readonly List<float> sampled = new List<float>();

        public void SampleAnimation(GameObject go, float time)
        {
            sampled.Add(time);
        }
    }

    public class AnimationState
    {
        public AnimationClip clip;
    }

    public class Animation : Behaviour, IEnumerable
    {
        public bool isPlaying;
        public AnimationCullingType cullingType;
        public readonly List<AnimationState> states = new List<AnimationState>();

        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
        public void DiscardContents()
        {
        }
    }

    public static class Graphics
    {
        // Draws made to the screen rather than to a render texture.
        public static int presented;
        static RenderTexture target;

        public static void SetRenderTarget(RenderTexture renderTexture)
        {
            target = renderTexture;
        }

        public static void DrawTexture(Rect screenRect, Texture texture)
        {
            if (target == null)
                presented++;
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => Environment.StackTrace;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        // Every scene asked for, in order.
        public static readonly List<string> requested = new List<string>();

        /// <summary>
        /// Only records the name and returns nothing here; Unity loads the scene and returns an
        /// AsyncOperation.
        /// </summary>
        public static void LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            requested.Add(sceneName);
        }
    }
}
