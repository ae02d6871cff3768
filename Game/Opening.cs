/*
 * Drives an opening book animation. If the page hasn't moved after six seconds it resets to 0, and
 * reaching page 3 sends LoadNext once.
 */
using UnityEngine;
using System.Collections;

public class Opening : MonoBehaviour {

	public MegaBookBuilder book;
	private bool hasLoaded;
	private float initialBookPage;
	// Use this for initialization
	void Awake () {
		initialBookPage = book.page;
		StartCoroutine(Process());
	}
	
	IEnumerator Process(){
		yield return new WaitForSeconds(6f);
		if(book.page == initialBookPage)
			book.page = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!hasLoaded){
			if(book.page >= 3f){
				hasLoaded = true;
				gameObject.SendMessage("LoadNext");
			}
		}
	}
}
