/*
 * Spawns each listed prefab once at the origin and keeps it across scene loads. The static flag
 * stops later copies of this component from spawning them again.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Singleton : MonoBehaviour
{

	[NonSerialized]
	public static bool hasSet;

	public GameObject[] @object;

	public virtual void Start ()
	{
		if ( !hasSet )
		{
			for ( int i = 0; i < @object.Length; i++ )
			{
				DontDestroyOnLoad ( Instantiate ( @object [ i ], Vector3.zero, Quaternion.identity ) );
			}
		}
		hasSet = true;
	}

}
