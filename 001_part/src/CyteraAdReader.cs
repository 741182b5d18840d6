using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;
using UnityEngine;

public class CyteraAdReader : MonoBehaviour, IWebViewReceiver
{
		public string XmlUrl;

		public Rect WebViewAreaIPhone;
		public Rect WebViewAreaIPad;

		private System.IntPtr _webViewPtr;

		/// <summary>
		/// Runtime representation of the <Ad> element
		/// </summary>
		private struct Ad
		{
				public string ImageUrl;
				public string LinkUrl;
		}

		private IEnumerator Start()
		{
				//
				// Load the ad XML (could be cached, but we're simple here...)
				//
				WWW www = new WWW(XmlUrl);
				while (!www.isDone)
				{
						yield return null;
				}

				Debug.Log(www.text);

				//
				// Choose one of the ads and parse into something useful.
				//
				Ad ad = PickAd(www.text);

				// An empty list gives the default Ad: nothing to show.
				if (ad.ImageUrl != null || ad.LinkUrl != null)
					_webViewPtr = WebView.ShowWebViewWithPage(WebViewAreaIPhone, BuildHtmlForAd(ad));
		}

		private void OnGUI()
		{
				float webViewX = 88;
				float webViewWidth = Screen.width * 0.8450704f;

				Rect location = new Rect(webViewX, WebViewAreaIPhone.y, webViewWidth, WebViewAreaIPhone.height);
				GUI.Button(location, "iPhone");
		}

		private void OnDisable()
		{
				WebView.HideWebView(_webViewPtr);
		}

		/// <summary>
		/// Read the XML and pick a random ad from the valid options
		/// </summary>
		/// <returns>The ad.</returns>
		/// <param name="xml">Xml.</param>
		private Ad PickAd(string xml)
		{
				List<Ad> ads = new List<Ad>();
				using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
				{
						while (reader.Read())
						{
								//
								// Handle Start Elements
								//
								switch (reader.NodeType)
								{
								case XmlNodeType.Element:

										// The name match is case-sensitive and ignores nesting
										// depth.
										if (reader.Name == "Ad")
										{
												Ad item = new Ad();
												// GetAttribute returns null when the attribute is
												// absent, and the Ad is still added.
												item.ImageUrl = reader.GetAttribute("image");
												item.LinkUrl = reader.GetAttribute("url");
												ads.Add(item);
										}

										break;
								}
						}
				}

				// With no Ad elements, a default Ad is returned whose ImageUrl and LinkUrl are
				// both null.
				if (ads.Count == 0)
				{
						return default(Ad);
				}

				// The int overload of Random.Range excludes its upper bound, so the index always
				// falls within 0 to Count - 1.
				return ads[Random.Range(0, ads.Count)];
		}

		/// <summary>
		/// Make a trivial HTML page from the ad
		/// </summary>
		/// <returns>Raw HTML</returns>
		/// <param name="ad">Ad.</param>
		private string BuildHtmlForAd(Ad ad)
		{
				StringBuilder sb = new StringBuilder();
				sb.Append("<html><body>");
				sb.Append("<style type=\"text/css\">body {margin: 0; padding: 0;}</style>");
				sb.Append("<a href=\"");
				// Escaping keeps quotes or ampersands in the URL from ending the href attribute
				// early.
				sb.Append(SecurityElement.Escape(ad.LinkUrl));
				sb.Append("\">");
				sb.Append("<img src=\"");
				sb.Append(SecurityElement.Escape(ad.ImageUrl));
				sb.Append("\" />");
				sb.Append("</a>");
				sb.Append("</body></html>");

				return sb.ToString();
		}

    #region IWebViewReceiver implementation

    public void LinkClicked (string url)
    {
    }

    #endregion
}
