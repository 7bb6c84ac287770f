/*
 * Plain stand-in of the engine's renderer, camera, physics, audio, texture, UI, ad and Android
 * parts. There is no renderer, sound card or phone: the camera is orthographic and looks along +z,
 * colliders are unit boxes, the screen reads as the camera's background colour, and sounds, ads
 * and Android calls are printed.
 */
using System;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5;

        public static Camera main => Engine.objects.Where(g => g.Live && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit);

        // The nearest live collider box, scaled by its world scale, that the ray along +z passes through.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            // The direction argument is ignored and the ray always runs along +z, unlike Unity,
            // which casts along the given direction.
            hit = new RaycastHit
            {
                collider = Engine.objects.Where(g => g.Live).Select(g => g.GetComponent<Collider>()).Where(c => c != null && Hits(c.transform, origin))
                    .OrderBy(c => c.transform.position.z - Math.Abs(c.transform.lossyScale.z) / 2).FirstOrDefault()
            };
            return hit.collider != null;
        }

        static bool Hits(Transform t, Vector3 o)
        {
            Vector3 p = t.position, half = t.lossyScale * 0.5f;
            return Math.Abs(o.x - p.x) <= Math.Abs(half.x) && Math.Abs(o.y - p.y) <= Math.Abs(half.y) && p.z + Math.Abs(half.z) >= o.z;
        }
    }

    public class Collider : Component { }
    public class Collider2D : Component { }

    public class Material : Object
    {
        public Color color;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class TextMesh : Component
    {
        public string text;
        public int fontSize;
        public Color color = new Color(1, 1, 1);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public void Play() => Console.WriteLine($"sound {clip?.name} volume {volume:0.0} pitch {pitch:0.00}");
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        // Bottom row first, as in Unity.
        internal Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) => Resize(width, height, new Color[width * height]);

        internal void Resize(int w, int h, Color[] p)
        {
            width = w;
            height = h;
            pixels = p;
        }

        // There is no renderer: the screen shows only the main camera's background colour.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < Math.Min(source.height, height - destY); y++)
            {
                for (int x = 0; x < Math.Min(source.width, width - destX); x++) { pixels[(destY + y) * width + destX + x] = Camera.main.backgroundColor; }
            }
        }

        public byte[] EncodeToPNG()
        {
            byte[] rgb = new byte[width * height * 3];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color32 c = pixels[(height - 1 - i / width) * width + i % width];
                rgb[i * 3] = c.r;
                rgb[i * 3 + 1] = c.g;
                rgb[i * 3 + 2] = c.b;
            }
            MemoryStream png = new MemoryStream();
            new ImageWriter().WritePng(rgb, width, height, ColorComponents.RedGreenBlue, png);
            return png.ToArray();
        }
    }

    /// <summary>
    /// The stand-in phone's Android bridge: each call is printed, and a call that returns an object
    /// returns its receiver.
    /// </summary>
    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return this is T self ? self : default;
        }

        public void Call(string methodName, params object[] args) => Console.WriteLine($"android {className}.{methodName}({string.Join(", ", args)})");
        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);
        public T GetStatic<T>(string fieldName) => (T)(typeof(T) == typeof(string) ? (object)(className + "." + fieldName) : new AndroidJavaObject(className + "." + fieldName));
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// The stand-in device's API level.
        /// </summary>
        public static int apiLevel = 30;

        /// <summary>
        /// Every lookup gives a zero handle and every static int read gives apiLevel whatever is
        /// named, unlike Unity, where these reach the Java VM.
        /// </summary>
        public static IntPtr FindClass(string name) => IntPtr.Zero;
        public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) => IntPtr.Zero;
        public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID) => apiLevel;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color;
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Plain stand-in of the ad service: always ready, and showing prints.
    /// </summary>
    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static void Show() => Console.WriteLine("ad shown");
    }
}
