/*
 * Waits for the manager's ending flag, then shows a message. It waits until Manager.infoText no
 * longer evaluates true, which happens when the message destroys itself after fading, and then
 * loads the Credit scene.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class Ending : MonoBehaviour {
	
	private Manager g;
	
	public virtual void Start () {
		
		g = Manager.reference;
	
		StartCoroutine(Process());
	
	}
	
	public virtual IEnumerator Process () {
	
		while(!g.isEndingFinished) yield return null;
		Manager.SetInfoText(false, "Better not let me regret", Color.white, true, 1, 2);
		while(Manager.infoText) yield return null;
		StartCoroutine(Manager.LoadScene(false, "Credit", 3));
		
	}
	
}
