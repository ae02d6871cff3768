/*
 * Provides one call that loads the Menu scene through Manager.LoadScene.
 */
using UnityEngine;

[System.Serializable]
public class OpeningWrapper : MonoBehaviour 
{
	public virtual void LoadNext ()
	{StartCoroutine (Manager.LoadScene (false, "Menu", 3));	}
}
