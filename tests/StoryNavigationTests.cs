// Job 6: the story's nav bar (page list, home, activities) and an activity's exit back to the page.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StoryNavigationTests
	{
		/// <summary>The story opened on a page (as an activity's exit opens it), and the nav bar dropped down.</summary>
		static GameRun OpenNavBar(int page, params string[] screen)
		{
			Globals.CurrentSceneID = page;
			var run = new GameRun(screen.Append("--scene").Append("Story").ToArray()).Start();
			run.Do("wait 3");
			run.Do("tap NavBar");
			return run;
		}

		static string ListTextPicture(string item)
		{
			return GameRun.Find(item + "/Text").GetComponent<Renderer>().sharedMaterial.mainTexture.name;
		}

		[Fact]
		public void ChoosingTenFromTheListShowsThatPageAndMarksItInTheList()
		{
			Globals.CurrentSceneID = 0;
			using var run = new GameRun().Start();
			run.Do("wait 8", "tap ReadToMe", "wait 3", "tap NavBar");
			Assert.Equal("NavListOrange", ListTextPicture("ListItem1"));
			run.Do("tap ListItem10");
			run.Do("wait 4");
			// Closed again on the chosen page: the list's 10 is the tenth page (scene id 9).
			Assert.Null(GameRun.Find("ListItem10"));
			Assert.Equal(9, StoryPlayer.instance.CurrentScene.Id);
			Assert.Contains("TextManager  (text \"Page 10 begins here.", GameHost.Look());
			run.Do("tap NavBar");
			run.Do("wait 0.5");
			Assert.Equal("NavListBlue", ListTextPicture("ListItem10"));
			Assert.Equal("NavListOrange", ListTextPicture("ListItem1"));
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void HomeFromAPageLoadsTheMainMenu()
		{
			using var run = OpenNavBar(6);
			run.Do("tap HomeButton");
			run.Do("wait 3");
			Assert.Equal("MainMenu_WithArt", Application.loadedLevelName);
			Assert.Equal(0, Globals.CurrentSceneID);
		}

		[Fact]
		public void ActivitiesFromPageFiveThenTheActivitysExitComesBackToPageFive()
		{
			using var run = OpenNavBar(4);
			run.Do("tap ActivitiesButton");
			run.Do("wait 2");
			Assert.Equal("ActivitiesHome", Application.loadedLevelName);
			Assert.Equal(4, PlayerPrefs.GetInt("ComeFromStory"));
			run.Do("tap PuzzleButton3");
			run.Do("wait 2");
			Assert.Equal("Puzzle(1.5)-Puzzle1", Application.loadedLevelName);
			run.Do("tap ExitButton");
			run.Do("wait 4");
			Assert.Equal("Story", Application.loadedLevelName);
			Assert.Equal(4, StoryPlayer.instance.CurrentScene.Id);
			Assert.Contains("TextManager  (text \"Page 5 begins here.", GameHost.Look());
			Assert.Empty(EngineDriver.Exceptions);
		}

		// A second choice while the first switch runs is not taken: the selector rests for three seconds. On the phone's screen.
		[Fact]
		public void ASecondChoiceWhileTheListSwitchesIsIgnored()
		{
			using var run = OpenNavBar(0, "--iphone");
			run.Do("tap ListItem3");
			run.Do("tap ListItem7");
			run.Do("wait 4");
			Assert.Equal(2, StoryPlayer.instance.CurrentScene.Id);
		}

		// The page icons (SceneIconManager) jump straight to their page and leave the list down.
		[Fact]
		public void APageIconJumpsToItsPage()
		{
			using var run = OpenNavBar(0);
			run.Do("tap Scene7");
			run.Do("wait 3");
			Assert.Equal(7, StoryPlayer.instance.CurrentScene.Id);
			Assert.NotNull(GameRun.Find("Scene7"));
		}
	}
}
