// Small working replacement for the Prime31 Etcetera plug-in: the Android alert dialog, printed and answered by the host;
// written from the game's callers.
using System;
using UnityEngine;

namespace Prime31
{
	public class EtceteraManager : MonoBehaviour { }
}

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void RaiseAlertButtonClicked(string button)
	{
		if (alertButtonClickedEvent != null) alertButtonClickedEvent(button);
	}
}

public static class EtceteraAndroid
{
	static string[] buttons;

	/// <summary>The alert waiting for an answer ("title: message [buttons]"), or null.</summary>
	public static string PendingAlert { get; private set; }

	public static void showAlert(string title, string message, string positiveButton) { Show(title, message, positiveButton); }
	public static void showAlert(string title, string message, string positiveButton, string negativeButton) { Show(title, message, positiveButton, negativeButton); }
	static void Show(string title, string message, params string[] buttonTexts)
	{
		buttons = buttonTexts;
		PendingAlert = title + ": " + message + " [" + string.Join("] [", buttonTexts) + "]";
		Debug.Log("EtceteraAndroid alert: " + PendingAlert);
	}

	/// <summary>Host side: presses a button of the pending alert, which closes it and raises alertButtonClickedEvent with the button's text.</summary>
	public static bool AnswerAlert(string buttonText)
	{
		if (PendingAlert == null || Array.IndexOf(buttons, buttonText) < 0)
		{
			Debug.Log("EtceteraAndroid: no alert shows a button \"" + buttonText + "\"");
			return false;
		}
		PendingAlert = null;
		buttons = null;
		EtceteraAndroidManager.RaiseAlertButtonClicked(buttonText);
		return true;
	}
}
