// The jigsaw puzzles: the six atlased puzzle scenes (PuzzleGameManager), the older puzzle (PuzzleGame, reached through
// PuzzleStart's LoadLevelAtStartUp) and the piece cutter tool (MaskingManager, MaskingTest).
// Where a piece belongs: its number (Pieces<n>_<Difficulty>, or the easy name "0".."8" in PuzzleGame) is its cell, row by
// row from the top left, in a grid over the faded picture: 3x3 easy, 4x4 medium, 5 across and 4 down hard.
// On the iPad screen the atlased easy cells are at x 344, 512, 680 and y 504, 384, 264.
using System.IO;
using System.Linq;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		static readonly string[] Difficulties = { "Easy", "Medium", "Hard" };
		static readonly int[] PieceCounts = { 9, 16, 20 }, GridColumns = { 3, 4, 5 };

		static void RegisterPuzzles()
		{
			for (int n = 1; n <= 6; n++) EngineDriver.Scenes["Puzzle(1.5)-Puzzle" + n] = AtlasedPuzzle;
			EngineDriver.Scenes["PuzzleStart"] = () => Add<LoadLevelAtStartUp>(Obj("LoadLevelAtStartUp"));
			EngineDriver.Scenes["PuzzleGame"] = PuzzleGame;
			EngineDriver.Scenes["PuzzleCutter"] = PuzzleCutter;
		}

		/// <summary>The centre of a piece's cell in the grid laid over a board of w x h centred at (x, y).</summary>
		static Vector2 Cell(float x, float y, float w, float h, int columns, int rows, int index)
		{
			return new Vector2(x - w / 2 + w / columns * (index % columns + 0.5f), y + h / 2 - h / rows * (index / columns + 0.5f));
		}


		// Puzzle(1.5)-Puzzle1..6: the picture 210 x 150 at the centre; pieces wait at their difficulty's spots at the sides.
		static void AtlasedPuzzle()
		{
			const float W = 210, H = 150;
			Camera("Main Camera", 0, 0, 160, 0, "MainCamera").transform.position = new Vector3(0, 0, 800);
			Add<UIManager>(Obj("UIManager"));
			var manager = Add<PuzzleGameManager>(Obj("PuzzleGameManager"));
			Picture("FadedPuzzlePlane", null, 0, 0, W, H).transform.position = new Vector3(0, 0, 995);
			Picture("FinishedPuzzlePlane", null, 0, 0, W, H).transform.position = new Vector3(0, 0, 960);
			var spots = new[] { -130f, -75f, -20f, 35f, 90f }.SelectMany(y => new[] { -185f, -140f, 140f, 185f }.Select(x => new Vector3(x, y, 0))).ToArray();
			for (int d = 0; d < 3; d++)
			{
				var locations = Obj(Difficulties[d] + "PieceLocations");
				var pieces = Obj(Difficulties[d] + "Pieces");
				int columns = GridColumns[d], rows = PieceCounts[d] / columns;
				for (int i = 0; i < PieceCounts[d]; i++)
				{
					Obj("Location" + (i + 1), locations.transform, spots[i].x, spots[i].y);
					var cell = Cell(0, 0, W, H, columns, rows, i);
					var piece = GameObject.CreatePrimitive(PrimitiveType.Quad);
					piece.name = "Pieces" + (i + 1) + "_" + Difficulties[d];
					piece.transform.SetParent(pieces.transform, false);
					piece.transform.localPosition = new Vector3(cell.x, cell.y, 990 - i);
					// Placed pieces are drawn at 1.3 times their mesh, which then fills their cell.
					var mesh = piece.GetComponent<MeshFilter>().mesh;
					mesh.vertices = mesh.vertices.Select(v => Vector3.Scale(v, new Vector3(W / columns / 1.3f, H / rows / 1.3f, 1))).ToArray();
					Object.DestroyImmediate(piece.GetComponent<Collider>());
					Add<BoxCollider>(piece);
					Add<LayerScript>(piece, l => l.Layer = 10 + i);
					string difficulty = Difficulties[d];
					Add<AtlasedPuzzlePiece>(piece, p => p.Difficulty = difficulty);
				}
			}
			for (int d = 0; d < 3; d++)
				WiredButton<UIStateToggleBtn>("Button_" + Difficulties[d], null, -60 + 60 * d, 140, 50, 20, manager, "TurnOn" + Difficulties[d], 900);
			var congrats = Obj("CongratulationsParent", null, -400, 0, 850);
			Picture("CongratulationsPlane", congrats.transform, 0, 0, 260, 180);
			var panel = Obj("CongratsPanelParent", congrats.transform);
			WiredButton<UIButton>("Button_PlayNextLevel", panel.transform, 60, -50, 50, 20, manager, "PlayNextLevel", -1);
			WiredButton<UIButton>("Button_PlayAgain", panel.transform, 60, -50, 50, 20, manager, "RestartAndHide", -1);
			WiredButton<UIButton>("Button_Close", panel.transform, -60, -50, 50, 20, manager, "HideCongratsScreen", -1);
			var home = WiredButton<UIButton>("HomeButton", null, -185, 140, 50, 20, null, "GoHome", 900);
			home.scriptWithMethodToInvoke = Add<LoadMainMenu>(home.gameObject);
			Add<ExitButtonScript>(WiredButton<UIButton>("ExitButton", null, 185, 140, 50, 20, null, "", 900).gameObject);
		}

		// PuzzleGame: the board 160 x 120 at (0, 30); every piece is a plane the size of the board whose collider covers its
		// cell, waiting off screen until its difficulty's button lays it out.
		static void PuzzleGame()
		{
			const float W = 160, H = 120, Y = 30;
			Camera("Main Camera", 0, 0, 120, 0, "MainCamera").transform.position = new Vector3(0, 0, -100);
			Add<UIManager>(Obj("UIManager"));
			var finished = Board("FinishedPuzzle", null, 0, Y, -2, W, H);
			Add<FinishedPuzzleScript>(finished);
			var board = Board("BasePuzzle", null, 0, Y, 0, W, H);
			Object.DestroyImmediate(board.GetComponent<Collider>());
			Add<MainPuzzleScript>(board, m => m.finishedPuzzle = finished);
			var popUp = Obj("FinishedPopUp", null, -400, 0, -60);
			Picture("PopUpPanel", popUp.transform, 0, 0, 140, 100);
			var plane = Add<FinishedPlaneScript>(popUp);
			WiredButton<UIButton>("PlayAgainButton", popUp.transform, -35, -30, 50, 20, plane, "ReplayLevel", -1);
			WiredButton<UIButton>("NextLevelButton", popUp.transform, 35, -30, 50, 20, plane, "PlayNextLevel", -1);
			var manager = Add<DifficultyButtonScript>(Obj("DifficultyManager"));
			var easy = WiredButton<UIButton>("EasyButton", null, -50, 106, 50, 20, null, "OnTouch", -5);
			var medium = WiredButton<UIButton>("MediumButton", null, 0, 106, 50, 20, null, "OnTouch", -5);
			var hard = WiredButton<UIButton>("HardButton", null, 50, 106, 50, 20, null, "OnTouch", -5);
			manager.easyButton = easy; manager.mediumButton = medium; manager.hardButton = hard;
			easy.scriptWithMethodToInvoke = Add<EasyButtonScript>(easy.gameObject, s => { s.MediumButton = medium.gameObject; s.HardButton = hard.gameObject; });
			medium.scriptWithMethodToInvoke = Add<MediumButtonScript>(medium.gameObject, s => { s.EasyButton = easy.gameObject; s.HardButton = hard.gameObject; s.difficultyManager = manager; });
			hard.scriptWithMethodToInvoke = Add<HardButtonScript>(hard.gameObject, s => { s.EasyButton = easy.gameObject; s.MediumButton = medium.gameObject; s.difficultyManager = manager; });
			for (int d = 0; d < 3; d++)
			{
				var parent = Obj(Difficulties[d] + "Pieces").transform;
				int columns = GridColumns[d], rows = PieceCounts[d] / columns;
				for (int i = 0; i < PieceCounts[d]; i++)
				{
					var piece = Board(d == 0 ? i.ToString() : "Pieces" + (i + 1) + "_" + Difficulties[d], parent, 0, -400, -1, W, H);
					var cell = Cell(0, 0, W, H, columns, rows, i);
					var box = piece.GetComponent<BoxCollider>();
					box.center = new Vector3(cell.x / W * 10, 0, cell.y / H * 10);
					box.size = new Vector3(10f / columns, 0.1f, 10f / rows);
					bool isEasy = d == 0;
					Add<PieceScript>(piece, p => { p.isEasyPiece = isEasy; p.tolerance = 10; });
				}
			}
		}

		/// <summary>A plane of w x h facing the camera (its local z is the screen's up), with a box collider.</summary>
		static GameObject Board(string name, Transform parent, float x, float y, float z, float w, float h)
		{
			var go = GameObject.CreatePrimitive(PrimitiveType.Plane);
			go.name = name;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			go.transform.localRotation = Quaternion.Euler(-90, 0, 0);
			go.transform.localScale = new Vector3(w / 10, 1, h / 10);
			Object.DestroyImmediate(go.GetComponent<Collider>());
			Add<BoxCollider>(go);
			return go;
		}

		/// <summary>The cutter's inputs: textures in the project folder (the working folder), as the tool scene references them.</summary>
		public const string CutterInputs = "Assets/PuzzleCutter";

		static Texture2D ProjectTexture(string file)
		{
			string path = Path.Combine(CutterInputs, file);
			if (!File.Exists(path)) return null;
			var texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
			texture.LoadImage(File.ReadAllBytes(path));
			return texture;
		}

		// PuzzleCutter: MaskingManager writes the pieces of puzzle 0; MaskingTest previews the first easy colour.
		static void PuzzleCutter()
		{
			Camera("Main Camera", 0, 0, 5, 0, "MainCamera");
			var picture = ProjectTexture("Puzzle.png");
			var easyMask = ProjectTexture("Easy_Mask.png");
			Add<MaskingManager>(Obj("MaskingManager"), m =>
			{
				m.unmaskedTexture = picture;
				m.Easy_maskingTexture = easyMask;
				m.Medium_maskingTexture = ProjectTexture("Medium_Mask.png");
				m.Hard_maskingTexture = ProjectTexture("Hard_Mask.png");
			});
			var preview = Picture("MaskPreview", null, 0, 0, 8, 8);
			Add<MaskingTest>(Obj("MaskingTest"), t =>
			{
				t.maskingTexture = easyMask;
				t.unmaskedTexture = picture;
				t.testObject = preview;
				t.maskingColor = new Color32(255, 255, 0, 255);
			});
		}
	}
}
