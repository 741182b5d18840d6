// The coloring page. The main camera shows the canvas (DrawCanvase, whose texture is the canvas render texture) under
// the line art, the palette, brush sizes, eraser, share panel and nav buttons; the render-texture camera, away to the
// side, sees only the forDrawCamera layer: the brush marks RenderCanvaseScript places, its erasing cover and the saved
// picture CanvasLoader flashes. Nothing is drawn, so the render texture stays blank.
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		static void RegisterColoring()
		{
			// A user layer from the project's settings: what only the render-texture camera sees.
			EngineDriver.Scenes["Coloring"] = () => Coloring(false);
			EngineDriver.Scenes["Coloring_Iphone"] = () => Coloring(true);
		}

		static readonly (string name, int r, int g, int b)[] Swatches =
		{
			("Red", 230, 30, 35), ("Orange", 253, 112, 37), ("Yellow", 255, 220, 40), ("Green", 60, 180, 70), ("Blue", 30, 110, 220),
			("Purple", 130, 60, 170), ("Pink", 245, 140, 180), ("Brown", 130, 80, 40), ("Black", 0, 0, 0), ("White", 255, 255, 255)
		};

		static void Coloring(bool iphone)
		{
			int drawLayer = LayerMask.NameToLayer("forDrawCamera");
			// World units: the main camera shows 200 units of height; the canvas is 200 x 150 units.
			var main = Camera("Main Camera", 0, 0, 100, 0, "MainCamera");
			main.cullingMask = ~(1 << drawLayer);
			Add<AudioListener>(main.gameObject);
			Add<UIManager>(Obj("UIManager"));
			var canvasTexture = new RenderTexture(1024, 768, 24) { name = "ColoringCanvas" };
			var renderCam = Camera("RenderTextureCamera", 3000, 0, 75, -1);
			renderCam.cullingMask = 1 << drawLayer;
			renderCam.targetTexture = canvasTexture;

			var canvas = Picture("DrawCanvase", null, 15, 0, 200, 150, false, 100);
			canvas.GetComponent<Renderer>().sharedMaterial.mainTexture = canvasTexture;
			Add<CanvasLoader>(canvas);
			var lineArt = Picture("ColoringPicture", null, 15, 0, 200, 150, false, 90);
			Add<ColoringForgroundImage>(lineArt);

			// Under the render-texture camera: the blank paper that covers the canvas while erasing, and the saved-picture loader.
			var paper = DrawLayerPicture("RenderTextureCanvase", 60, drawLayer);
			paper.GetComponent<Renderer>().sharedMaterial.mainTexture = new Texture2D(4, 4) { name = "Paper" };
			var painter = Add<RenderCanvaseScript>(paper, r => r.drawTokenMat = new Material(Shader.Find("Unlit/Color")) { name = "DrawToken" });
			DrawLayerPicture("CanvasLoader", 55, drawLayer).GetComponent<Renderer>().enabled = false;

			// The palette: swatches wired to PaletteButtonScript.OnTouched. Their inspector colours keep alpha 0 (the script
			// picks orange with alpha 0 as the starting colour, and paints opaque whatever the alpha).
			for (int i = 0; i < Swatches.Length; i++)
			{
				var (name, r, g, b) = Swatches[i];
				var swatch = Picture(name, null, -118, 80 - 16 * i, 12, 12, true, 70);
				var script = Add<PaletteButtonScript>(swatch, s => s.myColor = new Color(r / 255f, g / 255f, b / 255f, 0));
				Add<UIButton>(swatch, u => { u.scriptWithMethodToInvoke = script; u.methodToInvoke = "OnTouched"; });
			}
			Picture("ButtonSelected", null, -119, 80, 14, 14, false, 70.1f);

			// Brush sizes: two buttons, and the tip previews; the selected size's group sits in place, the other 100 units left.
			var brushes = Obj("BrushButtons", null, -112, -84, 70);
			Control<UIButton>("SmallBrush", brushes.transform, -7, 0, 10, 10, painter, "SetBrushSmall");
			Control<UIButton>("LargeBrush", brushes.transform, 7, 0, 14, 14, painter, "SetBrushLarge");
			var tips = Obj("BrushTips", null, -112, -84, 71);
			var smallGroup = Obj("SmallBrushSelectedButtons", tips.transform, -100, 0);
			Picture("SmallBrushTip", smallGroup.transform, -7, 0, 6, 6);
			Picture("LargeBrushTipFaded", smallGroup.transform, 7, 0, 12, 12);
			var largeGroup = Obj("LargeBrushSelectedButtons", tips.transform);
			Picture("SmallBrushTipFaded", largeGroup.transform, -7, 0, 6, 6);
			Picture("LargeBrushTip", largeGroup.transform, 7, 0, 12, 12);

			// The eraser, its prompt (kept out of view until asked) and shake to erase.
			var prompt = Obj("ErasePrompt", null, 0, 225, 200);
			Picture("ErasePromptArt", prompt.transform, 0, 0, 120, 80, false, 1);
			var eraseIcon = Picture("EraseIcon", null, 125, -60, 14, 14, true, 70);
			var eraser = Add<Eraser>(eraseIcon, e => e.erasePromptObject = prompt);
			Add<UIButton>(eraseIcon, u => { u.scriptWithMethodToInvoke = eraser; u.methodToInvoke = "OnTouched"; });
			foreach (bool yes in new[] { true, false })
			{
				var answer = Picture(yes ? "YesButton" : "NoButton", prompt.transform, yes ? -30 : 30, -20, 40, 20, true);
				// The tablet's prompt answers through ConfirmButtonScript, the phone's straight to the Eraser.
				MonoBehaviour target = iphone ? eraser : Add<ConfirmButtonScript>(answer, c => c.yesButton = yes);
				string method = iphone ? (yes ? "EraseConfirm" : "EraseNoConfirm") : "OnTouched";
				Add<UIButton>(answer, u => { u.scriptWithMethodToInvoke = target; u.methodToInvoke = method; });
			}
			Add<ShakeDetectionScript>(Obj("ShakeDetection"), s => s.eraserScript = eraser);
			var hint = Picture("ShakeToErase", null, 15, 88, 80, 10, true, 70);
			Add<ShakeToEraseScript>(hint);

			// Sharing: the button shows the panel; the panel's save, email and close buttons; the camera that captures the screen.
			var shareCam = Camera("ShareCamera", 0, 0, 100, -2);
			shareCam.cullingMask = main.cullingMask;
			var capture = Add<ShareCamera>(shareCam.gameObject);
			shareCam.gameObject.SetActive(false);
			var panel = Obj("SharePanel", null, -350, 0, 65);
			Picture("SharePanelArt", panel.transform, 0, 0, 160, 120, false, 1);
			var shareButton = Picture("ShareButton", null, 125, -85, 14, 14, true, 70);
			var share = Add<ShareButtonScript>(shareButton, s => { s.SharePanel = panel; s.ShareCamera = capture; });
			Add<UIButton>(shareButton, u => { u.scriptWithMethodToInvoke = share; u.methodToInvoke = "ShowSharePanel"; });
			var options = Obj("ShareSettingsGroup", panel.transform);
			WiredButton<UIButton>("SaveButton", Obj("SaveOption", options.transform).transform, -40, -20, 60, 25, share, "SaveToPhotoLibrary");
			WiredButton<UIButton>("EmailButton", Obj("EmailOption", options.transform).transform, 40, -20, 60, 25, share, "EmailMyPhoto");
			WiredButton<UIButton>("CloseShareButton", panel.transform, 70, 50, 15, 15, share, "HideSharePanel");

			NavButton("HomeButton", 105, 90, 14, "GoHome", 70);
			NavButton("MainMenuButton", 125, 90, 14, "GoMainMenu", 70);
			ExitButton(null, 85, 90, 70, 14, 14);
		}

		static GameObject DrawLayerPicture(string name, float z, int layer)
		{
			var picture = Picture(name, null, 3000, 0, 200, 150, false, z);
			picture.layer = layer;
			return picture;
		}

	}
}
