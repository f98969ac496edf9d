/*
 * Loading menu that opens at full size and, once fully popped up, waits one second before asking
 * Screen_Manager to go to the game.
 */
using UnityEngine;

public class Moo_Loading : MooMenu
{
	
	public static void show()
	{
		MooManager.show("moo_loading");
	}
	
	#region implemented abstract members of MooMenu
	
	public override void safeStart ()
	{

	}
    private bool calledInit = false;
    /// <summary>
    /// -1 until didPopUp records Time.time; safeUpdate does nothing before then.
    /// </summary>
    private float popupTime = -1f;
	
	public override void safeUpdate ()
	{
        if (popupTime != -1f)
        {
            if (Time.time > popupTime + 1f)
            {
                // calledInit makes GotoGame run only once. If Screen_Manager.Instance is still
                // null, the check repeats each frame until it exists.
                if (!calledInit)
                {
                    if (Screen_Manager.Instance != null)
                    {
                        calledInit = true;
                        Screen_Manager.Instance.GotoGame();

                    }
                }
            }
        }
	}
    
	public override void popUp ()
	{
		base.popUp ();
        // Overrides the zero scale set by base popUp, so the menu shows at full size at once.
        transform.localScale = Vector3.one;
	}
	
	public override void didPopUp ()
	{
        popupTime = Time.time;
		base.didPopUp ();
	}
	
	public override void popDown (bool forced)
	{
		base.popDown (forced);
	}
	
	public override void didPopDown (bool forced)
	{
		base.didPopDown (forced);
	}
	
	public override void buttonPressed (string inString)
	{

	}
	#endregion
}
