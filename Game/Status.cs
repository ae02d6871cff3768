/*
 * Draws the inventory as a row of icons on the immediate-mode GUI. The configured rect is scaled
 * once by the UI factor at Start. Each icon then steps right by one width, and an overlay marks
 * items flagged as used. Nothing is drawn while the game is paused.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class Status : MonoBehaviour
{

	private Manager g;
	public Rect rect;
	public Texture2D iconUsed;
	private int initialX;

	public virtual void Start ()
	{
		g = Manager.reference;
		Settings ();
	}

	/// <summary>
	/// Scales rect in place, so every extra call multiplies it again.
	/// </summary>
	public virtual void Settings ()
	{
		rect.x = rect.x * Manager.UIFactor ();
		rect.y = rect.y * Manager.UIFactor ();
		rect.width = rect.width * Manager.UIFactor ();
		rect.height = rect.height * Manager.UIFactor ();
		// Saved so that each OnGUI pass starts the row from the scaled left edge, because rect.x
		// is overwritten for every item.
		initialX = ( int ) rect.x;
	}

	public virtual void OnGUI ()
	{
		if ( g.isPaused ) return;
		for ( int i = 0; i < g.inventory.Count; i++ )
		{
			rect.x = initialX + ( rect.width * i );
			GUI.DrawTexture ( RectAnchored ( ImageAnchor.TopLeft, rect ), g.inventory [ i ].icon, ScaleMode.ScaleToFit, true );
			if ( g.inventory [ i ].used ) GUI.DrawTexture ( RectAnchored ( ImageAnchor.TopLeft, rect ), iconUsed, ScaleMode.ScaleToFit, true );
		}
	}

	public virtual Rect RectAnchored ( ImageAnchor anchor, Rect rect )
	{
		switch ( anchor )
		{
			case ImageAnchor.TopLeft:
			{
				return rect;
			}
			case ImageAnchor.TopRight:
			{
				return new Rect ( Screen.width - rect.x, rect.y, rect.width, rect.height );
			}
			case ImageAnchor.BottomLeft:
			{
				return new Rect ( rect.x, Screen.height - rect.y, rect.width, rect.height );
			}
			case ImageAnchor.BottomRight:
			{
				return new Rect ( Screen.width - rect.x, Screen.height - rect.y, rect.width, rect.height );
			}
			case ImageAnchor.Center:
			{
				// Offsets count back from the screen centre. For example, x 100 on a 1920-wide
				// screen gives 960 - 100 = 860.
				return new Rect ( Screen.width / 2 - rect.x, Screen.height / 2 - rect.y, rect.width, rect.height );
			}
		}
		// Reached by no named anchor. Any other value yields an empty rect.
		return new Rect ();
	}
}
