/*
 * Cubic easing, where t is elapsed time, d the duration, b the start and c the change. EaseIn
 * returns c*(t/d)^3+b, so t=1, d=2, c=8, b=0 gives 1.
 */
using UnityEngine;

	class Cubic : Ease 
	{

		public static double EaseIn (double t, double b, double c, double d) 
		{
			double tc = (t/=d)*t*t;
			return c*tc + b;
		}

		public static double EaseOut (double t, double b, double c, double d) 
		{
			double tc = (t=t/d-1)*t*t;
			return c*(tc + 1) + b;
		}

		public static double EaseInOut (double t, double b, double c, double d) 
		{
			double tc;
			if ((t/=d*0.5f) < 1) return c*0.5f*(tc=t*t)*t + b;
			return c*0.5f*((tc=(t-=2)*t)*t + 2) + b;
		}
	}
