/*
 * Kinds of item. Total, valued five, equals the count before it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public enum ItemType
{
	Car,
	Bear,
	Airplane,
	Knife,
	Key,
	Total,
}
