/*
 * On-screen message with a background. Init registers it as Manager.infoText, scales the font and
 * rects by Manager.UIFactor and sets the text. It then either fades in, holds and fades out before
 * destroying its own object, or stays fully opaque. OnGUI draws at depth -1, in front of the
 * FadeIn overlay at depth 0. It draws nothing while the game is paused.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class InfoText : MonoBehaviour {

	public Font font;
	public GUIStyle hudTextStyle;
	public HudText text;
	public HudIcon bg;
	
	public virtual void Init (string message, Color color, bool fade, float fadeSpeed, float fadeStaySec) {

		Manager.infoText = this;
		
		hudTextStyle.font = font;
		// The base font size 32 is multiplied by the UI factor.
		hudTextStyle.fontSize = 32 * Manager.UIFactor();
		
		// The rects are scaled in place, so each call to Init multiplies them again.
		text.rect.x *= Manager.UIFactor();
		// The text y ignores its inspector value and is set to minus one eighth of the screen
		// width, for example -128 on a 1024-wide screen. RectAnchored subtracts y for bottom and
		// center anchors, so a negative y moves the text below that reference point.
		text.rect.y = - Screen.width / 8;
		text.rect.width *= Manager.UIFactor();
		text.rect.height *= Manager.UIFactor();
		
		// The background is scaled 2.5 times more than the text, and its y is set to half its
		// final height.
		bg.rect.x *= Manager.UIFactor() * 2.5f;
		bg.rect.width *= Manager.UIFactor() * 2.5f;
		bg.rect.height *= Manager.UIFactor() * 2.5f;
		bg.rect.y = bg.rect.height / 2;
		
		text.@string = message;
		text.color = color;
		if(fade) StartCoroutine(Fade(fadeSpeed, fadeStaySec));
		else text.color.a = 1;

	}
	
	public virtual void OnGUI () {
	
		if(Manager.reference && Manager.reference.isPaused) return;
	
		GUI.depth = -1;
		DrawTexture(bg);
		DrawText(text);
	
	}
	
	public virtual void DrawTexture (HudIcon icon) {
	
		GUI.color = icon.color;
		GUI.DrawTexture(RectAnchored(icon.anchor, icon.rect), icon.texture,
			ScaleMode.ScaleToFit);
		
	}
	
	public virtual void DrawText (HudText text) {
	
		// Both the GUI tint and the style's text color take the text color.
		GUI.color = hudTextStyle.normal.textColor = text.color;
		hudTextStyle.alignment = text.alignment;
		GUI.Label(RectAnchored(text.anchor, text.rect), text.@string, hudTextStyle);
	
	}
	
	/// <summary>
	/// x and y are offsets measured inward from the chosen corner, or subtracted from the screen
	/// centre. The width is not subtracted, so the offset point becomes the rect's left edge. For
	/// example, TopRight with x 200 on a 1920-wide screen puts the left edge at 1720. Any unlisted
	/// anchor gives an empty rect.
	/// </summary>
	public virtual Rect RectAnchored (ImageAnchor anchor, Rect rect) {
	
		switch(anchor){
			case ImageAnchor.TopLeft: return rect;
			case ImageAnchor.TopRight: return new Rect(
				Screen.width - rect.x,
				rect.y,
				rect.width,
				rect.height
			);
			case ImageAnchor.BottomLeft: return new Rect(
				rect.x,
				Screen.height - rect.y,
				rect.width,
				rect.height
			);
			case ImageAnchor.BottomRight: return new Rect(
				Screen.width - rect.x,
				Screen.height - rect.y,
				rect.width,
				rect.height
			);
			case ImageAnchor.Center: return new Rect(
				Screen.width / 2 - rect.x,
				Screen.height / 2 - rect.y,
				rect.width,
				rect.height
			);
			default: return new Rect();
		}
	
	}
	
	/// <summary>
	/// fadeSpeed is the number of seconds for a full fade. The background alpha stays at two thirds
	/// of the text alpha. For example, fadeSpeed 1 and fadeStaySec 2 give 1 s in, 2 s hold and 1 s
	/// out before the object is destroyed.
	/// </summary>
	public virtual IEnumerator Fade (float fadeSpeed, float fadeStaySec) {
	
		bg.color.a = text.color.a = 0;
		while(text.color.a < 1){
			text.color.a += Time.deltaTime / fadeSpeed;
			bg.color.a = text.color.a / 1.5f;
			yield return null;
		}
		text.color.a = 1;
		bg.color.a = text.color.a / 1.5f;
		yield return new WaitForSeconds(fadeStaySec);
		while(text.color.a > 0){
			text.color.a -= Time.deltaTime / fadeSpeed;
			bg.color.a = text.color.a / 1.5f;
			yield return null;
		}
		Destroy(gameObject);
	
	}
	
}
