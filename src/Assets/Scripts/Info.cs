/*
 * Draws the static Message in a box along the bottom of the screen whenever Message is not empty.
 */
using UnityEngine;

public class Info : MonoBehaviour
{
	public static string Message;
	public GUIStyle StyleMessage;
	
	void Start()
	{
		Message = "";
	}

	void OnGUI ()
	{
		if (Message != "")
		{
			GUI.Box(new Rect(0, Screen.height - 50, Screen.width, Screen.height + 50), Message, StyleMessage);
		}
	}
}
