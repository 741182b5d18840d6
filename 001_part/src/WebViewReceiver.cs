/*
 * Logs a clicked link's URL and forwards it to each listed behaviour that implements
 * IWebViewReceiver.
 */
using UnityEngine;

public class WebViewReceiver : MonoBehaviour
{
    public MonoBehaviour[] NotifyOnClick;

    private void LinkClicked(string url)
    {
        Debug.Log("Link clicked to " + url);

        foreach(MonoBehaviour behaviour in NotifyOnClick)
        {
            // Entries that do not implement the interface are skipped without an error.
            IWebViewReceiver receiver = behaviour as IWebViewReceiver;
            if (receiver != null)
                receiver.LinkClicked(url);
        }
    }
}
