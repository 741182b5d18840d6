/*
 * Abstract base for easing curves, holding two-pi and half-pi constants.
 */
using System;
using UnityEngine;

	abstract class Ease 
	{
		protected const double TWO_PI =Math.PI * 2;
		protected const double HALF_PI = Math.PI*0.5f;
	}
