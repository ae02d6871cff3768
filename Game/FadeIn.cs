/*
 * Full-screen black overlay used for scene transitions. Init registers it as Manager.fadeIn, keeps
 * its object across loads and starts Process. Process raises alpha to 1 (or sets it at once when
 * instantCover is true), sets hasCovered, waits for setout, fades back to 0 and destroys the
 * object. For example, with second = 2 the alpha changes by 0.5 per second.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class FadeIn : MonoBehaviour {
	
	[HideInInspector]
	public float alpha;
	[HideInInspector]
	public float second;
	[HideInInspector]
	public bool hasCovered, setout, instantCover;
	public GameObject @object;
	public Texture2D texture;
	[HideInInspector]
	public bool destroyOnNewSceneLoad, fadeoutOnNewSceneLoad;
	float deltaTime;
	float timeLastFrame;
	
	public virtual FadeIn Init (float second, bool instantCover) {
		
		DontDestroyOnLoad(@object);
		Manager.fadeIn = this;
		this.second = second;
		this.instantCover = instantCover;
		timeLastFrame = Time.realtimeSinceStartup;
		StartCoroutine(Process());
		return this;
	
	}
	
	public virtual IEnumerator Process () {
	
		if(instantCover) alpha = 1;
		while(alpha < 1){
			alpha += DeltaTime() / second;
			yield return null;
		}
		alpha = 1;
		hasCovered = true;
		while(!setout) yield return null;
		// The timer is reset and Update is called so the first fade-out step does not include the
		// whole time spent waiting for setout.
		timeLastFrame = Time.realtimeSinceStartup;
		Update();
		while(alpha > 0){
			alpha -= DeltaTime() / second;
			yield return null;
		}
		Destroy();		
		
	}
	
	public virtual float DeltaTime () {
	
		// When the time scale is not 1 (for example 0 during a pause), the real-time delta
		// measured in Update is used so the fade still progresses.
		return (Time.timeScale != 1) ? deltaTime : Time.deltaTime;
	
	}
	
	public virtual void Destroy () { Destroy(@object); }
	
	public virtual void OnLevelWasLoaded (int level) {
	
		if(destroyOnNewSceneLoad) Destroy();
		// Setting setout releases the wait in Process, so a new scene load triggers the fade-out.
		if(fadeoutOnNewSceneLoad) setout = true;
	
	}
	
	public virtual void Update () {
	
		var timeNow = Time.realtimeSinceStartup;
		deltaTime = timeNow - timeLastFrame;
		timeLastFrame = timeNow;
	
	}
	
	public virtual void OnGUI () {
	
		GUI.depth = 0;
		GUI.color = new Color(0, 0, 0, alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
		
	}

}
