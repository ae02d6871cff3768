/*
 * Draws a floating virtual joystick for touch input and registers it on the Manager as dpad. A
 * touch that begins on this element's UI hit latches its finger and records the start point. From
 * then on, Update tracks the finger's current position. OnGUI fades in a base texture centered on
 * the start point and a knob texture that follows the finger within a fixed radius. Release or
 * Hide end the drag. The drag is exposed through canMove, isActive, GetDirection, GetAngle and
 * IsTouchingLeft, and PadAnchor holds one texture's rectangle, color and fading alpha.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class PadAnchor
{
    [HideInInspector]
    public Rect rect;
    // alpha value for how "appeared" the texture is. 1 is solid. 0 is transparent
    // use to fade in/out the anchor
    [HideInInspector]
    public float alpha;
    public Texture2D texture;

    /// <summary>
    /// max alpha is the upper limit of the alpha value for the texture
    /// </summary>
    public float maxAlpha;
    public Color color;

    public virtual bool IsShowing()
    {
        return alpha > 0;
    }

    public virtual bool IsTransparent()
    {
        return !(alpha > 0);
    }

    /// <summary>
    /// adding the alpha value
    /// </summary>
    public virtual void AddAlpha(float val)
    {
        // Clamps alpha to the range 0 to maxAlpha: with maxAlpha 0.8 and alpha 0.7, adding 0.25
        // gives 0.8, and subtracting 1 from 0.3 gives 0.
        alpha += val;
        if (alpha > maxAlpha)
            alpha = maxAlpha;
        else if (alpha < 0)
            alpha = 0;
    }
}

[Serializable]
public class DPad : MonoBehaviour
{
    private Manager g;
    /// <summary>
    /// Screen position, origin bottom-left, where the latched finger first touched; all drag
    /// vectors are measured from it.
    /// </summary>
    private Vector2 initialTouchPos;
    /// <summary>
    /// Minimum drag distance in pixels before canMove turns on: 15, then multiplied by the UI
    /// factor in Settings.
    /// </summary>
    private int defaultSpacing;
    private int fingerId;
    private Vector2 position;
    /// <summary>
    /// True only while the latched finger appears in the current frame's touches; OnGUI reads it to
    /// fade the anchors in or out.
    /// </summary>
    private bool latching;
    [HideInInspector]
    public bool canMove;
    [HideInInspector]
    public bool isActive;
    [HideInInspector]
    public Touch touch;
    [HideInInspector]
    public Color originalCol;
    public GUITexture gui;

    public GameObject @object;
    public PadAnchor anchor;
    public PadAnchor anchor2;

    // the size for the anchors
    public Vector2 size;

    public DPad()
    {
        this.defaultSpacing = 15;
    }

    public virtual void Awake()
    {
        g = Manager.reference;
        g.dpad = this;

        originalCol = gui.color;

        // Runs in Awake so that the anchor sizes and spacing are scaled before the first Update or
        // OnGUI.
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

        // Each call multiplies the spacing again, so Settings must run only once.
        defaultSpacing *= Manager.UIFactor();
        anchor.rect.width = size.x * Manager.UIFactor();
        anchor.rect.height = size.y * Manager.UIFactor();
        anchor2.rect.width = size.x * Manager.UIFactor();
        anchor2.rect.height = size.y * Manager.UIFactor();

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

    public virtual bool IsGoodToLatch()
    {
        return true;
    }

    public virtual void Update()
    {
        latching = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            touch = Input.GetTouch(i);
            if (!Latched() && IsTouchThis())
            {
                if (touch.phase == TouchPhase.Began)
                {
                    if (IsGoodToLatch())
                    {
                        Latch(touch.fingerId,touch.position);
                    }
                }
            }
            if (IsTouchIdentical(touch.fingerId))
            {
                latching = true;
                position = touch.position;
                if (touch.phase == TouchPhase.Moved)
                {
                    if (HasMovedEnough() && g.CanControl())
                    {
                        this.canMove = true;
                    }
                }
                // Release clears isActive, so it is true only while the latched finger is down.
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                     this.isActive = true;
                }
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    Release();
                }
                break;
            }
        }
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
    public virtual void Latch(int id, Vector3 position)
    {
        fingerId = id;
        initialTouchPos = position;
        SetAnchor();
    }

    public virtual Vector2 InitialTouchPosReversed()
    {
        // Flips y from screen space, origin bottom-left, to GUI space, origin top-left: on a
        // 720-pixel screen, a touch at y 100 becomes 620.
        return new Vector2(initialTouchPos.x, Screen.height - initialTouchPos.y);
    }

    public virtual void SetAnchor()
    {
        // Centers both anchors on the start point so that the base and the knob begin stacked.
        anchor.rect.x = InitialTouchPosReversed().x - anchor.rect.width/2;
        anchor.rect.y = InitialTouchPosReversed().y - anchor.rect.height/2;
        anchor2.rect.x = InitialTouchPosReversed().x - anchor2.rect.width/2;
        anchor2.rect.y = InitialTouchPosReversed().y - anchor2.rect.height/2;
    }

    public virtual void OnGUI()
    {
        // the first argument is the rect or position or where the anchor is
        // second argument is the texture
        // the third argument is the style of the image. We don't stretch it

        // Note that we are using a texture to do the dpad instead of GUI.Label or Button
        // this is because we want to be able to stretch the texture
        if (anchor.IsShowing())
        {
            GUI.color = anchor.color;
            var anchorColor = GUI.color;
            anchorColor.a = anchor.alpha;
            GUI.color = anchorColor;
            GUI.DrawTexture(anchor.rect, anchor.texture, ScaleMode.ScaleToFit, true, 0);
        }

        // OnGUI runs for several events per frame; advancing the fade only on Repaint keeps it at
        // 4 alpha per second, so fading from 0 to 1 takes a quarter second.
        float fade = Event.current.type == EventType.Repaint ? Time.deltaTime * 4 : 0;
        if (latching)
        {
            anchor.AddAlpha(fade);
            anchor2.AddAlpha(fade);
        }
        else
        {
            anchor.AddAlpha(-fade);
            anchor2.AddAlpha(-fade);
        }

        if (latching)
        {
            var initial = InitialTouchPosReversed();
            var pos = new Vector2(position.x, Screen.height - position.y);
            var touchPos = pos - initial;
            int range = 30 * Manager.UIFactor();
            // Clamps the knob to a circle of radius 30 times the UI factor: with a factor of 1, a
            // finger 50 pixels right of the start draws the knob 30 pixels right.
            pos = touchPos.magnitude >= range ? initial + touchPos.normalized * range : pos;
            anchor2.rect.x = pos.x - anchor2.rect.width/2;
            anchor2.rect.y = pos.y - anchor2.rect.height/2;
        }

        // alpha is the default alpha for the inside anchor
        GUI.color = anchor2.color;
        var innerColor = GUI.color;
        innerColor.a = anchor2.alpha;
        GUI.color = innerColor;

        // The knob is gated on the base's alpha, so it vanishes together with the base.
        if(anchor.IsShowing())
        GUI.DrawTexture(anchor2.rect, anchor2.texture, ScaleMode.ScaleToFit, true, 0);

        GUI.matrix = Matrix4x4.identity;
    }

    public virtual void Hide()
    {
        Release();
        // Zeroing both alphas skips the fade-out and hides the anchors at once.
        anchor.alpha = anchor2.alpha = 0;
    }

    public virtual string GetHitUIElement(Vector3 position)
    {
        var guiElement = g.UILayer.HitTest(position);
        return !guiElement ? null : guiElement.name;
    }

    public virtual void Release()
    {
        fingerId = -1;
        isActive = false;
        canMove = false;
        latching = false;
    }

    public virtual bool HasMovedEnough()
    {
        // Compares squared lengths to avoid a square root: with a spacing of 30, a drag of (20,
        // 25) gives 1025 > 900 and counts.
        return (position - initialTouchPos).sqrMagnitude > defaultSpacing * defaultSpacing;
    }

    public virtual float GetAngle()
    {
        var b = new Vector2(0, 1);
        var a = (position - initialTouchPos).normalized;

        // Unsigned angle from straight up, 0 to 180 degrees: dragging right or left both give 90
        // and straight down gives 180, so IsTouchingLeft supplies the side.
        return Vector2.Angle(a, b);
    }

    public virtual Vector3 GetDirection()
    {
        var dir = (Vector3)(position - initialTouchPos);
        // Maps the screen drag onto the XZ plane in raw pixels: a drag of (10, -20) becomes (10,
        // 0, -20).
        dir.z = dir.y;
        dir.y = 0;
        return dir;
    }

    public virtual bool IsDirectionZero()
    {
        return GetDirection() == Vector3.zero;
    }

    public virtual bool IsTouchingLeft()
    {
        return position.x < initialTouchPos.x;
    }

    /// <summary>
    /// Sets the color of the dpad.
    /// </summary>
    /// <param name='col'>
    /// Col.
    /// </param>
    public virtual void SetColor(Color32 col)
    {
        // Color32 converts implicitly to Color.
        gui.color = col;
    }
}
