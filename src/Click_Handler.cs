/*
 * Forwards a click to GameManager by sending each listed delegate's method name as a message; only
 * the name is used, and names with no receiver are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class Click_Handler : MonoBehaviour {

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick(){
		foreach(EventDelegate change in onClick){
			GameManager.Instance.SendMessage(change.methodName, SendMessageOptions.DontRequireReceiver);
		}
	}

}
