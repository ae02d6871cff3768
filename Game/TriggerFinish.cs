/*
 * Sets the manager's ending-finished flag when the user's collider enters this trigger. Leaving
 * the trigger does nothing.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TriggerFinish : MonoBehaviour
{

	public virtual void OnTriggerEnter ( Collider other )
	{
		if ( Manager.reference.IsColliderUser ( other ) )
		Manager.reference.isEndingFinished = true;
	}

	public virtual void OnTriggerExit ( Collider other )
	{
	}

}
