/*
 * Hides the modal while a widget is held for longer than one second and shows it again on release,
 * calling TrashCode.instance.IncreaseDrawCalls and ReduceDrawCalls alongside.
 */
using System;
using UnityEngine;

public class Hold_Press : MonoBehaviour {

    public static Hold_Press instance;
    private Boolean _pressed = false;
    private float _longClickDuration = 1.0f;
    private float _lastPress = -1;

    // Use this for initialization
    void Start()
    {
        instance = this;

        // A missing UIEventTrigger throws here and the exception is swallowed, which leaves
        // OnRelease unregistered.
        try
        {
            EventDelegate onReleaseFunc = new EventDelegate(this, "OnRelease");
            EventDelegate.Set(gameObject.GetComponent<UIEventTrigger>().onRelease, onReleaseFunc);
        }
        catch
        {

        }

    }
    // Update is called once per frame
    void Update()
    {
        // Uses real time, so timeScale doesn't affect the one-second hold, and the hiding repeats
        // every frame while the hold lasts.
        if (_pressed && (Time.realtimeSinceStartup - _lastPress) > _longClickDuration)
        {
            Manager.instance.modalPrefab.GetComponent<UIWidget>().alpha = 0;
            TrashCode.instance.IncreaseDrawCalls();
        }
    }

    private void OnPress(bool pressed)
    {
        _lastPress = Time.realtimeSinceStartup;
        _pressed = pressed;
    }

    private void OnRelease()
    {
        Manager.instance.modalPrefab.GetComponent<UIWidget>().alpha = 1;
        TrashCode.instance.ReduceDrawCalls();
    }
}
