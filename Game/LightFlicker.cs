/*
 * Makes a light flicker by setting its intensity each frame to its starting value plus a random
 * offset within plus or minus power. The light holds still while the game is paused.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LightFlicker : MonoBehaviour
{

	private float initialIntensity;
	public Light lighting;
	public float power;

	public virtual void Awake ()
	{
		initialIntensity = lighting.intensity;
	}

	public virtual void Update ()
	{
		if ( Manager.reference && Manager.reference.isPaused ) return;
		lighting.intensity = initialIntensity + UnityEngine.Random.Range ( -power, power );
	}

}
