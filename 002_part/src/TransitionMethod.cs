/*
 * Lists view transitions: four pan directions or a cross-fade.
 */
using UnityEngine;

public enum TransitionMethod
{
	PanRight,
	PanLeft,
	PanUp,
	PanDown,
	CrossFade,
}
