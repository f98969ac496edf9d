/*
 * On click, sends a string or an int to a handler, with useString choosing both the payload and
 * the method name. With targetObject set, the message goes straight to it. Otherwise, strings
 * starting with "global_" go to Screen_Manager, and anything else climbs the hierarchy to the
 * nearest MooMenu.
 */
using UnityEngine;

public class MooButton : MooBase {

    public GameObject targetObject;
    public int myInt;
    public string myString = "btn_test";
    public bool useString = true;
    [HideInInspector]
    public string functionString = "buttonPressed";
    [HideInInspector]
    public string intFunctionString = "setCar";

    public void OnClick()
    {
        if (targetObject != null)
        {
            if (useString)
            {
                targetObject.SendMessage(functionString, myString);
            }
            else
            {
                targetObject.SendMessage(intFunctionString, myInt);
            }
        }
        else
        {
            // An index of 0 means a prefix match: "global_back" goes to Screen_Manager, but
            // "x_global_back" does not.
            if (myString.IndexOf("global_") == 0)
            {
                Screen_Manager.ProcessClick(myString);
            }
            else
            {
                sendUpwards(gameObject, myString, myInt, useString);
            }


        }
    }

    /// <summary>
    /// Starts at the button's own object and recurses through the parents, stopping at the first
    /// object that has a MooMenu. DontRequireReceiver means a menu without the method raises no
    /// error, and reaching the root without a menu only logs.
    /// </summary>
    public void sendUpwards(GameObject go, string buttonString, int intVal, bool useString)
    {
        if (go != null)
        {

            MooMenu menu = go.GetComponent<MooMenu>();
            if (menu != null)
            {
                if (useString)
                {
                    go.SendMessage(functionString, buttonString, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    go.SendMessage(intFunctionString, intVal, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                if (go.transform.parent != null)
                {
                    sendUpwards(go.transform.parent.gameObject, buttonString, intVal, useString);
                }
                else
                {
                    Debug.Log("message went nowhere: " + buttonString);
                }

            }


        }
    }

}
