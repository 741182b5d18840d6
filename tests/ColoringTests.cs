// Job 10: the coloring page. The renderer draws nothing, so a stroke is seen as the brush marks it places under the
// render-texture camera, and saved pictures are the (blank) render texture the game reads back.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests read three outputs: the brush marks under PaintParent, PNG files in the run's DataDir,
	/// and EngineDriver's log and exceptions.
	/// </summary>
	public class ColoringTests
	{
		// The marks in the render-texture camera's view (parked ones wait off camera).
		static Transform[] Marks()
		{
			var cam = GameRun.Find("RenderTextureCamera").GetComponent<Camera>();
			// Only direct children of PaintParent are checked, and only their viewport x and y
			// with the bounds included, so a mark at viewport (1.3, 0.5) is left out.
			return GameRun.Find("PaintParent").transform.Cast<Transform>().Where(t =>
			{
				var v = cam.WorldToViewportPoint(t.position);
				return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
			}).ToArray();
		}
		static Color Paint(Transform mark) { return mark.GetComponent<Renderer>().sharedMaterial.color; }
		static Texture2D Png(string file) { var t = new Texture2D(2, 2); Assert.True(t.LoadImage(File.ReadAllBytes(file))); return t; }

		[Fact]
		public void PaintShakeKeepLeaveReturnAndShare()
		{
			using var run = new GameRun().Start();
			run.Do("wait 8", "tap Activities", "wait 2", "drag 1000,700 40,700", "tap ColoringButton1", "wait 2");
			Assert.Equal("Coloring", Application.loadedLevelName);
			Assert.Equal("1_sml", GameRun.Find("ColoringPicture").GetComponent<Renderer>().material.mainTexture.name);
			Assert.Equal("Paper", GameRun.Find("CanvasLoader").GetComponent<Renderer>().material.mainTexture.name);
			run.Do("tap Red", "tap LargeBrush", "drag 400,300 600,300");
			var marks = Marks();
			Assert.NotEmpty(marks);
			Assert.Equal(new Color(230 / 255f, 30 / 255f, 35 / 255f, 1).ToString(), Paint(marks[0]).ToString());
			Assert.Equal(5f, marks[0].localScale.x);
			// Along the finger's path as the render-texture camera sees it (600,300 on screen is 3007.9,-21.9), every half unit.
			Assert.All(marks, m => Assert.Equal(-21.875f, m.position.y, 2));
			// With a mark every half unit, the last one can stop up to 0.5 short of the stroke's
			// end, so the gap is checked as a range.
			Assert.InRange(3007.917f - marks.Max(m => m.position.x), 0f, 0.5f);

			run.Do("shake");
			// A shake brings the erase prompt forward to (0,0,80); NoButton returns it to
			// (0,225,200) and the mark count stays the same, so the drawing is kept.
			Assert.Equal(new Vector3(0, 0, 80), GameRun.Find("ErasePrompt").transform.position);
			run.Do("tap NoButton");
			Assert.Equal(new Vector3(0, 225, 200), GameRun.Find("ErasePrompt").transform.position);
			Assert.Equal(marks.Length, Marks().Length);

			run.Do("tap HomeButton");
			run.Do("wait 2");
			Assert.Equal("ActivitiesHome", Application.loadedLevelName);
			// Leaving through HomeButton saves page 1 as 1.png at 1024 by 768, and reopening the
			// page must load exactly those pixels back into CanvasLoader.
			var saved = Png(Path.Combine(run.DataDir, "1.png"));
			Assert.Equal((1024, 768), (saved.width, saved.height));
			run.Do("tap ColoringButton1");
			run.Do("wait 2");
			var restored = (Texture2D)GameRun.Find("CanvasLoader").GetComponent<Renderer>().material.mainTexture;
			Assert.Equal(saved.GetPixels32(), restored.GetPixels32());

			run.Do("tap ShareButton", "tap SaveButton", "wait 1");
			var shared = Png(Path.Combine(run.DataDir, "SavedImage.png"));
			// The shared picture is 117 + 102 = 219 pixels narrower than the page, so 805 by 768.
			Assert.Equal((1024 - 117 - 102, 768), (shared.width, shared.height));
			run.Do("tap ShareButton", "tap EmailButton", "wait 1");
			Assert.Contains("Emailing image", EngineDriver.LogLines);
			Assert.Contains(EngineDriver.LogLines, l => l.Contains("action=share_image"));
		}

		[Fact]
		public void AColourAndABrushSizeChangeTheMarks()
		{
			using var run = new GameRun("--scene", "Coloring").Start();
			run.Do("wait 1");
			// Untouched, the brush paints orange (253,112,37) at size 5; Blue and SmallBrush make
			// the next stroke (30,110,220) at size 2, as Look also reports.
			run.Do("drag 400,300 450,300");
			Assert.Equal(new Color(253 / 255f, 112 / 255f, 37 / 255f, 1).ToString(), Paint(Marks()[0]).ToString());
			Assert.Equal(5f, Marks()[0].localScale.x);
			run.Do("tap Blue", "tap SmallBrush", "drag 400,300 450,300");
			Assert.Equal(new Color(30 / 255f, 110 / 255f, 220 / 255f, 1).ToString(), Paint(Marks()[0]).ToString());
			Assert.Equal(2f, Marks()[0].localScale.x);
			Assert.Contains("(colour 30,110,220, size 2)", Host.GameHost.Look());
			// The selected-size buttons swap places: the small set at the origin, the large set at
			// x -100.
			Assert.Equal(Vector3.zero, GameRun.Find("SmallBrushSelectedButtons").transform.localPosition);
			Assert.Equal(new Vector3(-100, 0, 0), GameRun.Find("LargeBrushSelectedButtons").transform.localPosition);
		}

		[Fact]
		public void WhileTheEraserAsksNothingPaintsAndYesClears()
		{
			using var run = new GameRun("--iphone", "--scene", "Coloring_Iphone").Start();
			run.Do("wait 1");
			run.Do("drag 500,300 560,300");
			Assert.NotEmpty(Marks());
			// While the EraseIcon prompt is up a drag moves no mark; YesButton then clears every
			// mark from view, and painting works again afterwards.
			run.Do("tap EraseIcon");
			var before = Marks().Select(m => m.position).ToArray();
			run.Do("drag 500,400 560,400");
			Assert.Equal(before, Marks().Select(m => m.position).ToArray());
			run.Do("tap YesButton");
			Assert.Empty(Marks());
			run.Do("drag 500,400 560,400");
			Assert.NotEmpty(Marks());
		}

		[Fact]
		public void APixelCanvasPaintsOnlyWhereTheMouseIsOverItsOwnMesh()
		{
			using var run = new GameRun("--scene", "Coloring").Start();
			// A 200 by 150 quad at (15,0,50) carries its own DrawCanvaseScript; a press on Red
			// must leave no pixel with red 0, a press at 400,300 must make some.
			var sheet = GameObject.CreatePrimitive(PrimitiveType.Quad);
			sheet.transform.position = new Vector3(15, 0, 50);
			sheet.transform.localScale = new Vector3(200, 150, 1);
			sheet.AddComponent<DrawCanvaseScript>();
			run.Do("wait 1", "press Red", "wait 0.1", "release");
			var texture = (Texture2D)sheet.GetComponent<Renderer>().material.mainTexture;
			Assert.DoesNotContain(texture.GetPixels32(), p => p.r == 0);
			run.Do("press 400,300", "wait 0.1", "release");
			Assert.Contains(texture.GetPixels32(), p => p.r == 0);
		}

		[Fact]
		public void TwoFingersNeedingMoreMarksThanThePoolHasDropTheRest()
		{
			using var run = new GameRun("--scene", "Coloring").Start();
			run.Do("wait 1");
			// Touches are queued and stepped by hand so both fingers begin and move in the same
			// frames; finger 0 crosses 760 by 570 pixels, a 950 pixel stroke.
			Input.QueueTouch(0, new Vector2(190, 100), TouchPhase.Began);
			Input.QueueTouch(1, new Vector2(500, 200), TouchPhase.Began);
			EngineDriver.Step();
			Input.QueueTouch(0, new Vector2(950, 670), TouchPhase.Moved);
			Input.QueueTouch(1, new Vector2(520, 200), TouchPhase.Moved);
			EngineDriver.Step();
			Assert.Empty(EngineDriver.Exceptions);
			// The count stops at 400 with no exception, the marks beyond it being dropped.
			Assert.Equal(400, Marks().Length);
		}
	}
}
