/*
 * Runs the title menu. Awake shows the version, turns on the custom cursor and scales both
 * canvases by the UI factor. It then loads the save and shows either the buy and restore buttons
 * or the survivor button. Each popup toggle disables the main buttons while its window is open and
 * re-enables them on close. The book views swap the menu canvas for the book canvas. Play starts
 * loading the Game scene, locks the buttons and turns off the custom cursor.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class Title : MonoBehaviour
{

	public Button[] button;
	public UnityEngine.UI.Text version;
	public Button buttonRestore;
	public GameObject windowRestore;
	public GameObject windowCredit;
	public GameObject windowBuy;
	public GameObject windowPurchased;
	public GameObject book1;
	public GameObject book2;
	public Button buttonSurvivor;
	public Button buttonBuy;
	public GameObject canvasMenu;
	public GameObject canvasBook;
	public UnityEngine.UI.CanvasScaler scalerMenu;
	public UnityEngine.UI.CanvasScaler scalerBook;


	public virtual void Awake ()
	{
		version.text = Manager.version;
		CustomCursor.Set ( true );
		scalerMenu.scaleFactor = scalerBook.scaleFactor = Manager.UIFactor ();
		Manager.LoadSaveFile ();
		CheckSurvivorPack ();
	}

	public virtual void CheckSurvivorPack ()
	{
		if ( Manager.hasSurvivorPack )
		{
			buttonBuy.gameObject.SetActive ( false );
			buttonSurvivor.gameObject.SetActive ( true );
			buttonRestore.gameObject.SetActive ( false );
		}
		else
		{
			buttonBuy.gameObject.SetActive ( true );
			buttonSurvivor.gameObject.SetActive ( false );
			buttonRestore.gameObject.SetActive ( true );
		}
	}

	public virtual void SetButtonInteractable ( bool flag )
	{
		for ( int i = 0; i < button.Length; i++ )
		if ( button [ i ] ) // JUST IN CASE A BUTTON GOT DESTROYED
		button [ i ].interactable = flag;
	}

	public virtual void Play ()
	{
		Manager.ShowAds ();
		StartCoroutine ( Manager.LoadScene ( false, "Game", 3 ) );
		// Locking the buttons stops the menu from being used again while the Game scene loads.
		SetButtonInteractable ( false );
		CustomCursor.Set ( false );
	}

	public virtual void Rate ()
	{
		Manager.AppMainPage ();
	}

	public virtual void Post ()
	{
		Manager.Share ();
	}

	public virtual void Restore ( bool flag )
	{
		// The flag is inverted, so the buttons behind stay disabled while the window is shown.
		SetButtonInteractable ( !flag );
		windowRestore.SetActive ( flag );
	}

	public virtual void Credit ( bool flag )
	{
		SetButtonInteractable ( !flag );
		windowCredit.SetActive ( flag );
	}

	public virtual void Buy ( bool flag )
	{
		SetButtonInteractable ( !flag );
		windowBuy.SetActive ( flag );
	}

	public virtual void Purchased ( bool flag )
	{
		SetButtonInteractable ( !flag );
		windowPurchased.SetActive ( flag );
	}

	public virtual void SetBook1 ( bool flag )
	{
		book1.SetActive ( flag );
		// The menu and book canvases are always shown one at a time, and BackToMenu hides both
		// books.
		SetMenuCanvas ( !flag );
		SetBookCanvas ( flag );
	}

	public virtual void SetBook2 ( bool flag )
	{
		book2.SetActive ( flag );
		SetMenuCanvas ( !flag );
		SetBookCanvas ( flag );
	}

	public virtual void BackToMenu ()
	{
		book1.SetActive ( false );
		book2.SetActive ( false );
		SetMenuCanvas ( true );
		SetBookCanvas ( false );
	}

	public virtual void SetMenuCanvas ( bool flag )
	{
		canvasMenu.SetActive ( flag );
	}

	public virtual void SetBookCanvas ( bool flag )
	{
		canvasBook.SetActive ( flag );
	}

}
