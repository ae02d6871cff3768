/*
 * Draws a second floating touch pad with the same latch, anchor and fade behavior as DPad,
 * registered on the Manager as rpad. Unlike DPad, it does its setup in Start rather than Awake. It
 * sets isActive only while the finger is down and the Manager allows control, and it has no
 * canMove flag. The drag is read through GetDirection, IsDirectionZero and HasMovedEnough, each
 * measured from the point where the finger first touched.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class RPad : MonoBehaviour
{
    private Manager g;
    private Vector2 initialTouchPos;
    private int defaultSpacing;
    /// <summary>
    /// -1 means no finger holds the pad.
    /// </summary>
    private int fingerId;
    private Vector2 position;
    /// <summary>
    /// Reset at the start of every Update and set only when the latched finger is found; OnGUI
    /// fades the anchors by it.
    /// </summary>
    private bool latching;
    [HideInInspector]
    public Color originalCol;
    [HideInInspector]
    public Touch touch;
    [HideInInspector]
    public bool isActive;
    [HideInInspector]
    public bool anotherTouchBegan;
    public GUITexture gui;

    public GameObject @object;
    public PadAnchor anchor;
    public PadAnchor anchor2;

    // the size for the anchors
    public Vector2 size;
    private bool canCancelScope;

    public RPad()
    {
        this.defaultSpacing = 15;
    }

    public virtual void Start()
    {
        g = Manager.reference;
        g.rpad = this;

        originalCol = gui.color;

        // g.rpad is set here in Start, so it is assigned only after every Awake has run.
        Settings();
        // Sets the -1 sentinel so Latched starts false instead of claiming finger 0.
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

        // Multiplies the spacing again on every call, so Settings runs once.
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
                        Latch(touch.fingerId, touch.position);
                    }
                }
            }
            if (IsTouchIdentical(touch.fingerId))
            {
                latching = true;
                position = touch.position;
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    // isActive turns on only while control is allowed; losing control later does
                    // not clear it, only Release does.
                    if (g.CanControl())
                        isActive = true;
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
            // The latched finger vanished without an Ended or Canceled phase, so the pad is freed
            // here.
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
        // Converts screen y to GUI y: on a 1080-pixel screen, a start at y 200 becomes 880.
        return new Vector2(initialTouchPos.x, Screen.height - initialTouchPos.y);
    }
   
    public virtual void SetAnchor()
    {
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
        
        // Fades only on Repaint, at 4 alpha per second, so the fade speed does not depend on how
        // many GUI events arrive per frame.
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
            // With a UI factor of 2 the radius is 60, so a finger 100 pixels above the start draws
            // the knob 60 pixels above it.
            pos = touchPos.magnitude >= range ? initial + touchPos.normalized * range : pos;
            anchor2.rect.x = pos.x - anchor2.rect.width/2;
            anchor2.rect.y = pos.y - anchor2.rect.height/2;
        }

        // alpha is the default alpha for the inside anchor
        GUI.color = anchor2.color;
        var innerColor = GUI.color;
        innerColor.a = anchor2.alpha;
        GUI.color = innerColor;

        if(anchor.IsShowing())
            GUI.DrawTexture(anchor2.rect, anchor2.texture, ScaleMode.ScaleToFit, true, 0);

        GUI.matrix = Matrix4x4.identity;	    
    }
			
    public virtual void Hide()
    {
        Release();
        // Skips the fade-out by zeroing both alphas directly.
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
        latching = false;
    }

    public virtual Vector3 GetDirection()
    {
        // Maps screen x to world x and screen y to world z, leaving y at 0 and the length in
        // pixels.
        var dir = (Vector3)(position - initialTouchPos);
        dir.z = dir.y;
        dir.y = 0;
        return dir;
    }

    public virtual bool IsDirectionZero()
    {
        // True when the finger sits on its start point, including the frame it latches.
        return GetDirection() == Vector3.zero;
    }

    public virtual bool HasMovedEnough()
    {
        // Measures the touch field, which is the last touch Update read, against the start point:
        // with a spacing of 15, a distance of 16 pixels counts.
        return (touch.position - initialTouchPos).sqrMagnitude > defaultSpacing * defaultSpacing;
    }

    /// <summary>
    /// Sets the color of the dpad.
    /// </summary>
    /// <param name='col'>
    /// Col.
    /// </param>
    public virtual void SetColor(Color32 col)
    {
        gui.color = col;
    }
}
