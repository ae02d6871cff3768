/*
 * Kinds of scene the game can be in: menu, play and ending.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public enum SceneType
{
	Menu,
	Game,
	Ending,
}
