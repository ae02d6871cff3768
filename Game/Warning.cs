/*
 * Flickers a light between 0.75 and 1.25 intensity each frame. After four seconds it raises the
 * sign material's slice amount by one sixth per second.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Warning : MonoBehaviour
{

	private float burnTime;
	public Renderer sign;
	public Light lightSource;
	private float startTime;

	public virtual void Awake ()
	{
		burnTime = 0;
		startTime = Time.time;
	}

	public virtual void Update ()
	{
		lightSource.intensity = UnityEngine.Random.Range ( 0.75f, 1.25f );
		if ( Time.time - startTime > 4 ) // START BURNING THE SIGN AFTER 4 SECONDS
		{
			// Reaches 1 about ten seconds after start and keeps growing, with no cap.
			burnTime = burnTime + ( Time.deltaTime / 6 );
			sign.material.SetFloat ( "_SliceAmount", burnTime );
		}
	}

}
