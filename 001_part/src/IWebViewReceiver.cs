// Told of a link clicked in a WebView by WebViewReceiver.
public interface IWebViewReceiver
{
    void LinkClicked(string url);
}
