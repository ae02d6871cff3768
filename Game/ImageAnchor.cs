/*
 * Names the corner, or the centre, that a screen rectangle's position is measured from.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public enum ImageAnchor
{
	TopLeft,
	TopRight,
	BottomLeft,
	BottomRight,
	Center,
}
