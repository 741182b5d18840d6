/*
 * Holds a border texture and a draw flag; OnGUI draws nothing.
 */
using UnityEngine;

public class BorderOverlay : MonoBehaviour
{
	public Texture2D borderImage;
	
	private bool draw;
	
	void OnGUI()
	{
	}
}
