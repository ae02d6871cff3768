/*
 * Moves the player and animates the camera each frame. When the manager allows control, Update
 * reads keyboard or touch-pad input into a normalized direction and passes it to the
 * CharacterController through SimpleMove, which applies gravity and ignores the vertical part of
 * the motion. Otherwise the direction and movement are cleared. While the game is not paused, a
 * decaying random shake and a sine head bob are added together and written to the user camera's
 * local position. Head bob only runs while direction is non-zero, and footstep sounds are tied to
 * the bob cycle.
 */
using UnityEngine;


[System.Serializable]
public class Controller : MonoBehaviour {
	
	private Manager g;
	private Vector3 movement;
	private Transform t;
	[HideInInspector]
	public Vector3 direction;
	[HideInInspector]
	public float degree;
	public Transform body;
	public float speed;
	public float height;
	public CharacterController characterController;
	/// <summary>
	/// shakePow is the current per-axis random offset limit, and shakeDim is the seconds it takes
	/// that limit to fall by one unit.
	/// </summary>
	private float shakePow, shakeDim;
	private Vector3 shaker;
	public float headBobSpeed;
	public float headBobSize;
	private float initialHeadBobSpeed, initialHeadBobSize;
	private float headBobDelta;
	private Vector3 headBob;
	private float lastHeadBobY;
	private bool hasHeadBobDirChanged;
	
	public virtual void Awake () {
	
		g = Manager.reference;
		g.controller = this;
		initialHeadBobSpeed = headBobSpeed;
		initialHeadBobSize = headBobSize;
		t = transform;
	
	}
	
	public virtual void Update () {
	
		if(!g.isPaused){
			Shake();
			HeadBob();
			SetLocalCam();
		}
		
		if(g.CanControl()){
			SetDirection();
			characterController.SimpleMove(movement);
		}else ResetDirection();
		
	}
	
	public virtual void SetLocalCam () { g.user.camT.localPosition = shaker + headBob; }
	
	/// <summary>
	/// A weaker request is ignored while a stronger shake is still decaying.
	/// </summary>
	public virtual void SetShake (float pow, float dim) { if(pow > shakePow){ shakePow = pow; shakeDim = dim; }}
	
	public virtual void Shake () {
	
		// For example, with pow 0.5 and dim 2 the limit falls by 0.5 each second, so it reaches
		// zero after one second.
		shakePow -= Time.deltaTime / shakeDim;
		if(shakePow < 0) shakePow = 0;
		shaker = new Vector3(
			Random.Range(-shakePow, shakePow),
			Random.Range(-shakePow, shakePow),
			Random.Range(-shakePow, shakePow)
		);
		
	}
	
	public virtual void SetSplashShake (Vector3 pos, int pow, int dim) {		
		// Strength falls linearly with distance from the user and is zero at 90 units or more. For
		// example, at distance 30 with pow 60 the strength is 1.
		var strength = (90-(pos - g.user.t.position).magnitude) / pow;
		SetShake((strength <= 0) ? 0 : strength, dim);
	}
	
	public virtual void StopShake () { shakePow = 0; }
	
	public virtual void HeadBob (){ 
	
		if(IsMoving()){
		
			headBobDelta += headBobSpeed * Time.deltaTime;
			// The vertical bob uses sin(delta) and the sideways sway uses sin(delta/2), so the
			// sideways motion runs at half the frequency of the vertical one.
			headBob = Vector3.up * Mathf.Sin(headBobDelta) * HeadBobSize();
			headBob += Vector3.right * Mathf.Sin(headBobDelta / 2) * HeadBobSize();
			
			// The hasHeadBobDirChanged flag makes the footstep play only once per run of frames
			// where this holds. The flag clears on the first frame where it fails.
			if(headBob.y > Mathf.Abs(lastHeadBobY)){
			
				if(!hasHeadBobDirChanged)
					OnHeadBobDirChanged();
			
			}else
				hasHeadBobDirChanged = false;
			
			lastHeadBobY = headBob.y;
			
		}
		
	}
	
	public virtual void OnHeadBobDirChanged () {		
		hasHeadBobDirChanged = true;
		g.footstepDirt.Play();
	}
	
	/// <summary>
	/// The bob is halved during a chase after the user has been force-rotated.
	/// </summary>
	public virtual float HeadBobSize () { return (g.IsGame() && g.monster.IsChasing() && g.user.hasForceRotated) ? headBobSize / 2 : headBobSize; }
	
	public virtual bool IsMoving () { return direction != Vector3.zero; }
	
	public virtual void SetDirection () {
	
		if(g.CanControl()){
			if(Manager.IsMobile()) NormalTouchPad();
			else NormalKeyboard();
		}
			
		movement = Manager.Vector2D(direction) * speed;
		
	}
	
	public virtual void NormalKeyboard () {
	
		// The direction is cleared first so that released keys stop movement. A wins over D, and W
		// wins over S.
		ResetDirection();
		
		if(Input.GetKey(KeyCode.A)) StrafeLeft();
		else if(Input.GetKey(KeyCode.D)) StrafeRight();
	
		if(Input.GetKey(KeyCode.W)) direction += Manager.Vector2D(body.forward);
		else if(Input.GetKey(KeyCode.S)) direction -= Manager.Vector2D(body.forward);
		
		// Normalizing keeps diagonal input at the same speed as straight input.
		direction.Normalize();
	
	}
	
	public virtual void NormalTouchPad () {
	
		ResetDirection();
		// The pad direction is rotated about Y by an angle that the manager derives from the
		// body's flattened forward and world forward, so pad input is taken relative to where the
		// body faces.
		if(g.dpad.isActive && g.dpad.canMove)
			direction = g.GetVectorRotatedAlongY(g.dpad.GetDirection(), -g.GetAngleDotCrossed(
				new Vector3(body.forward.x, 0, body.forward.z), Vector3.forward
			));
			
		direction.Normalize();
	
	}
	
	public virtual void ResetDirection () {
	
		// Clearing direction here also makes IsMoving false, which stops the head bob while
		// control is disabled.
		degree = 0;
		direction = Vector3.zero;
		movement = Vector3.zero;
		
	}
	
	public virtual void StrafeLeft () {
	
		degree = 0;
		direction -= body.right;
		
	}
	
	public virtual void StrafeRight () {
	
		degree = 0;
		direction += body.right;
	
	}
	
}
