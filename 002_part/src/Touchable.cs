/*
 * Interface for objects that receive per-finger touch begin, hold and end calls.
 */
using UnityEngine;

public interface Touchable
{
	void OnTouchBegin(int fingerID);
	void OnTouch(int fingerID);
	void OnTouchEnd(int fingerID);	
}
