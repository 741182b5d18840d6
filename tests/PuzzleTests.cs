// Job 11: the puzzles (the atlased puzzle scenes and the older PuzzleGame); job 17: the piece cutter.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PuzzleTests
	{
		/// <summary>The screen point of a piece's place: its cell, row by row from the top left, of the grid over the board.</summary>
		static string Place(string board, int columns, int rows, int index)
		{
			// The board's renderer bounds are split into a grid: column is index % columns and row
			// is index / columns, counted down from the top, and the point is the cell's centre.
			// On a 3 by 3 board, index 4 gives column 1 and row 1, the board's centre.
			var b = GameRun.Find(board).GetComponent<Renderer>().bounds;
			var world = new Vector3(b.min.x + b.size.x / columns * (index % columns + 0.5f), b.max.y - b.size.y / rows * (index / columns + 0.5f), b.center.z);
			var p = Camera.main.WorldToScreenPoint(world);
			// Both coordinates use the invariant culture, so the x,y pair in the command always
			// has dots as decimal points.
			return p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// The sound played is read from the source on AudioManagerScript.Instance.
		/// </summary>
		static string Playing() { return AudioManagerScript.Instance.GetComponent<AudioSource>().clip.name; }

		[Fact]
		public void EasyPiecesSnapIntoPlaceAndTheLastBringsCongratulationsAndTheNextLevel()
		{
			using var run = new GameRun("--scene", "Puzzle(1.5)-Puzzle1").Prefs("GameMusicSFX", 1).Start();
			run.Do("wait 2");
			var first = GameRun.Find("Pieces1_Easy");
			var spot = first.transform.position;
			// Piece 1 dropped on cell 4 is in the wrong place: the wrong-answer sound plays and
			// within two seconds it is back within one unit of where it started.
			run.Do("drag Pieces1_Easy " + Place("FadedPuzzlePlane", 3, 3, 4));
			Assert.Equal("SFX_UI_WrongAnswer", Playing());
			run.Do("wait 2");
			Assert.True((first.transform.position - spot).magnitude < 1f);
			for (int i = 0; i < 9; i++)
			{
				// Piece i + 1 belongs in cell i, so each drag here is a right one.
				run.Do("drag Pieces" + (i + 1) + "_Easy " + Place("FadedPuzzlePlane", 3, 3, i));
				if (i == 0)
				{
					// A placed piece stays put: dragged away and left for a second, it is still
					// placed at the same position.
					var placed = first.transform.position;
					run.Do("drag Pieces1_Easy 512,100");
					run.Do("wait 1");
					Assert.True(first.GetComponent<AtlasedPuzzlePiece>().Placed);
					Assert.Equal(placed, first.transform.position);
				}
			}
			// The last piece plays the completion sound, shows the finished picture and removes
			// the pieces.
			Assert.Equal("SFX_Puzzle_Completed", Playing());
			Assert.NotNull(GameRun.Find("FinishedPuzzlePlane"));
			Assert.Null(GameRun.Find("Pieces1_Easy"));
			run.Do("wait 3");
			// The congratulations panel sits at x 0 when shown and at -400 once the next level has
			// started.
			Assert.Equal(0f, GameRun.Find("CongratulationsParent").transform.position.x);
			Assert.Null(GameRun.Find("Button_PlayAgain"));
			run.Do("tap Button_PlayNextLevel");
			run.Do("wait 2");
			Assert.Equal("On", GameRun.Find("Button_Medium").GetComponent<UIStateToggleBtn>().StateName);
			// The medium level shows 16 active pieces under MediumPieces.
			Assert.Equal(16, GameRun.Find("MediumPieces").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
			Assert.Null(GameRun.Find("FinishedPuzzlePlane"));
			Assert.Equal(-400f, GameRun.Find("CongratulationsParent").transform.position.x);
		}

		[Fact]
		public void AfterTheHardPuzzleOnlyPlayAgainIsOfferedAndItLaysOutHardAgain()
		{
			using var run = new GameRun("--scene", "Puzzle(1.5)-Puzzle2").Start();
			run.Do("wait 1");
			run.Do("tap Button_Hard");
			run.Do("wait 2");
			// The hard grid is 5 by 4, so its 20 pieces fill cells 0 to 19.
			for (int i = 0; i < 20; i++) run.Do("drag Pieces" + (i + 1) + "_Hard " + Place("FadedPuzzlePlane", 5, 4, i));
			run.Do("wait 2");
			Assert.Null(GameRun.Find("Button_PlayNextLevel"));
			run.Do("tap Button_PlayAgain");
			run.Do("wait 2");
			Assert.Equal("On", GameRun.Find("Button_Hard").GetComponent<UIStateToggleBtn>().StateName);
			Assert.False(GameRun.Find("Pieces20_Hard").GetComponent<AtlasedPuzzlePiece>().Placed);
		}

		[Fact]
		public void APieceSentToASpotBringsItsOffCentreColliderThere()
		{
			using var run = new GameRun("--scene", "Puzzle(1.5)-Puzzle1").Start();
			run.Do("wait 1");
			var piece = GameRun.Find("Pieces1_Easy");
			// The collider is moved off the piece's centre by 10, 5; after SetTargetPos the
			// collider's bounds centre, not the piece's position, ends at -150, 0, compared to two
			// decimals.
			piece.GetComponent<BoxCollider>().center = new Vector3(10, 5, 0);
			piece.GetComponent<AtlasedPuzzlePiece>().SetTargetPos(new Vector3(-150, 0, 0));
			run.Do("wait 3");
			var centre = piece.GetComponent<Collider>().bounds.center;
			Assert.Equal((-150f, 0f), ((float)Math.Round(centre.x, 2), (float)Math.Round(centre.y, 2)));
		}

		[Fact]
		public void TheOlderPuzzleSnapsEasyPiecesShowsTheFinishedPictureAndGoesOnToMedium()
		{
			using var run = new GameRun("--scene", "PuzzleStart").Start();
			run.Do("wait 2");
			// PuzzleStart has handed over to PuzzleGame within two seconds.
			Assert.Equal("PuzzleGame", Application.loadedLevelName);
			// In the older puzzle the pieces are named by their index, 0 to 8.
			var first = GameRun.Find("0");
			var spot = first.transform.position;
			run.Do("drag 0 512,100");
			run.Do("wait 2");
			Assert.True((first.transform.position - spot).magnitude < 1f);
			for (int i = 0; i < 9; i++)
			{
				// Held still a moment first, so the piece has grown to full size before it is moved.
				run.Do("press " + i);
				run.Do("wait 1");
				run.Do("release " + Place("BasePuzzle", 3, 3, i));
				Assert.True(GameRun.Find(i.ToString()).GetComponent<PieceScript>().isPositioned());
			}
			// The first piece ends at the board's x.
			Assert.Equal(GameRun.Find("BasePuzzle").transform.position.x, first.transform.position.x);
			run.Do("wait 1");
			Assert.True(GameRun.Find("FinishedPuzzle").transform.position.x < 10f);
			run.Do("tap FinishedPuzzle");
			Assert.Equal(0f, GameRun.Find("FinishedPopUp").transform.position.x);
			run.Do("tap NextLevelButton");
			run.Do("wait 2");
			// After NextLevelButton the difficulty is 1, with the medium pieces near the middle of
			// the screen and the popup and finished picture moved off to -400 and 400.
			Assert.Equal(1, GameRun.Find("BasePuzzle").GetComponent<MainPuzzleScript>().mCurrentPuzzleDiff);
			Assert.True(Math.Abs(GameRun.Find("Pieces1_Medium").GetComponent<Collider>().bounds.center.y) < 120f);
			Assert.Equal(-400f, GameRun.Find("FinishedPopUp").transform.position.x);
			Assert.Equal(400f, GameRun.Find("FinishedPuzzle").transform.position.x);
		}

		[Fact]
		public void CuttingATwoColourMaskKeepsEachPiecesPixelsOnlyWhereItsColourIs()
		{
			string project = Path.Combine(Path.GetTempPath(), "storybook-cutter-" + Guid.NewGuid().ToString("N"));
			string output = Path.Combine(project, "Assets/Resources/Art/Puzzle/0");
			Directory.CreateDirectory(Path.Combine(project, SceneRegistry.CutterInputs));
			Directory.CreateDirectory(output);
			var mask = new Texture2D(1024, 1024);
			// Column is i % 1024, so the mask's left half (x below 512) is one colour and the
			// right half another; the same mask is written for all three difficulties, with a
			// picture of one solid colour.
			mask.SetPixels32(Enumerable.Range(0, 1024 * 1024).Select(i => i % 1024 < 512 ? new Color32(255, 255, 0, 255) : new Color32(0, 174, 77, 255)).ToArray());
			var picture = new Texture2D(1024, 1024);
			picture.SetPixels32(Enumerable.Repeat(new Color32(10, 20, 30, 255), 1024 * 1024).ToArray());
			foreach (var name in new[] { "Easy_Mask", "Medium_Mask", "Hard_Mask" })
				File.WriteAllBytes(Path.Combine(project, SceneRegistry.CutterInputs, name + ".png"), mask.EncodeToPNG());
			File.WriteAllBytes(Path.Combine(project, SceneRegistry.CutterInputs, "Puzzle.png"), picture.EncodeToPNG());
			string old = Directory.GetCurrentDirectory();
			try
			{
				// The cutter runs with the temporary project as the current directory, put back
				// before the project folder is deleted.
				Directory.SetCurrentDirectory(project);
				using var run = new GameRun("--scene", "PuzzleCutter").Start();
				var clock = Stopwatch.StartNew();
				// Polling waits up to 120 s of real time for the "Written" log line, stepping the
				// game 0.1 s each round.
				while (!EngineDriver.LogLines.Contains("Written") && clock.Elapsed.TotalSeconds < 120)
				{
					Thread.Sleep(100);
					run.Do("wait 0.1");
				}
				// LoadImage resizes the 2 by 2 texture to the saved piece; the pixel read is row
				// 500, column x.
				Color32 At(string piece, int x) { var t = new Texture2D(2, 2); t.LoadImage(File.ReadAllBytes(Path.Combine(output, piece + ".png"))); return t.GetPixels32()[500 * 1024 + x]; }
				// Piece 1 keeps the picture only on the left half, piece 2 only on the right, and
				// piece 3, with no colour of its own in the mask, is transparent at both points.
				Assert.Equal(new Color32(10, 20, 30, 255), At("Pieces1_Easy", 100));
				Assert.Equal(0, At("Pieces1_Easy", 900).a);
				Assert.Equal(0, At("Pieces2_Easy", 100).a);
				Assert.Equal(new Color32(10, 20, 30, 255), At("Pieces2_Easy", 900));
				Assert.Equal(0, At("Pieces3_Easy", 100).a + At("Pieces3_Easy", 900).a);
				// Hard still writes 20 piece files from the two-colour mask.
				Assert.Equal(20, Directory.GetFiles(output, "*_Hard.png").Length);
				var preview = ((Texture2D)GameRun.Find("MaskPreview").GetComponent<Renderer>().material.mainTexture).GetPixels32();
				Assert.Equal(new Color32(10, 20, 30, 255), preview[500 * 1024 + 100]);
				// The preview shows the picture at column 100 and is transparent at columns 900
				// and 2.
				Assert.Equal(0, preview[500 * 1024 + 900].a + preview[500 * 1024 + 2].a);
			}
			finally
			{
				Directory.SetCurrentDirectory(old);
				Directory.Delete(project, true);
			}
		}
	}
}
