/*
 * Stand-in for Unity's runtime services and plain components: Time, Debug, Application,
 * PlayerPrefs and SystemInfo (kept in the data folder), Screen, QualitySettings, Input, LayerMask,
 * Camera (looking straight down on the ground plane), Ping (a real ping), assets, audio, Animator,
 * ParticleSystem, renderers and CharacterController.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>A fixed step: 1/60 s unless a test sets another.</summary>
        public static float deltaTime = 1f / 60;
        public static float time;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        /// <summary>The data folder: PlayerPrefs, the device id and the server's data.</summary>
        public static string persistentDataPath = ".";
        public static void Quit() { Engine.quit = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != File)
                {
                    loadedFrom = File;
                    values = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
                }
                return values;
            }
        }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
        }
    }

    public static class SystemInfo
    {
        /// <summary>A GUID made once and kept in the data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllText(file, Guid.NewGuid().ToString());
                }
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class Screen
    {
        public static int width = 1334, height = 750;
    }

    public enum ShadowQuality { Disable, All }

    public static class QualitySettings
    {
        public static ShadowQuality shadows = ShadowQuality.All;
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>Keys and mouse presses last one frame; the host sets them.</summary>
    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool mouseDown;
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static void PressKey(KeyCode key) { keys.Add(key); }
        public static void PressMouse(Vector3 position)
        {
            mousePosition = position;
            mouseDown = true;
        }
        internal static void EndFrame()
        {
            keys.Clear();
            mouseDown = false;
        }
    }

    public static class LayerMask
    {
        /// <summary>Unity's built-in layers and the project's own, in one place.</summary>
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Drag", "Legion", "RedTeam", "BlueTeam" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < layers.Length ? layers[layer] : ""; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    /// <summary>One camera high above the ground's centre, looking straight down; pixelsPerUnit screen
    /// pixels make one world unit, +x to the right and +z up the screen.</summary>
    public class Camera
    {
        public static Camera main = new Camera();
        public float height = 30, pixelsPerUnit = 15;
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(new Vector3((p.x - Screen.width / 2f) / pixelsPerUnit, height, (p.y - Screen.height / 2f) / pixelsPerUnit), Vector3.down);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            return new Vector3(p.x * pixelsPerUnit + Screen.width / 2f, p.z * pixelsPerUnit + Screen.height / 2f, height - p.y);
        }
    }

    /// <summary>A real ICMP ping; done once it has answered and a frame has passed.</summary>
    public class Ping
    {
        Task<long> reply;
        int frame;
        public Ping(string address)
        {
            frame = Time.frameCount;
            reply = Task.Run(() =>
            {
                try
                {
                    var r = new System.Net.NetworkInformation.Ping().Send(address, 1000);
                    return r.Status == System.Net.NetworkInformation.IPStatus.Success ? r.RoundtripTime : -1;
                }
                catch (Exception)
                {
                    return -1L;
                }
            });
        }
        public bool isDone { get { return reply.IsCompleted && Time.frameCount > frame; } }
        public int time { get { return isDone ? (int)reply.Result : -1; } }
    }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class TextAsset : Object { }
    public class Material : Object { public Color color = Color.white; }
    public class AudioClip : Object { public float length = 1; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        [NonSerialized] float playedAt = -1;
        /// <summary>The clip this source last played (for the host's show).</summary>
        public AudioClip lastPlayed;
        public void Play()
        {
            playedAt = Time.time;
            lastPlayed = clip;
        }
        // As in Unity, deactivating its object stops the source.
        public bool isPlaying { get { return clip != null && playedAt >= 0 && gameObject.activeInHierarchy && Time.time - playedAt < clip.length; } }
    }

    /// <summary>Remembers what it was told.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        [NonSerialized] public string state = "Idle";
        [NonSerialized] public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] public List<string> triggers = new List<string>();
        public void Play(string stateName) { state = stateName; }
        public void SetBool(string key, bool value) { bools[key] = value; }
        public void SetTrigger(string key) { triggers.Add(key); }
    }

    /// <summary>Draws nothing; Play is all the scripts call.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
        public Material material { set { materials = new[] { value }; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    /// <summary>Moves by the given motion; there are no colliders to stop it.</summary>
    public class CharacterController : Component
    {
        public void Move(Vector3 motion) { transform.position += motion; }
    }
}
