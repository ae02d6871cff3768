/*
 * Credits roll. The object starts 120 units below its placed position and rises each frame. Its
 * speed is set in OnGUI: 50 while the full-screen button is held, otherwise 5. The logo burns in
 * as _SliceAmount falls from 1 by one eighth per second. The Menu scene loads once the renderer
 * has been seen and then leaves view, or when Escape is pressed.
 */
using UnityEngine;


[System.Serializable]
public class EndingRoll : MonoBehaviour {
	
	private int speed;
	private bool hasBeenVisible;
	private float burnTime;
	public Renderer logo;
	public GUIStyle guiStyle;
	
	public virtual void Awake () {
	
		burnTime = 1;
		transform.position -= transform.up * 120;
	
	}
	
	public virtual void Update () {
	
		burnTime -= Time.deltaTime / 8;
		logo.material.SetFloat("_SliceAmount", burnTime);
		transform.position += transform.up * Time.deltaTime * speed;
		Proceed();
	
	}
	
	public virtual void Proceed () {
	
		var isVisible = GetComponent<Renderer>().isVisible;
		if(isVisible) hasBeenVisible = true;
		if((hasBeenVisible && !isVisible) || Input.GetKeyDown(KeyCode.Escape))
			StartCoroutine(Manager.LoadScene(true, "Menu", 3));
	
	}
	
	public virtual void OnGUI () {
	
		if(GUI.RepeatButton(new Rect(0, 0, Screen.width, Screen.height), "", guiStyle))
			speed = 50;
		else
			speed = 5;	
			
	}
	
}
