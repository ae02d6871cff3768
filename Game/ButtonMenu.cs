/*
 * Implements a touch button that toggles the game's pause state through the Manager singleton,
 * registering itself as buttonMenu in Awake. Settings multiplies the whole pixel inset, position
 * included, by the Manager's UI factor. Update scans the touches each frame. A touch beginning on
 * this element's UI hit latches its finger and immediately calls Proceed, which flips g.isPaused
 * through g.Pause. The latch lasts until that finger ends, is cancelled or leaves the touch list,
 * so one press toggles exactly once.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ButtonMenu : MonoBehaviour
{
    private Manager g;
    /// <summary>
    /// -1 means unlatched; Start's Release call sets it before the first Update.
    /// </summary>
    private int fingerId;
    private Vector2 position;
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

    public GameObject @object;

    public virtual void Awake()
    {
        g = Manager.reference;
        g.buttonMenu = this;
    }

    public virtual void Start()
    {
        Settings();
        Release();
    }

    public virtual void Settings()
    {
        var inset = gui.pixelInset;
        inset.x *= Manager.UIFactor();
        inset.y *= Manager.UIFactor();
        inset.width *= Manager.UIFactor();
        inset.height *= Manager.UIFactor();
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

    public virtual void Update()
    {
        latching = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            touch = Input.GetTouch(i);
            // Only a touch in its Began phase latches, so a finger sliding onto the button from
            // elsewhere does not trigger it.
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
                // Stops at the latched finger, which can be the one latched a moment ago in this
                // same iteration.
                break;
            }
        }
        if (Latched() && !latching)
        {
            // The finger disappeared without an Ended or Canceled phase, so the latch is cleared
            // here instead.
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
        
        // Unlike the item button, this does not check g.CanControl, so pausing and unpausing work
        // regardless.
        Proceed();
        
    }

    public virtual string GetHitUIElement(Vector3 position)
    {
        var guiElement = g.UILayer.HitTest(position);
        return !guiElement ? null : guiElement.name;
    }

    public virtual void Release()
    {
        fingerId = -1;
        touchBegan = false;
    }

    public virtual void Proceed()
    {
        g.Pause(!g.isPaused);
    }
}
