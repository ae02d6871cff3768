/*
 * A serializable HUD label: text, rect, color, anchor and alignment. Init copies the rect into
 * initialRect.
 */
using System;
using UnityEngine;


[Serializable]
public class HudText {

	public string @string;
	public Rect rect;
	public Color color;
	public ImageAnchor anchor;
	public TextAnchor alignment;
	[HideInInspector]
	public Rect initialRect;
	
	public virtual void Init () {
	
		initialRect = rect;
		
	}

}
