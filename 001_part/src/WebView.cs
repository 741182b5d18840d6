/*
 * Logs showing a web view in ScreenRect when the component is enabled and hiding it when disabled;
 * the static helpers log and return fixed values.
 */
using UnityEngine;
using System;

public class WebView : MonoBehaviour
{
    public Rect ScreenRect;
    public string iPadURL;
	public string iPhoneURL;

    private IntPtr _webViewPtr;

    private void OnEnable()
    {
        // Keeps the returned handle so that OnDisable can pass it to HideWebView.
        _webViewPtr = ShowWebView(ScreenRect, iPhoneURL);
    }

    private void OnDisable()
    {
        HideWebView(_webViewPtr);
    }

    public static IntPtr ShowWebView(Rect area, string url)
    {
        Debug.Log("Show Web View | Area: " + area + ", URL: " + url);
        return IntPtr.Zero;
    }

    public static IntPtr ShowWebViewWithPage(Rect area, string page)
    {
        Debug.Log("Show Web View | Area: " + area + ", Page:\n" + page);
        return IntPtr.Zero;
    }

    public static void HideWebView(IntPtr webView)
    {
        Debug.Log("Hide Web View");
    }
	
	public static bool IsOnWifi()
	{
		Debug.Log("IsOnWifi()");
		// Wi-Fi is always reported as connected.
		return true;
	}
}
