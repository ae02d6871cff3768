/*
 * Turns the player's view from mouse movement or a mobile right-pad drag. The drag is scaled to
 * screen width and field of view, and pitch is clamped to 89 degrees either way. Awake registers
 * this component and the camera's GUILayer with the shared Manager and starts two endless
 * coroutines for a lighter. One waits for the lighter to go out, plays the strike sounds and
 * relights it. The other switches it off at random intervals unless the game is over or a relight
 * is under way. ForceRotateTowards takes rotation over until the target is in front.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class ThirdPersonCamera : MonoBehaviour
{

	private Manager g;
	private Vector3 targetPos;
	private Vector3 lookStart;
	private Vector3 lookInitial;
	private Vector2 inputPos;
	private bool isLooking;
	private int initialFoV;
	private float curFoV;
	[HideInInspector]
	public bool canLook;
	public Transform t;
	public Transform body;
	public Camera cam;
	public Transform camT;
	public Transform camHolder;
	public Transform spawnFace;
	private bool isLeftClickOn;
	[HideInInspector]
	public bool isForceRotating;
	[HideInInspector]
	public bool hasForceRotated;
	private bool isTryingToLight;

	public virtual void Awake ()
	{
		g = Manager.reference;
		g.user = this;
		canLook = true;
		// Rotate multiplies the drag by curFoV / initialFoV, and both values start equal here.
		curFoV = initialFoV = ( int ) cam.fieldOfView;
		g.UILayer = ( GUILayer ) cam.GetComponent ( typeof( GUILayer ) );
		StartCoroutine ( TurnOnLighter () );
		StartCoroutine ( TurnOffLighterRandom () );
	}

	public virtual void Update ()
	{
		// Look and item input run only when the manager allows control. Escape is checked outside
		// this block, so pause can still be toggled while control is blocked.
		if ( g.CanControl () )
		{
			Raycast ();
			SetUserRotation ();
			ProcessInput ();
		}
		if ( Input.GetKeyDown ( KeyCode.Escape ) ) g.Pause ( !g.isPaused );
	}

	public virtual void ProcessInput ()
	{
		if ( Input.GetKeyDown ( KeyCode.Space ) ) g.UseItem ();
	}

	public virtual void Raycast ()
	{
		if ( canLook )
		{
			inputPos = GetInput ();
			CheckInput ();
			if ( isLooking && !isForceRotating ) Rotate ();
		}
	}

	public virtual void SetUserRotation ()
	{
		// Keeps the facing direction, but LookAt's default world up levels out any roll.
		body.LookAt ( body.position + ( body.forward * 1000 ) );
	}

	public virtual Vector2 CurrentScrollRange ()
	{
		// On mobile this is the finger's pixel offset since lookStart. On desktop it is the
		// per-frame mouse axis delta.
		return Manager.IsMobile () ? inputPos - ( Vector2 ) lookStart : new Vector2 ( Input.GetAxis ( "Mouse X" ), Input.GetAxis ( "Mouse Y" ) );
	}

	public virtual bool HasScrolledOver ( int pixel )
	{
		// For example, pixel 10 at a UI factor of 2 needs a drag longer than 20.
		return Mathf.Abs ( CurrentScrollRange ().magnitude ) > ( pixel * Manager.UIFactor () );
	}

	public virtual void Rotate ()
	{
		Vector2 range = CurrentScrollRange ();
		// Normalises the drag to a 480-wide screen. A 96-pixel drag on a 1920-wide screen becomes
		// 24 degrees.
		range = range / Screen.width * 480;
		range = range / initialFoV * curFoV;
		// THIS FACTORS IN ZOOM ( EMULATES ROTATING LESS WHENLENS IS FURTHER AWAY )
		float rotateamountX = range.x;
		float rotateamountY = range.y;
		int rotateAngle = 89;
		RotateX ( rotateamountX );
		Vector3 forward = body.forward;
		Vector3 clampPos = Manager.Vector2D ( body.forward );
		// IS CAM FACING UP OR DOWN ?
		// Angle between the view and its flattened copy: the current pitch, signed on the next
		// lines.
		float y = Vector3.Angle ( forward, clampPos );
		// FINDS ANGLE DIFFERENCE BETWEEN CLAMPED Y = 0 AND CAM_FORWARD
		int ySign = forward.y <= clampPos.y ? -1 : 1;
		y = y * ySign;
		float clampedAmountY = 0;
		if ( rotateamountY > 0 )
		{
			if ( y + rotateamountY > rotateAngle ) // ANGLED TOO DEEP DOWNWARDS?
			{
				// For example, with y at 80 a request of 15 would reach 95, so only 15 - (95 - 89)
				// = 9 degrees are applied, stopping at 89.
				clampedAmountY = rotateamountY - ( ( y + rotateamountY ) - rotateAngle ); // CALCULATES DIFFERENCE BETWEEN PREVIEW AND ACTUAL ROATATION, THEN SUBTRACT TO CLAMP
				RotateY ( clampedAmountY );
			}
			else RotateY ( rotateamountY );
		}
		else if ( rotateamountY < 0 )
		{
			rotateAngle = rotateAngle * -1;
			if ( y + rotateamountY < rotateAngle ) // ANGLED TOO DEEP UPWARDS ?
			{
				// This mirrors the case above: with y at -80, a request of -15 gives -15 - (-95 +
				// 89) = -9.
				clampedAmountY = rotateamountY - ( ( y + rotateamountY ) - rotateAngle );
				RotateY ( clampedAmountY );
			}
			else RotateY ( rotateamountY );
		}
		// On mobile, the next drag is measured from here, so each frame turns only by the movement
		// since the last one.
		lookStart = inputPos;
	}

	public virtual void RotateX ( float x )
	{
		body.RotateAround ( body.position, Vector3.up, x );
	}

	public virtual void RotateY ( float y )
	{
		// The angle is negated so that positive input pitches the view upward around the body's
		// own right axis.
		body.RotateAround ( body.position, body.right, -y );
	}

	public virtual Vector2 GetInput ()
	{
		// Mobile reads the right pad's touch, and desktop reads the cursor position dropped to 2D.
		return Manager.IsMobile () ? g.rpad.touch.position : ( Vector2 ) Input.mousePosition;
	}

	public virtual void CheckInput ()
	{
		if ( Manager.IsMobile () )
		{
			if ( !isLooking && g.rpad.isActive )
			{
				isLooking = true; // SET LOOKING TO TRUE IF TOUCH IS DOWN INSIDE RIGHTPAD
				// Both points start at the touch, so the first drag offset is zero.
				lookInitial = lookStart = inputPos;
			}
			if ( isLooking && !g.rpad.isActive ) isLooking = false;
		}
		else
		{
			// On desktop, looking stays on because the mouse axes already read zero when the mouse
			// does not move.
			isLooking = true;
			if ( Input.GetMouseButtonDown ( 0 ) ) isLeftClickOn = true;
			if ( Input.GetMouseButtonUp ( 0 ) ) CancelLeftMouseInput ();
		}
	}

	public virtual void ResetOnPause ()
	{
		isLooking = isLeftClickOn = false;
	}

	public virtual void CancelLeftMouseInput ()
	{
		isLeftClickOn = false;
	}

	public virtual bool IsLooking ( Transform targetT, Renderer targetRenderer )
	{
		bool isVisible = targetRenderer.isVisible;
		if ( !isVisible )
		{
			// A renderer that is not visible still counts when it lies within 30 degrees of the
			// body's forward.
			isVisible = Vector3.Angle ( body.forward, targetT.position - body.position ) < 30;
		}
		return isVisible;
	}

	public virtual IEnumerator ForceRotateTowards ( Transform target )
	{
		// A second call while one is running returns at once, so only one forced turn drives the
		// body.
		if ( isForceRotating ) yield break;
		isForceRotating = true; // locks out control
		Manager.SetInfoText ( true, "Look at me", Color.white, true, 1, 2 );
		// Turns at 50 degrees per second until within 5 degrees of the target. Raycast skips
		// Rotate meanwhile because isForceRotating is set.
		while ( Vector3.Angle ( body.forward, target.position - body.position ) > 5 )
		{
			RotateTowards ( target, 50 );
			yield return null;
		}
		isForceRotating = false; // unlocks it
		hasForceRotated = true;
	}

	public virtual void RotateTowards ( Transform target, int speed )
	{
		body.rotation = Quaternion.RotateTowards ( body.rotation, Quaternion.LookRotation ( target.position - body.position ), speed * Time.deltaTime );
	}

	public virtual IEnumerator TurnOnLighter ()
	{
		while ( true )
		{
			// Polls every frame, and a relight starts only after something has disabled the
			// lighter.
			if ( !g.lighter.enabled )
			{
				isTryingToLight = true;
				yield return new WaitForSeconds ( UnityEngine.Random.Range ( 0.2f, 0.6f ) );
				g.lighterOpen.Play ();
				// Plays one to four strike sounds, because the int overload excludes the upper
				// bound.
				int tryCount = UnityEngine.Random.Range ( 1, 5 );
				int i = 0;
				while ( i < tryCount )
				{
					yield return new WaitForSeconds ( UnityEngine.Random.Range ( 0.2f, 1.25f ) );
					g.lighterStart.Play ();
					++i;
				}
				yield return new WaitForSeconds ( 0.2f );
				// TURN LIGHT ON
				yield return null;
				g.lighter.enabled = true;
				isTryingToLight = false;
			}
			yield return null;
		}
	}

	public virtual IEnumerator TurnOffLighterRandom ()
	{
		while ( true )
		{
			yield return new WaitForSeconds ( UnityEngine.Random.Range ( 8f, 90f ) );
			// Waits 8 to 90 seconds, and skips the switch-off while a relight is running.
			if ( !g.isOver && !isTryingToLight ) g.lighter.enabled = false;
			yield return null;
		}
	}

}
