// SCAFFOLD: signatures only, to be replaced by the real plug-in stand-ins.
using System;
using System.Collections;
using System.Collections.Generic;

// ---------------- NGUI (global namespace)
public class EventDelegate {
  public delegate void Callback();
  public static EventDelegate Add(List<EventDelegate> list, Callback callback) => null;
}
public abstract class UIRect : UnityEngine.MonoBehaviour { public virtual float alpha { get; set; } }
public class UIWidget : UIRect { public UnityEngine.Color color { get; set; } }
public class UILabel : UIWidget { public string text { get; set; } public int maxLineCount { get; set; } }
public class UISprite : UIWidget { public float fillAmount { get; set; } }
public class UITexture : UIWidget {
  public UnityEngine.Texture mainTexture { get; set; }
  public UnityEngine.Rect uvRect { get; set; }
}
public class UIGrid : UnityEngine.MonoBehaviour {
  public void AddChild(UnityEngine.Transform trans) {}
  public UnityEngine.Transform GetChild(int index) => null;
  public List<UnityEngine.Transform> GetChildList() => null;
}
public class UIProgressBar : UnityEngine.MonoBehaviour { public float value { get; set; } }
public class UISlider : UIProgressBar {}
public class UIScrollView : UnityEngine.MonoBehaviour {
  public UIProgressBar verticalScrollBar;
  public void ResetPosition() {}
}
public class UIButton : UnityEngine.MonoBehaviour { public bool isEnabled { get; set; } }
public class UIToggle : UnityEngine.MonoBehaviour { public bool value { get; set; } }
public class UIInput : UnityEngine.MonoBehaviour {
  public UILabel label;
  public List<EventDelegate> onSubmit;
  public string value { get; set; }
  public bool isSelected { get; set; }
}
public class UICamera : UnityEngine.MonoBehaviour { public static bool IsPressed(UnityEngine.GameObject go) => false; }
public class UIJoystick : UnityEngine.MonoBehaviour { public UnityEngine.Vector2 position; } // not stock NGUI
public abstract class UITweener : UnityEngine.MonoBehaviour {
  public void PlayForward() {}
  public void PlayReverse() {}
  public void ResetToBeginning() {}
}
public class TweenAlpha : UITweener {}
public class TweenScale : UITweener {}
public class TweenRotation : UITweener {}
public static class Localization {
  public static bool localizationHasBeenSet;
  public static string language { get; set; }
}
public static class NGUITools { public static float soundVolume { get; set; } }

// ---------------- Spine runtime (spine-csharp 2.x + spine-unity)
namespace Spine {
  public class Event {}
  public class Animation {}
  public class SkeletonData { public Animation FindAnimation(string animationName) => null; }
  public class AnimationStateData { public SkeletonData SkeletonData => null; }
  public class TrackEntry {
    internal float time; // lower-case field written by Effect.cs:292 (internal in spine-csharp, same assembly in Unity)
    public float Time { get; set; }
    public float EndTime { get; set; }
    public bool Loop { get; set; }
  }
  public class AnimationState {
    public delegate void StartEndDelegate(AnimationState state, int trackIndex);
    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
    public event StartEndDelegate Start;
    public event StartEndDelegate End;
    public event EventDelegate Event;
    public event CompleteDelegate Complete;
    public AnimationStateData Data => null;
    public TrackEntry GetCurrent(int trackIndex) => null;
    public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => null;
  }
}
public class SkeletonAnimation : UnityEngine.MonoBehaviour {
  public Spine.AnimationState state;
  public bool loop;
  public string AnimationName { get; set; }
}

// ---------------- FXMaker (global namespace)
public class NcCurveAnimation : UnityEngine.MonoBehaviour {
  public class NcInfoCurve { public float m_fValueScale; }
  public float m_fDurationTime;
  public int GetCurveInfoCount() => 0;
  public NcInfoCurve GetCurveInfo(int nIndex) => null;
  public bool IsStartAnimation() => false;
  public void ResetAnimation() {}
}
public class NcTrailTexture : UnityEngine.MonoBehaviour {
  public bool m_flipHorizontal;
  public void Clear() {}
  public void SetEmit(bool bEmit) {}
}
public class NcAttachPrefab : UnityEngine.MonoBehaviour { public void SetEnable(bool bEnable) {} }
public class NcParticleSystem : UnityEngine.MonoBehaviour {}

// ---------------- JSON
namespace JsonFx.Json {
  public class JsonReader { public static T Deserialize<T>(string value) => default; }
  public class JsonWriter { public static string Serialize(object value) => null; }
}
namespace Facebook.MiniJSON {} // only `using Facebook.MiniJSON;` (StageManager.cs), no Json use

// ---------------- Facebook SDK for Unity 7.x (parts NOT already in src/Facebook/Unity)
namespace Facebook.Unity {
  public interface IResult {}
  public interface ILoginResult : IResult {}
  public class AccessToken {
    public static AccessToken CurrentAccessToken { get; }
    public string UserId { get; }
  }
  public delegate void InitDelegate();
  public static class FB {
    public static bool IsInitialized => false;
    public static bool IsLoggedIn => false;
    public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null) {}
    public static void ActivateApp() {}
    public static void LogOut() {}
    public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {}
  }
}

// ---------------- Google Play Games plugin
namespace GooglePlayGames {
  public class PlayGamesPlatform : UnityEngine.SocialPlatforms.ISocialPlatform {
    public static PlayGamesPlatform Instance => null;
    public static PlayGamesPlatform Activate() => null;
    public void SignOut() {}
  }
}
namespace Com.Google.Android.Gms.Common.Api { public class Status {} } // referenced only by src/Com/.../Result.cs

// ---------------- GCM push plugin (global static class)
public static class GCM {
  public static void Initialize() {}
  public static void SetErrorCallback(Action<string> onError) {}
  public static void SetMessageCallback(Action<Dictionary<string, object>> onMessage) {}
  public static void SetRegisteredCallback(Action<string> onRegistered) {}
  public static void SetUnregisteredCallback(Action<string> onUnregistered) {}
  public static void SetDeleteMessagesCallback(Action<int> onDeleteMessages) {}
  public static void ShowToast(string message) {}
  public static bool IsRegistered() => false;
  public static void Register(params string[] senderIds) {}
}

// ---------------- 'Network' namespace (external protocol lib; GuiChat.cs `using Network;`)
namespace Network {
  public class SocketLibrary { public static class CHATTING_TYPE { public const uint WORLD = 0; } } // must convert implicitly to uint
}

