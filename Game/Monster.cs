/*
 * Drives the monster as a small state machine: ProcessBehavior holds the current per-frame routine
 * (Hide, Chase, Farewell or Attack), the matching On...Enter method swaps it in and resets its
 * state, and Update runs it before tilting the body to the ground. Start launches the scripted
 * intro, a recurring random spin of the player's view and the delayed switch into hiding. Hiding
 * lasts a minute before a chase begins, and while chasing the player must keep looking at the face
 * once turned toward it. Farewell asks a typed question and either loads the ending scene or ends
 * the game.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Monster : MonoBehaviour
{
	Manager g;

	/// <summary>
	/// Current state's per-frame routine, called from Update; IsChasing identifies the state by
	/// comparing it with Chase.
	/// </summary>
	System.Action ProcessBehavior;

	//SCENE
	public Transform t;
	public Animation ani;
	public SkinnedMeshRenderer render;
	public NavMeshAgent navAgent;
	public AudioSource aud;
	public Transform target;
	public Transform head;
	public Transform headHolder;
	public Transform grab;

	public Transform holder;
	public float alignSpeed;

	public Transform faceRenderT;
	public Renderer faceRender;

	//GAME
	float hideTime = 0;
	bool hasChased = false;
	/// <summary>
	/// Set on the first frame the agent has reached its target, so ForceRotateTowards starts once
	/// per arrival.
	/// </summary>
	bool hasArrived = false;

	string answer;
	bool showAnswerField = false;
	bool hasAnswered = false;

	public GUIStyle answerFieldStyle;
	
	public virtual void Start()
	{
		g = Manager.reference;

		t.LookAt (target);

		// These coroutines run side by side; OnHideEnterDelay sets the first state after 0.1
		// seconds, so Update does nothing until then.
		StartCoroutine (InitialProcess ());

		StartCoroutine (InvisibleForce ());

		StartCoroutine (g.StartManLaugh ());

		StartCoroutine (OnHideEnterDelay (0.1f));
	}

	public virtual IEnumerator InitialProcess()
	{
		yield return new WaitForSeconds (3);

		Manager.SetInfoText (false, "You are awake", Color.white, true, 1, 2);
		// Each message waits while Manager.infoText is set before the next is shown; only the last
		// one is not waited on.
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (false, "Let's play a game, shall we?", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (false, "I'm a fair man", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (false, "If you find the key\nI'll let you leave", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (false, "In a moment,\nI'll follow you", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (false, "When I see you", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (false, "You must, always,\nlook at my face", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (false, "If you find my belongings\nbesides the key", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (false, "I'll leave you for awhile", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (false, "So you can find the key\nfreely", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (false, "Tick tock", Color.white, true, 1, 2);
	}
	
	public virtual void Update()
	{
		if (ProcessBehavior != null)
			ProcessBehavior ();
		AlignOnGround ();
	}

	public virtual void LateUpdate()
	{
		// Runs after animation so the head keeps following headHolder while facing the camera
		// holder, until the game is over.
		if (!g.isOver) {
			head.position = headHolder.position;
			head.LookAt (g.user.camHolder.position);
		}
	}

	public virtual void AlignOnGround ()
	{
		int mask = (1 << LayerMask.NameToLayer ("Ground"));
		RaycastHit hit = g.Raycast (t.position, (Vector3.up * -1), mask);
		// Turns holder toward the ground normal under the body at up to alignSpeed degrees per
		// second; with no ground hit the normal is a zero vector.
		holder.rotation = Quaternion.RotateTowards (holder.rotation, Quaternion.FromToRotation (-holder.up, hit.normal * -1) * holder.rotation, Time.deltaTime * alignSpeed);
		Quaternion localRotation = holder.localRotation;
		localRotation.y = 0;
		holder.localRotation = localRotation;
	}

	public virtual bool IsChasing(){return ProcessBehavior == (System.Action)Chase;}

	//Hide
	public virtual void Hide()
	{
		SetNavDest ();
		if (HasReachedNavTarget ())
			SetAnimSpeed ("crawlfast", 0);
		else
			SetAnimSpeed ("crawlfast", 2);
		ani.Play ("crawlfast");

		// Resetting hideTime makes this fire once, since Hide keeps running while
		// OnChaseEnterDelayed waits for its message.
		if (Time.time - hideTime > 60) {
			hideTime = Time.time;
			StartCoroutine (OnChaseEnterDelayed ());
		}
	}


	public virtual IEnumerator OnHideEnterDelay(float sec)
	{
		yield return new WaitForSeconds (sec);
		OnHideEnter ();
	}

	public virtual void OnHideEnterDelayed()
	{
		if (!Manager.infoText)
			Manager.SetInfoText (false, "You got a minute", Color.white, true, 1, 2);
		
		OnHideEnter ();
	}

	public virtual void OnHideEnter()
	{
		ProcessBehavior = Hide;

		hideTime = Time.time;
		SetAnimSpeed ("crawlfast", 2);
		// Target is the transform returned by g.FarReplacement for the player's current position.
		SetTarget (g.FarReplacement(g.user.t.position).t);
	}

	//Farewell
	public virtual void Farewell()
	{
		SetNavDest ();
		if (HasReachedNavTarget ()) {
			if (!hasArrived)
				StartCoroutine (g.user.ForceRotateTowards (faceRenderT));
			hasArrived = true;
			SetAnimSpeed ("crawlfast", 0);
		} else
			SetAnimSpeed ("crawlfast", 2);
		ani.Play ("crawlfast");
	}

	public virtual void ResetForceRotate(){hasArrived = g.user.hasForceRotated = false;}

	public virtual void OnFarewellEnter()
	{
		ProcessBehavior = Farewell;

		SetAnimSpeed ("crawlfast", 2);
		ResetForceRotate ();
		navAgent.enabled = false;
		// Squared distances: with cam.far 50 the threshold is 2525, about 50.25 units. The agent
		// is disabled first so the direct position change is not overridden by it.
		if ((t.position - g.user.t.position).sqrMagnitude > g.user.cam.far * g.user.cam.far + 25)
			t.position = g.firstFloorCenter.position;
		navAgent.enabled = true;
		SetTarget (g.user.t);
		t.LookAt (target);

		StartCoroutine (FarewellProcess ());
	}
	
	public virtual IEnumerator FarewellProcess()
	{
		// Waits until the monster has arrived, the player has been turned toward the face and is
		// still looking at it.
		while (!HasReachedNavTarget () || (!g.user.IsLooking (faceRenderT, faceRender) || !g.user.hasForceRotated))
			yield return null;
		
		Manager.SetInfoText (true, "So you found the key", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (true, "Congratulations", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (true, "Before you go,\nanswer me this", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		Manager.SetInfoText (true, "What do you think of my face?", Color.white, true, 1, 2);
		while (Manager.infoText)
			yield return null;

		answer = "";

		g.controller.ResetDirection ();

		// Desktop input comes from OnGUI's text field; elsewhere the on-screen keyboard. Both
		// paths lowercase the answer before the substring check below.
		if (Manager.isDesktop) {
			showAnswerField = true;
			while (!hasAnswered)
				yield return null;
		} else {
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open ("");
			while (!keyboard.done)
				yield return null;
			answer = keyboard.text.ToLower ();
		}

		if (answer.Contains ("sorry for your loss")) {
			g.StopManLaugh ();

			Manager.SetInfoText (true, "...", Color.white, true, 1, 2);
			while (Manager.infoText)
				yield return null;

			Manager.SetInfoText (true, "Go", Color.white, true, 1, 2);
			while (Manager.infoText)
				yield return null;

			FadeIn fadeIn = Manager.SetFadeIn (5, false);
			fadeIn.destroyOnNewSceneLoad = true;
			// The ending scene is loaded only once the fade fully covers the screen.
			while (!fadeIn.hasCovered)
				yield return null;

			StartCoroutine (Manager.LoadScene (true, "Ending", 3));
		} else {
			StartCoroutine (g.GameOver (true, "Wrong answer"));
		}
	}

	public virtual void OnGUI()
	{
		if (showAnswerField) {
			// Enter submits only a non-empty answer; the field is capped at 50 characters,
			// centered from the style's fixed size and refocused every frame.
			if (!string.IsNullOrEmpty (answer) && Manager.IsKeyCodeEnter ()) {
				answer = answer.ToLower ();
				hasAnswered = true;
				showAnswerField = false;
			}
			
			GUI.SetNextControlName ("AnswerField");
			answer = GUI.TextField (new Rect (Screen.width / 2 - answerFieldStyle.fixedWidth / 2, Screen.height / 2 - answerFieldStyle.fixedHeight / 2, answerFieldStyle.fixedWidth, answerFieldStyle.fixedHeight), answer, 50, answerFieldStyle);
			GUI.FocusControl ("AnswerField");
		}
	}

	//Chase
	public virtual void SetNavDest()
	{if (target && navAgent.enabled) navAgent.destination = target.position - Vector3.up * 3;}

	public virtual void Chase ()
	{
		SetNavDest ();
		if (HasReachedNavTarget ()) {
			if (!hasArrived)
				StartCoroutine (g.user.ForceRotateTowards (faceRenderT));
			hasArrived = true;
			SetAnimSpeed ("crawlfast", 0);

			//Lose condition
			if (g.user.hasForceRotated && !g.user.IsLooking (faceRenderT, faceRender))
				StartCoroutine (g.GameOver (false, "you lose"));
		} else
			SetAnimSpeed ("crawlfast", 2);
		ani.Play ("crawlfast");
	}

	public virtual IEnumerator OnChaseEnterDelayed()
	{
		Manager.SetInfoText (false, !hasChased ? "I'm coming" : "Time's up", Color.white, true, 1, 2);
		hasChased = true;

		while (Manager.infoText)
			yield return null;
		
		OnChaseEnter ();
	}

	public virtual void OnChaseEnter()
	{
		ProcessBehavior = Chase;

		// Clears both arrival flags so the next arrival forces the player to turn again.
		hasArrived = g.user.hasForceRotated = false;
		SetAnimSpeed ("crawlfast", 2);
		SetTarget (g.user.t);
	}
	
	public virtual IEnumerator InvisibleForce()
	{
		for (;;) {
			// Waits 0.5 to 10 seconds between pushes, and pushes only after the player has been
			// forced to face the monster.
			yield return new WaitForSeconds (Random.Range (0.5f, 10));

			if (g.user.hasForceRotated) {
				float pow = 100;
				Vector3 direction = g.GetVectorRotatedAround (g.user.body.right, Random.Range (0, 360), g.user.body.forward);
				float speed = pow;
				while (g.IsPlaying () && IsChasing () && g.user.IsLooking (faceRenderT, faceRender) && speed > 0.01f) {
					g.user.body.RotateAround (g.user.body.position, direction, Time.deltaTime * speed);
					// Speed decays by a tenth of itself per frame-second: at 60 fps it drops about
					// 17% each frame, ending under 0.01 after roughly 50 frames and about 10
					// degrees of total turn. Looking away, leaving the chase or the game stopping
					// ends it early.
					speed -= speed * Time.deltaTime * 10;
					yield return null;
				}
			}
		}
	}

	public virtual void Attack()
	{ani.Play ("biteneck");}

	public virtual void OnAttackEnter()
	{
		ProcessBehavior = Attack;

		SetAnimSpeed ("biteneck", 2);
		// Parenting to grab with a zero local pose makes the player move with the grab point
		// during the bite animation.
		g.user.t.parent = grab;
		g.user.t.localPosition = Vector3.zero;
		g.user.t.localRotation = Quaternion.identity;
		g.user.body.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Reached means no path is being computed, the remaining distance is within the stopping
	/// distance, and the agent either has no path or has stopped moving.
	/// </summary>
	public virtual bool HasReachedNavTarget (){return !navAgent.pathPending && navAgent.remainingDistance <= navAgent.stoppingDistance && (!navAgent.hasPath || navAgent.velocity.sqrMagnitude == 0);}
	public virtual void SetAnimSpeed (string name, float speed){ani [name].speed = speed;}
	public virtual void SetTarget (Transform target){this.target = target;}
}
