/*
 * Runs a horizontally centered touch button that uses an item through the Manager singleton, and
 * registers itself on the Manager as button1 in Awake. Each frame Update first shows and pulses
 * the button only when some inventory item can be used. It then scans the active touches. A touch
 * that begins on this element's UI hit latches its finger, and the latch calls Proceed only if the
 * Manager allows control. The latch holds until that finger ends, is cancelled or leaves the touch
 * list, so one press triggers at most one use.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Button1 : MonoBehaviour
{
    private Manager g;
    /// <summary>
    /// -1 means no finger holds the button; any other value is the Unity fingerId that owns it.
    /// </summary>
    private int fingerId;
    private Vector2 position;
    /// <summary>
    /// True only while the latched finger appears among this frame's touches.
    /// </summary>
    private bool latching;
    [HideInInspector]
    public Color originalCol;
    [HideInInspector]
    public bool touchBegan;
    [HideInInspector]
    public Touch touch;
    [HideInInspector]
    public bool blink;
    [HideInInspector]
    public bool manualActivated;
    public GUITexture gui;

    /// <summary>
    /// Its name is what the UI hit test result is compared against.
    /// </summary>
    public GameObject @object;

    public virtual void Awake()
    {
        g = Manager.reference;
        g.button1 = this;
    }

    public virtual void Start()
    {
        Settings();
        // Sets the -1 sentinel; without it the default 0 would make Latched treat finger 0 as
        // holding the button.
        Release();
    }

    public virtual void Settings()
    {
        var inset = gui.pixelInset;
        inset.y *= Manager.UIFactor();
        inset.width *= Manager.UIFactor();
        inset.height *= Manager.UIFactor();
        // x is replaced rather than scaled, to center the button: on a 1280-pixel screen with a
        // scaled width of 200, x = 640 - 100 = 540.
        inset.x = Screen.width/2 - inset.width/2;
        gui.pixelInset = inset;
    }

    public virtual bool Latched()
    {
        return fingerId != -1;
    }

    public virtual bool IsTouchIdentical(int id)
    {
        return fingerId == id;
    }

    public virtual bool IsTouchThis()
    {
        var hit = GetHitUIElement(touch.position);
        return hit == @object.name;
    }

    public virtual void CheckItemUseable()
    {
        // With an empty inventory the loop never runs and the button stays hidden.
        gui.enabled = false;
        for (int i = 0; i < g.inventory.Count; i++)
            if (g.CanUseItem(i))
                gui.enabled = true;
        if (gui.enabled)
            gui.color = Color.Lerp(Color.white, Color.gray, Mathf.PingPong(Time.time * 10, 1f));
    }

    public virtual void Update()
    {
        CheckItemUseable();
        latching = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            touch = Input.GetTouch(i);
            if (!Latched() && IsTouchThis())
            {
                if (touch.phase == TouchPhase.Began)
                {
                    Latch(touch.fingerId);
                }
            }
            
            if (IsTouchIdentical(touch.fingerId))
            {
                latching = true;
                position = touch.position;
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    Release();
                }
                break;
            }
        }
        // The latched finger was missing from this frame's touches, so it vanished without an
        // Ended phase; free the button.
        if (Latched() && !latching)
        {
            Release();
        }
    }

    /// <summary>
    /// Latch the specified finger.
    /// </summary>
    /// <param name='id'>
    /// Finger ID.
    /// </param>
    public virtual void Latch(int id)
    {
        fingerId = id;
        touchBegan = true;
        
        // The finger stays latched even when control is refused, so holding it down does not retry
        // the use.
        if (g.CanControl())
        {
            Proceed();
        }
    }

    public virtual string GetHitUIElement(Vector3 position)
    {
        var guiElement = g.UILayer.HitTest(position);
        // The ! test uses UnityEngine.Object's boolean conversion, so a missing or destroyed
        // element yields null.
        return !guiElement ? null : guiElement.name;
    }

    public virtual void Release()
    {
        fingerId = -1;
        touchBegan = false;
    }

    public virtual void Proceed()
    {
        manualActivated = !manualActivated;
        g.UseItem();
    }
}
