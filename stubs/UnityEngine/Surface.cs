// SCAFFOLD: signatures only, to be replaced by the real engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  // ---------------- attributes
  public class SerializeField : Attribute {}
  public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }
  public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) {} }
  public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) {} }

  // ---------------- object model
  public class Object {
    public string name { get; set; }
    public static implicit operator bool(Object exists) => false;
    public static bool operator ==(Object x, Object y) => false;
    public static bool operator !=(Object x, Object y) => false;
    public static Object Instantiate(Object original) => null;
    public static T Instantiate<T>(T original) where T : Object => null;
    public static void Destroy(Object obj) {}
    public static void DestroyImmediate(Object obj) {}
    public static void DontDestroyOnLoad(Object target) {}
    public static T FindObjectOfType<T>() where T : Object => null;
    public static Object FindObjectOfType(Type type) => null;
  }
  public class Component : Object {
    public Transform transform => null;
    public GameObject gameObject => null;
    public T GetComponent<T>() => default;
    public T GetComponentInChildren<T>() => default;
    public T[] GetComponentsInChildren<T>() => null;
  }
  public class Behaviour : Component { public bool enabled { get; set; } }
  public class MonoBehaviour : Behaviour {
    public Coroutine StartCoroutine(IEnumerator routine) => null;
    public Coroutine StartCoroutine(string methodName) => null;
    public void StopAllCoroutines() {}
  }
  public sealed class GameObject : Object {
    public GameObject() {}
    public GameObject(string name) {}
    public Transform transform => null;
    public GameObject gameObject => null;
    public bool activeSelf => false;
    public void SetActive(bool value) {}
    public T GetComponent<T>() => default;
    public T[] GetComponentsInChildren<T>() => null;
    public T[] GetComponentsInChildren<T>(bool includeInactive) => null;
    public T AddComponent<T>() where T : Component => null;
    public void SendMessage(string methodName, SendMessageOptions options) {}
    public void SendMessage(string methodName, object value, SendMessageOptions options) {}
    public static GameObject FindGameObjectWithTag(string tag) => null;
    public static GameObject FindWithTag(string tag) => null;
  }
  public class Transform : Component {
    public Vector3 position { get; set; }
    public Vector3 localPosition { get; set; }
    public Quaternion rotation { get; set; }
    public Quaternion localRotation { get; set; }
    public Vector3 localScale { get; set; }
    public Vector3 localEulerAngles { get; set; }
    public Transform parent { get; set; }
    public int childCount => 0;
    public Transform Find(string name) => null;
    public Transform GetChild(int index) => null;
    public void Rotate(float xAngle, float yAngle, float zAngle) {}
  }
  public enum SendMessageOptions { DontRequireReceiver = 1 }

  // ---------------- math / value types
  public struct Vector2 {
    public float x, y;
    public static Vector2 zero => default;
  }
  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => default;
    public static Vector3 one => default;
    public void Normalize() {}
    public void Set(float new_x, float new_y, float new_z) {}
    public static Vector3 operator +(Vector3 a, Vector3 b) => default;
    public static Vector3 operator -(Vector3 a, Vector3 b) => default;
    public static Vector3 operator *(Vector3 a, float d) => default;
    public static bool operator ==(Vector3 lhs, Vector3 rhs) => false;
    public static bool operator !=(Vector3 lhs, Vector3 rhs) => false; // required by C# pairing rule, 0 uses
  }
  public struct Quaternion {
    public static Quaternion identity => default;
    public static Quaternion Euler(float x, float y, float z) => default;
  }
  public struct Color {
    public float a;
    public static Color white => default;
    public static Color red => default;
  }
  public struct Rect { public float x { get; set; } public float y { get; set; } }
  public struct Ray {}
  public struct RaycastHit {}
  public struct LayerMask { public static int NameToLayer(string layerName) => 0; }
  public sealed class Mathf {
    public const float Infinity = float.PositiveInfinity;
    public static int RoundToInt(float f) => 0;
    public static int FloorToInt(float f) => 0;
    public static int Max(int a, int b) => 0;
    public static float Sin(float f) => 0;
    public static float Cos(float f) => 0;
    public static float Abs(float f) => 0;
  }
  public sealed class Random {
    public static int seed { get; set; }
    public static float Range(float min, float max) => 0;
    public static int Range(int min, int max) => 0;
  }
  public class AnimationCurve { public float Evaluate(float time) => 0; }

  // ---------------- engine services
  public sealed class Time {
    public static float deltaTime => 0;
    public static float timeScale { get; set; }
    public static float realtimeSinceStartup => 0;
  }
  public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
  public enum SystemLanguage { Japanese = 22, Korean = 23 }
  public enum NetworkReachability { ReachableViaLocalAreaNetwork = 2 }
  public sealed class Application {
    public static RuntimePlatform platform => default;
    public static SystemLanguage systemLanguage => default;
    public static string loadedLevelName => null;
    public static int targetFrameRate { get; set; }
    public static NetworkReachability internetReachability => default;
    public static void Quit() {}
    public static AsyncOperation LoadLevelAsync(string name) => null;
    public static void LoadLevel(string name) {}
  }
  public sealed class Screen { public static int width => 0; public static int height => 0; }
  public enum KeyCode { Escape = 27 }
  public sealed class Input {
    public static bool GetKeyDown(KeyCode key) => false;
    public static Vector3 mousePosition => default;
  }
  public sealed class PlayerPrefs {
    public static void SetInt(string key, int value) {}
    public static int GetInt(string key, int defaultValue) => 0;
    public static void SetString(string key, string value) {}
    public static string GetString(string key, string defaultValue) => null;
    public static float GetFloat(string key, float defaultValue) => 0;
  }
  public sealed class Debug { public static void Log(object message) {} }
  public sealed class Resources {
    public static Object Load(string path, Type systemTypeInstance) => null;
    public static ResourceRequest LoadAsync(string path, Type type) => null;
    public static AsyncOperation UnloadUnusedAssets() => null;
  }
  public sealed class Caching { public static bool ready => false; public static bool CleanCache() => false; }
  public class Physics { public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; } }
  public sealed class Shader : Object { public static Shader Find(string name) => null; }

  // ---------------- coroutines / async / web
  public sealed class Coroutine {}
  public sealed class WaitForSeconds { public WaitForSeconds(float seconds) {} }
  public class AsyncOperation { public bool isDone => false; }
  public class ResourceRequest : AsyncOperation { public Object asset => null; }
  public class AssetBundleRequest : AsyncOperation { public Object asset => null; }
  public sealed class WWW : IDisposable {
    public WWW(string url) {}
    public WWW(string url, WWWForm form) {}
    public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => null;
    public bool isDone => false;
    public float progress => 0;
    public string error => null;
    public string text => null;
    public AssetBundle assetBundle => null;
    public void Dispose() {}
  }
  public sealed class WWWForm { public void AddField(string fieldName, string value) {} }

  // ---------------- assets
  public sealed class AssetBundle : Object {
    public void Unload(bool unloadAllLoadedObjects) {}
    public bool Contains(string name) => false;
    public Object LoadAsset(string name, Type type) => null;
    public AssetBundleRequest LoadAssetAsync(string name, Type type) => null;
  }
  public class TextAsset : Object { public string text => null; public byte[] bytes => null; }
  public class ScriptableObject : Object {}
  public sealed class AudioClip : Object {}
  public class Texture : Object {}
  public class Material : Object {
    public Shader shader { get; set; }
    public void SetColor(string propertyName, Color color) {}
    public Color GetColor(string propertyName) => default;
    public void SetFloat(string propertyName, float value) {}
    public void SetTextureOffset(string propertyName, Vector2 offset) {}
    public Vector2 GetTextureOffset(string propertyName) => default;
  }

  // ---------------- components
  public sealed class Camera : Behaviour {
    public static Camera main => null;
    public float orthographicSize { get; set; }
    public Ray ScreenPointToRay(Vector3 position) => default;
    public Vector3 ViewportToWorldPoint(Vector3 position) => default;
    public Vector3 WorldToViewportPoint(Vector3 position) => default;
  }
  public sealed class AudioSource : Behaviour {
    public AudioClip clip { get; set; }
    public bool loop { get; set; }
    public bool mute { get; set; }
    public bool playOnAwake { get; set; }
    public float volume { get; set; }
    public float minDistance { get; set; }
    public float maxDistance { get; set; }
    public bool isPlaying => false;
    public void Play() {}
    public void Stop() {}
    public void PlayOneShot(AudioClip clip) {}
  }
  public class Renderer : Component {
    public Material material { get; set; }
    public Material sharedMaterial { get; set; }
  }
  public class MeshRenderer : Renderer {}
  public class Collider2D : Behaviour {}
  public enum RigidbodyConstraints2D { FreezeRotation = 4 }
  public enum CollisionDetectionMode2D { Continuous = 1 }
  public sealed class Rigidbody2D : Component {
    public float gravityScale { get; set; }
    public bool fixedAngle { get; set; }
    public RigidbodyConstraints2D constraints { get; set; }
    public CollisionDetectionMode2D collisionDetectionMode { get; set; }
  }
  public class ParticleEmitter : Component {}
  public sealed class ParticleSystem : Component { public void Play() {} }

  // ---------------- Social API
  namespace SocialPlatforms {
    public interface ILocalUser { void Authenticate(Action<bool> callback); string id { get; } bool authenticated { get; } }
    public interface ISocialPlatform {}
  }
  public static class Social {
    public static SocialPlatforms.ILocalUser localUser => null;
    public static SocialPlatforms.ISocialPlatform Active { get; set; }
  }
}
namespace UnityEngine.Assertions {} // only `using UnityEngine.Assertions;` (2 files), no Assert use
