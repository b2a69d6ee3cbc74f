// Stand-in for Unity's render and settings state (renderers, Animator, Camera, Screen,
// QualitySettings, RenderSettings, Material, PlayerPrefs): values are kept, nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>A unit box scaled by the transform.</summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Abs(transform.lossyScale));
    }

    public class Material : Object
    {
        public Material(string name) => this.name = name;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// The flag stays true until SetBool sets it false, whereas Unity resets a trigger once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;
    }

    /// <summary>An orthographic camera: orthographicSize world units from the screen centre to its top edge.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            // Pixels are scaled from Screen.currentResolution, so SetResolution moves every screen
            // point; Unity works from the camera's pixel rectangle instead.
            float pixelsPerUnit = Screen.currentResolution.height / 2f / orthographicSize;
            return new Vector3(Screen.currentResolution.width / 2f + local.x * pixelsPerUnit,
                Screen.currentResolution.height / 2f + local.y * pixelsPerUnit, local.z);
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 },
            new Resolution { width = 2560, height = 1440 }
        };
        public static Resolution currentResolution = resolutions[1];
        public static bool fullScreen = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        internal static int level = 2;

        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    /// <summary>Kept while the game runs.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public static float GetFloat(string key) => values.TryGetValue(key, out var value) ? value : 0;
        public static void SetFloat(string key, float value) => values[key] = value;
    }
}
