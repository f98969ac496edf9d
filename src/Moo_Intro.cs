/*
 * Intro menu, opened through MooManager as moo_intro, that closes itself on btn_play and asks
 * Screen_Manager to go to the game; its other overrides only defer to MooMenu.
 */
using UnityEngine;

public class Moo_Intro : MooMenu
{
	
	public static void show()
	{
		MooManager.show("moo_intro");
	}
	
	#region implemented abstract members of MooMenu
	
	public override void safeStart ()
	{

	}
	
	public override void safeUpdate ()
	{
	}
	
	public override void popUp ()
	{
		base.popUp ();
	}
	
	public override void didPopUp ()
	{
		base.didPopUp ();
	}
	
	public override void popDown (bool forced = false)
	{
		base.popDown (forced);
	}
	
	public override void didPopDown (bool forced)
	{
		base.didPopDown (forced);
	}
	
	public override void buttonPressed (string inString)
	{
		if (inString == "btn_play")
		{
            popDown();
            Screen_Manager.Instance.GotoGame();
		}
	}
	#endregion
}
