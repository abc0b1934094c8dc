// Replacement of the NGUI user-interface library, written from the game's calls: widgets
// (UIWidget, UILabel, UISprite, UITexture), UIPanel, UIGrid, UIInput, UIEventTrigger,
// EventDelegate, NGUITools and the tweens (UITweener, TweenAlpha, TweenPosition, TweenScale,
// TweenRotation) that run over game time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Widgets here only store colour, depth and size. Unlike NGUI, they draw nothing and have no
/// anchors.
/// </summary>
public class UIWidget : MonoBehaviour
{
    [SerializeField] Color mColor = Color.white;
    [SerializeField] int mDepth;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    [SerializeField] float mFillAmount = 1f;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIPanel : MonoBehaviour
{
    [SerializeField] int mDepth;
    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector2 mClipOffset;

    public int depth { get { return mDepth; } set { mDepth = value; } }
    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
}

/// <summary>Lays its active children out cell by cell; enabling it repositions on its next Update.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    bool mReposition;

    void OnEnable() { mReposition = true; }

    void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    public void Reposition()
    {
        mReposition = false;
        int index = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            // Unlike NGUI's UIGrid, there is no arrangement, sorting or pivot. Cells always run
            // along x and wrap downward after maxPerLine, or never wrap when it is 0.
            int x = maxPerLine > 0 ? index % maxPerLine : index;
            int y = maxPerLine > 0 ? index / maxPerLine : 0;
            child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);
            index++;
        }
    }
}

public class UIInput : MonoBehaviour
{
    /// <summary>The input being typed into, while its callbacks run.</summary>
    public static UIInput current;

    [SerializeField] string mValue = "";

    public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

/// <summary>
/// Only onClick and onRelease exist here; NGUI's trigger also has hover, press, select,
/// double-click and drag lists.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }

    void OnClick() { Fire(onClick); }

    void OnPress(bool pressed)
    {
        if (!pressed) Fire(onRelease);
    }

    void Fire(List<EventDelegate> list)
    {
        if (current != null || !isColliderEnabled) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }
}

/// <summary>A call of a method on a target, found by name (public or not), with one parameter entry per method parameter.</summary>
[Serializable]
public class EventDelegate
{
    [Serializable]
    public class Parameter
    {
        public object value;
        public Type expectedType = typeof(void);
    }

    public MonoBehaviour target;
    public string methodName;
    Parameter[] mParameters;

    public EventDelegate() { }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
        MethodInfo m = Method;
        mParameters = m == null ? new Parameter[0] : m.GetParameters().Select(p => new Parameter { expectedType = p.ParameterType }).ToArray();
    }

    public Parameter[] parameters { get { return mParameters ?? (mParameters = new Parameter[0]); } }

    MethodInfo Method
    {
        get
        {
            if (target is null || string.IsNullOrEmpty(methodName)) return null;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName);
                if (m != null) return m;
            }
            return null;
        }
    }

    public bool Execute()
    {
        MethodInfo m = Method;
        if (m == null || target == null) return false;
        object[] args = m.GetParameters().Select((p, i) =>
        {
            object v = i < parameters.Length ? parameters[i].value : null;
            return v == null && p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : v;
        }).ToArray();
        try { m.Invoke(target, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToList()) del?.Execute();
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        list.Clear();
        list.Add(del);
    }
}

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, at the parent's origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        // Unlike NGUI, the parent's layer is not copied to the new object.
        GameObject go = UnityEngine.Object.Instantiate(prefab, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

/// <summary>
/// Runs from its start value to its target over the duration, after the delay, in game time;
/// lands on the target, then disables itself (Loop and PingPong go on).
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// BounceIn is a Style here. NGUI has only Once, Loop and PingPong as styles and keeps BounceIn
    /// among its animation methods.
    /// </summary>
    public enum Style { Once, Loop, PingPong, BounceIn }

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;

    float mElapsed;
    bool mForward = true;

    protected abstract void OnUpdate(float factor);

    void Update()
    {
        // Always uses scaled game time, whereas NGUI tweens ignore time scale by default. There
        // are no onFinished callbacks here either.
        mElapsed += Time.deltaTime;
        if (mElapsed < delay) return;
        float t = duration > 0f ? (mElapsed - delay) / duration : 1f;
        if (t >= 1f && style == Style.Loop) { mElapsed = delay; t = 1f; }
        else if (t >= 1f && style == Style.PingPong) { mElapsed = delay; mForward = !mForward; t = 1f; }
        float factor = Mathf.Clamp01(t);
        float f = mForward ? factor : 1f - factor;
        OnUpdate(style == Style.BounceIn ? Bounce(f) : f);
        if (t >= 1f && (style == Style.Once || style == Style.BounceIn)) enabled = false;
    }

    static float Bounce(float t)
    {
        float s = 1f - t;
        if (s < 1f / 2.75f) s = 7.5625f * s * s;
        else if (s < 2f / 2.75f) s = 7.5625f * (s -= 1.5f / 2.75f) * s + 0.75f;
        else if (s < 2.5f / 2.75f) s = 7.5625f * (s -= 2.25f / 2.75f) * s + 0.9375f;
        else s = 7.5625f * (s -= 2.625f / 2.75f) * s + 0.984375f;
        return 1f - s;
    }

    /// <summary>Plays again from the start value.</summary>
    public void Play() { Play(true); }

    public void Play(bool forward)
    {
        mForward = forward;
        mElapsed = 0f;
        enabled = true;
    }

    /// <summary>Adds or reuses the tween on the object and starts it; a zero duration lands at once.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.style = Style.Once;
        tween.delay = 0f;
        tween.duration = duration;
        tween.mElapsed = 0f;
        tween.mForward = true;
        tween.enabled = true;
        return tween;
    }

    protected void LandIfInstant()
    {
        if (duration <= 0f)
        {
            OnUpdate(1f);
            enabled = false;
        }
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    float mOwnAlpha = 1f;

    public float value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p.alpha : mOwnAlpha;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            UIPanel p = GetComponent<UIPanel>();
            if (w != null) w.alpha = value;
            else if (p != null) p.alpha = value;
            else mOwnAlpha = value;
        }
    }

    protected override void OnUpdate(float factor) { value = from + (to - from) * factor; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        tween.from = tween.value;
        tween.to = alpha;
        tween.delay = delay;
        tween.LandIfInstant();
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.LandIfInstant();
        return tween;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.LandIfInstant();
        return tween;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation tween = Begin<TweenRotation>(go, duration);
        tween.from = go.transform.localRotation.eulerAngles;
        tween.to = rot.eulerAngles;
        tween.LandIfInstant();
        return tween;
    }
}
