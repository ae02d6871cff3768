/*
 * On Start, waits delay seconds, then starts Manager.LoadScene with the configured scene and
 * instantCover.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class LoadScene : MonoBehaviour {
	
	public string scene;
	public float delay;
	public bool instantCover;
	
	public virtual void Start () { StartCoroutine(Process()); }
	
	public virtual IEnumerator Process () {
	
		yield return new WaitForSeconds(delay);
		StartCoroutine(Manager.LoadScene(instantCover, scene, 3));
		
	}
	
}
