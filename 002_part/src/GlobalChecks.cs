using UnityEngine;

/// <summary>
/// Static class holding various methods that check for the general settings of the game.
/// </summary>
public static class GlobalChecks {

	/// <summary>
	/// Gets a value indicating whether this instance is on ipad platform.
	/// </summary>
	/// <returns><c>true</c> if this instance is on ipad platform; otherwise, <c>false</c>.</returns>
	public static bool IsOnIpad(){
		// Width over height at or below 1.4 counts as iPad; 4:3 gives 1.333. A portrait screen is
		// always below 1.4 and so returns true.
		return !(((float)Screen.width/(float)Screen.height) > 1.4f);//4:3 is 1.333, everything up to 1.4 is treated as ipad
	}
}
