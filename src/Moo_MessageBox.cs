/*
 * Reusable dialog, filled in by prepareOKBox or prepareYesNoBox and then shown, with either a
 * single OK button or a yes and a no button. Each prepare call sets the title, body, button labels
 * and callbacks, and clears the callbacks of the buttons it hides. A press closes the box and then
 * runs the matching callback.
 */
using UnityEngine;

public class Moo_MessageBox : MooMenu
{
	public MooButton btn_yes;
	public MooButton btn_no;
	public MooButton btn_ok;
	public UILabel lbl_yes;
	public UILabel lbl_no;
	public UILabel lbl_ok;
	
	public UILabel title;
	public UILabel body;
	
	public delegate void okFunction();
	
	public okFunction current_ok_function;
	public okFunction current_no_function;
	public okFunction current_yes_function;
	
	public override void safeUpdate ()
	{

	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);

		// Closing starts before the callback runs, so a callback that calls popUp finds the box in
		// popping_down, a state popUp accepts.
		popDown();
		
		if (inString == "yes")
		{
            // The callback for the pressed button must be set: prepareOKBox leaves yes and no
            // null, and prepareYesNoBox leaves ok null. Any other string only closes the box.
            current_yes_function();
		} else if (inString == "no")
		{
            current_no_function();
		} else if (inString == "ok")
		{
            current_ok_function();
		}
	}

    public void prepareOKBox(string inTitle, string inMessage, okFunction inOKFunction, string okText, string optionalOK = "empty")
    {
        current_no_function = null;
        current_yes_function = null;
        current_ok_function = inOKFunction;

        lbl_ok.text = okText;

        title.text = inTitle;
        body.text = inMessage;

        // "empty" keeps the button's current GameObject name; any other value renames it.
        if (optionalOK != "empty")
        {
            btn_ok.gameObject.name = optionalOK;
        }

        btn_no.gameObject.SetActive(false);
        btn_yes.gameObject.SetActive(false);
        btn_ok.gameObject.SetActive(true);
    }

    public void prepareYesNoBox(string inTitle, string inMessage, okFunction inNoFunction, string noText, okFunction inYesFunction, string yesText, string optionalNo = "empty", string optionalYes = "empty")
    {
        current_no_function = inNoFunction;
        current_yes_function = inYesFunction;
        current_ok_function = null;

        lbl_no.text = noText;
        lbl_yes.text = yesText;
       
        title.text = inTitle;
        body.text = inMessage;

        if (optionalNo != "empty")
        {
            btn_no.gameObject.name = optionalNo;
        }

        if (optionalYes != "empty")
        {
            btn_yes.gameObject.name = optionalYes;
        }

        btn_no.gameObject.SetActive(true);
        btn_yes.gameObject.SetActive(true);
        btn_ok.gameObject.SetActive(false);
    }
}
