/*
 * A serializable HUD image: texture, screen rect, anchor corner and tint. Init keeps a copy of the
 * rect as it was at that moment in initialRect.
 */
using System;
using UnityEngine;


[Serializable]
public class HudIcon {

	public Texture2D texture;
	public Rect rect;
	public ImageAnchor anchor;
	public Color color;
	[HideInInspector]
	public Rect initialRect;
	
	public HudIcon (Texture2D texture, Rect rect, ImageAnchor anchor, Color color) {
	
		this.texture = texture;
		this.rect = rect;
		this.anchor = anchor;
		this.color = color;
		
	}
	
	public virtual void Init () {
	
		initialRect = rect;
		
	}

}
