// Job 16: store and platform extras (Android alerts, links, the ad reader, build-type labels, the back key).
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StoreExtrasTests
	{
		/// <summary>
		/// Counts the matching log lines, so a prompt that was shown twice counts 2.
		/// </summary>
		static int Logged(string part) { return EngineDriver.LogLines.Count(l => l.Contains(part)); }

		[Fact]
		public void OnAndroidTheWebsiteLogoAsksAndOpensItsAddressOnlyOnYes()
		{
			// Reachability is static engine state, so it is set before Start for the host to see a
			// reachable network.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			using var run = new GameRun("--platform", "android").Start();
			run.Do("wait 8");
			// The first Android start shows the ads notice, and this OK dismisses it before the
			// logo is tapped.
			run.Do("answer OK");
			run.Do("tap AlrizoLogo");
			run.Do("answer No");
			Assert.Equal(0, Logged("OpenURL"));
			run.Do("tap AlrizoLogo");
			// There is one prompt per tap. The answer No opened nothing, and only Yes opens the
			// Android address.
			Assert.Equal(2, Logged("Do you wish to leave the app?"));
			run.Do("answer Yes");
			Assert.Contains("OpenURL: http://www.storybooks.example/android", EngineDriver.LogLines);
		}

		[Fact]
		public void OnlyTheFirstAndroidStartWarnsOfAds()
		{
			using var run = new GameRun("--platform", "android").Start();
			run.Do("wait 8");
			Assert.Equal(1, Logged("This mobile app contains advertising messages."));
			run.Do("quit");
			// Restarts the same host on the same data directory; no advertising line after the
			// restart shows that the notice is not repeated.
			run.Host.Start();
			run.Do("wait 8");
			Assert.NotNull(GameRun.Find("MainMenu"));
			Assert.Equal(0, Logged("advertising"));
		}

		[Fact]
		public void EscapePressesTheLatestEnabledBackButton()
		{
			using var run = new GameRun("--scene", "MainMenu_WithArt").Start();
			run.Do("wait 2");
			run.Do("tap Settings");
			run.Do("wait 1");
			Assert.NotNull(GameRun.Find("AgeGate"));
			// The first Escape closes the age gate, which is the latest back button. The second,
			// with only the menu's button left, quits.
			run.Do("key Escape");
			Assert.Null(GameRun.Find("AgeGate"));
			Assert.Equal(0, Logged("quitting app"));
			run.Do("key Escape");
			Assert.Equal(1, Logged("quitting app"));
		}

		[Fact]
		public void TheAdReaderShowsOneAdOfItsListAndNothingForAnEmptyList()
		{
			// Writes Ads.xml into DataDir before Start so the reader finds it at load, and returns
			// only the Show Web View lines.
			string Show(string xml)
			{
				using var run = new GameRun("--scene", "AdReaderTest");
				File.WriteAllText(Path.Combine(run.DataDir, "Ads.xml"), xml);
				run.Start();
				run.Do("wait 0.5");
				return string.Join("\n", EngineDriver.LogLines.Where(l => l.StartsWith("Show Web View")));
			}
			string page = Show("<Ads><Ad image=\"a.png\" url=\"http://a.example/\"/><Ad image=\"b.png\" url=\"http://b.example/?x=1&amp;y=2\"/></Ads>");
			// The XOR requires exactly one of the two ads to be shown, with &amp; kept escaped in
			// its link.
			Assert.True(page.Contains("<a href=\"http://a.example/\"><img src=\"a.png\" />")
				^ page.Contains("<a href=\"http://b.example/?x=1&amp;y=2\"><img src=\"b.png\" />"), page);
			Assert.Equal("", Show("<Ads></Ads>"));
		}

		[Theory]
		[InlineData("", "Rate us on the App Store", true)]
		[InlineData(BuildData.amazonBundleID, "Rate us on the Amazon Appstore", false)]
		[InlineData(BuildData.amazonFTUBundleID, "Included with Amazon FreeTime", false)]
		public void TheStoreLabelAndGiftLinkFollowTheBundleIdInTheDataPath(string bundleId, string label, bool gift)
		{
			using var run = new GameRun();
			// The bundle id becomes the last folder of the data path, and an empty id leaves the
			// data directory itself; the GameRun only supplies that directory.
			var host = new GameHost(HostOptions.Parse(new[] { "--scene", "SettingsMenu", "--data", Path.Combine(run.DataDir, bundleId) }));
			host.Start();
			host.Execute("wait 0.2");
			host.Execute("tap Button_Help");
			host.Execute("wait 0.2");
			Assert.Equal(label, GameRun.Find("StoreText").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal(gift, GameRun.Find("GiftAppButton") != null);
		}
	}
}
