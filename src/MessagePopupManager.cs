/*
 * Defines a component whose Start and Update are empty, so it does nothing.
 */
using UnityEngine;


public class MessagePopupManager : MonoBehaviour
{
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}
