using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Random = UnityEngine.Random;

// The purpose of this script is to display information about loaded resources - Textures, Renderers, etc. - during runtime
// In order for an object to appear in the debug system, it must have a Renderer on it.
// This is built for a mobile game, to help manage resources at a glance. 

public class DebugSystem : MonoBehaviour
{
	// Call 'AddObject' and 'RemoveObject' to add/remove objects from the debug system
	// Turn on 'ShowStressTestButton' to include a button to spawn in objects.
	// Otherwise, the system will run by itself.
	
	// Other input:
	//    - Write the log to file name
	//		- Find it at Application.persistentDataPath
	//    - If LogInterval is less than 0, there will be no periodic logging
	//		- Otherwise, the system will update itself every frame for periodic logging
	//		- If set, the system will write to the file every [input] seconds
	
	// Variable requirements to the debug system

	// The standard stress test material
	public Material StressTestMaterial;
	// Activates the debug system
	public bool ShowDebugSystem;
	// Activate the stress test buttons
	public bool ShowStressTestButton;
	// Setting this value true will create textures with mipmaps on, generally a bad idea for ui elements.
	public bool TurnOnMipMapping;

	public List<string> StressibleScenes;

	public string LogFileName = "DebugLog";
	public float LogInterval = -1;
	public float StressTextureScale = 1;
	public int HeightPerRow = 25;
	public int SceneHeightPerRow = 25;

	private static DebugSystem _singleton;
	private int _memoryUsed;
	private List<DebugTextureInfo> _loadedObjects;
	private List<DebugSceneInfo> _loadedScenes;
	
	// Rect placement
	private readonly Rect _overviewInfoArea = new Rect(0, 0, 160, 100);
	/// <summary>
	/// Screen size is read once, when the component is created; later resolution or orientation
	/// changes do not move these areas.
	/// </summary>
	private readonly Rect _sceneListArea = new Rect(0, 100, 160, Screen.height - 100);
	private readonly Rect _objectListArea = new Rect(200, 0, 200, Screen.height);
	private readonly Rect _stressMatArea = new Rect((Screen.width * (0.7f)), Screen.height * (.75f), Screen.width * (.2f), Screen.height * (.2f));
	private readonly Rect _stressButtonArea = new Rect(Screen.width * (0.7f), Screen.height * (.64f), Screen.width * (.1f), Screen.height * (.05f));
	private readonly Rect _stressSceneButtonArea = new Rect(Screen.width * (0.8f), Screen.height * (.64f), Screen.width * (.1f), Screen.height * (.05f));
	private readonly Rect _logButtonArea = new Rect(Screen.width * (0.7f), Screen.height * .95f, Screen.width * .05f, Screen.height * .05f);
	private readonly Rect _debugButtonArea = new Rect(Screen.width * (0.8f), 0, Screen.width * (.1f), Screen.height * (.05f));
	
	// Pagination variables
	private int _currentPage;
	private int _maxPage;
	private int _itemsPerPage;

	private int _currentScenePage;
	private int _maxScenePage;
	private int _sceneItemsPerPage;
	
	// Stress material variables
	private Vector2 _stressTextureSize;
	private TextureFormat _stressTextureFormat;
	// Timer for periodic logging. If LogInterval is less than 0, there will be no periodic logging
	private float _currentLogTimer;
	
	// _singleton must be set before the system can trigger an action.
	public static bool Activated()
	{
		return _singleton != null;
	}
	
	// Makes sure the item is in working condition for the debug system
	public static bool ValidDebugObject(GameObject item)
	{
		// Null-check the object
		if (item == null)
		{
			Debug.LogError("item passed into debug system is null!");
			return false;
		}
		
		// Make sure the item has a renderer on it first
		if (item.GetComponent<Renderer>() == null)
		{
			Debug.LogError(item.name + " passed into debug system with no renderer!");
			return false;
		}
		
		// Make sure the object has at least one material
		if (item.GetComponent<Renderer>().materials.Length <= 0)
		{
			Debug.LogError(item.name + " passed into debug system with no materials!");
			return false;
		}

		return true;
	}

	public static bool AddObject(GameObject item)
	{
		if (_singleton)
		{
			// Valid check the item
			if (!ValidDebugObject(item))
			{
				return false;
			}
			
			// Memory is never measured here; it stays 0, so _memoryUsed and every entry's
			// MemoryUsed stay 0 however many objects are added.
			var memUsed = 0;
			var textureInfo = new DebugTextureInfo(item, memUsed);
			_singleton._memoryUsed += memUsed;
			_singleton._loadedObjects.Add(textureInfo);
			_singleton.CalculateMaxPages();
			return true;
		}

		return false;
	}

	public static void RemoveObject(GameObject item)
	{
		if (_singleton)
		{
			// Make sure the item is in working condition for the debug system
			if (!ValidDebugObject(item))
			{
				return;
			}
			
			// Find the item in the list and remove it from memory used
			for (var i = 0; i < _singleton._loadedObjects.Count; ++i)
			{
				// Entries whose object has been destroyed compare equal to null and are skipped
				// rather than removed.
				if (_singleton._loadedObjects[i].ObjectReference == null)
				{
					continue;
				}
				// Compare by object, as several entries may share a name
				if (_singleton._loadedObjects[i].ObjectReference == item)
				{
					_singleton._memoryUsed -= _singleton._loadedObjects[i].MemoryUsed;
					_singleton._loadedObjects.RemoveAt(i);
					_singleton.CalculateMaxPages();
					return;
				}
			}
		}
	}

	public static void AddScene(Scene scene)
	{
		if (_singleton)
		{
			if (scene == null)
			{
				return;
			}
			
			for (var i = 0; i < _singleton._loadedScenes.Count; ++i)
			{
				// Scenes are matched by parent object name, so a second scene whose parent has the
				// same name is skipped.
				if (scene.SceneParent.name == _singleton._loadedScenes[i].SceneObject.name)
				{
					return;
				}
			}
			
			var newScene = new DebugSceneInfo(scene.SceneParent);
			
			var index = 0;
			// Build the background
			if (AddObject(scene.Background))
			{
				// AddObject appends at the end, so the just-added entry is always the last one in
				// the list.
				index = _singleton._loadedObjects.Count - 1;
				newScene.AddChildren(_singleton._loadedObjects[index]);
			}
			for (var i = 0; i < scene.AnimatedIcons.Count; ++i)
			{
				if (AddObject(scene.AnimatedIcons[i].gameObject))
				{
					index = _singleton._loadedObjects.Count - 1;
					newScene.AddChildren(_singleton._loadedObjects[index]);
				}
			}
			_singleton._loadedScenes.Add(newScene);
			_singleton.CalculateMaxScenePages();
		}
		
	}

	public static void RemoveScene(Scene scene)
	{
		if (_singleton)
		{
			for (var i = 0; i < _singleton._loadedScenes.Count; ++i)
			{
				if (scene.SceneParent.name == _singleton._loadedScenes[i].SceneObject.name)
				{
					var sceneInfo = _singleton._loadedScenes[i];
					
					// This depends on the actual object having all objects removed. This is to prevent destroyed objects from remaining.
					for (int j = sceneInfo.ChildrenObjects.Count - 1; j >= 0; --j)
					{
						RemoveObject(sceneInfo.ChildrenObjects[j].ObjectReference);
						sceneInfo.ChildrenObjects.RemoveAt(j);
						_singleton.CalculateMaxPages();
					}
					
					_singleton._loadedScenes.RemoveAt(i);
					_singleton.CalculateMaxScenePages();
				}
			}
		}
	}

	private void CreateStressScene()
	{
		var index = 0;
		// index only advances when the scene at it is already loaded; the first scene not loaded
		// is built and the method returns, so one click builds at most one scene.
		while (index < StressibleScenes.Count)
		{
			var buildScene = true;
			for (var i = 0; i < _loadedScenes.Count; ++i)
			{
				if (StressibleScenes[index] == _loadedScenes[i].SceneObject.name)
				{
					buildScene = false;
					++index;
					break;
				}
			}
			if (buildScene)
			{
				Debug.Log("Stressing " + StressibleScenes[index]);
				var viewportLocation = new Vector3(0.5f, 0.5f, 1.0f);
				var worldLoc = Camera.main.ViewportToWorldPoint(viewportLocation);
				StoryPlayer.ForceCreateScene(StressibleScenes[index], worldLoc, StressTextureScale);
				return;
			}
		}
	}

	// Set everything up
	private void Awake()
	{
		_loadedObjects = new List<DebugTextureInfo>();
		_loadedScenes = new List<DebugSceneInfo>();
		_memoryUsed = 0;
		
		// Without a stress material the size and format keep their defaults and CreateStressObject
		// does nothing.
		if (StressTestMaterial)
		{
			_stressTextureSize = new Vector2(StressTestMaterial.mainTexture.width, StressTestMaterial.mainTexture.height);
			_stressTextureFormat = ((Texture2D) StressTestMaterial.mainTexture).format;
		}
				
		CalculateNumItemsPerPage();
		CalculateNumSceneItemsPerPage();
		CalculateMaxPages();
		CalculateMaxScenePages();
		// Set last so static calls made from now on see fully built lists.
		_singleton = this;
	}

	private void OnEnable()
	{
		// Reset _singleton if it's turned off somehow
		_singleton = this;
	}

	private void OnDisable()
	{
		// Reset _singleton if it's turned off somehow
		_singleton = null;
	}

	private void OnApplicationQuit()
	{
		_singleton = null;
	}

	private void OnDestroy()
	{
		_singleton = null;
	}

	private void Update()
	{
		// If there is no periodic logging, don't run anything
		if (LogInterval < 0)
		{
			// Keeps the timer from carrying old time over if logging is switched on later.
			_currentLogTimer = 0;
			return;
		}
		
		_currentLogTimer += Time.deltaTime;
		if (_currentLogTimer >= LogInterval)
		{
			PrintToLog();
			_currentLogTimer = 0;
		}
	}

	private void OnGUI()
	{
		if (ShowDebugSystem)
		{
			DisplayOverallInfo();
			DisplaySceneList();
			DisplayObjectList();
			if (ShowStressTestButton)
			{
				DisplayStressTestMaterial();
				DisplayForceCreateButton();
			}
			DisplayLogButton();	
		}
			
		DisplayDebugButton();
	}
	
	// Displays the amount of objects loaded on the system and the amount of memory used.
	private void DisplayOverallInfo()
	{
		GUI.BeginGroup(_overviewInfoArea);
		GUI.Box(new Rect(0,0,_overviewInfoArea.xMax, _overviewInfoArea.yMax), string.Empty);
		GUI.Label(new Rect(0, 0, 50, 30), "Overview");
		GUI.Label(new Rect(0, 15, 80, 20), "Loaded");
		GUI.Label(new Rect(80, 15, 40, 20), _loadedObjects.Count.ToString());
		GUI.Label(new Rect(0, 35, 80, 20), "Mem Use");
		GUI.Label(new Rect(80, 35, 100, 20), _memoryUsed.ToString());
		GUI.Label(new Rect(0, 60, 80, 30), "Heap Use");
		GUI.Label(new Rect(80, 60, 100, 30), GetKiloBytes((int)UnityEngine.Profiler.usedHeapSize).ToString());
		GUI.EndGroup();
	}

	private void DisplaySceneList()
	{
		GUI.BeginGroup(_sceneListArea);
		GUI.Box(new Rect(0, 0, _sceneListArea.xMax, _sceneListArea.yMax), string.Empty);
		var y = 0;
		for (var i = 0; i < _sceneItemsPerPage; ++i)
		{
			var index = i + (_sceneItemsPerPage * _currentScenePage);
			if (index >= _loadedScenes.Count)
			{
				break;
			}

			GUI.Label(new Rect(0, y, 160, SceneHeightPerRow), _loadedScenes[index].DebugString());
			y += SceneHeightPerRow;
		}
		GUI.EndGroup();
		if (GUI.Button(new Rect(_sceneListArea.xMax, 100, 40, SceneHeightPerRow * 2), "<"))
		{
			ScrollScenePageBackward();
		}
		// Placed with HeightPerRow while its height uses SceneHeightPerRow; the two buttons only
		// line up when both values match.
		if (GUI.Button(new Rect(_sceneListArea.xMax, HeightPerRow * 2 + 100, 40, SceneHeightPerRow * 2), ">"))
		{
			ScrollScenePageForward();
		}
	}

	// Displays all the items loaded depending on the number of elements per page
	// For example, if you can only see 5 items per screen size, it will only display 5 items and show:
	// 1...5 out of 7 first, and then 6...7 out of 7, with buttons on each side to page back and forth.
	private void DisplayObjectList()
	{
		GUI.BeginGroup(_objectListArea);
		GUI.Box(new Rect(0, 0, _objectListArea.xMax, _objectListArea.yMax), " ");
		var y = 0;
		for (var i = 0; i < _itemsPerPage; ++i)
		{
			var index = i + (_itemsPerPage * _currentPage);
			if (index >= _loadedObjects.Count)
			{
				break;
			}

			GUI.Label(new Rect(0, y, 200, HeightPerRow), _loadedObjects[index].DebugString());
			y += HeightPerRow;
		}
		GUI.EndGroup();
		if (GUI.Button(new Rect(_objectListArea.xMax, 0, 40, HeightPerRow * 2), "<"))
		{
			ScrollPageBackward();
		}
		if (GUI.Button(new Rect(_objectListArea.xMax, HeightPerRow * 2, 40, HeightPerRow * 2), ">"))
		{
			ScrollPageForward();
		}
	}

	// Displays the material used for stress testing and the name and size of it
	private void DisplayStressTestMaterial()
	{
		GUI.BeginGroup(_stressMatArea);
		GUI.Box(new Rect(0,0,_stressMatArea.xMax, _stressMatArea.yMax), " ");
		GUI.Label(new Rect(0, 0, 200, 30), "Stress Material Info");
		if (StressTestMaterial)
		{
			GUI.Label(new Rect(0, 30, 200, 30), StressTestMaterial.mainTexture.name);
			GUI.Label(new Rect(0, 60, 200, 30), StressTestMaterial.mainTexture.width + " x " + StressTestMaterial.mainTexture.height);
		}
		else
		{
			GUI.Label(new Rect(0, 30, 200, 30), "No stress material given!");
		}
		GUI.EndGroup();
	}

	private void DisplayForceCreateButton()
	{
		if (GUI.Button(_stressButtonArea, "Stress!"))
		{
			CreateStressObject();
		}
		if (GUI.Button(_stressSceneButtonArea, "Scene!"))
		{
			CreateStressScene();
		}
	}

	// Displays the button to print the logs to file.
	private void DisplayLogButton()
	{
		if (GUI.Button(_logButtonArea, "Log"))
		{
			PrintToLog();
		}
	}

	private void DisplayDebugButton()
	{
		if (GUI.Button(_debugButtonArea ,(ShowDebugSystem ? "Hide" : "Show")))
		{
			ShowDebugSystem = !ShowDebugSystem;
			// Showing the panel also shows the stress buttons, overriding the inspector value.
			ShowStressTestButton = ShowDebugSystem;
		}
	}
	
	private void CreateStressObject()
	{
		if (StressTestMaterial)
		{
			var viewportLocation = new Vector3(Random.value, Random.value, 1.0f);
			var worldLoc = Camera.main.ViewportToWorldPoint(viewportLocation);
			var newObject = new GameObject();
			newObject.name = "Stress Object";
			newObject.transform.position = worldLoc;
			newObject.AddComponent<MeshRenderer>();
			newObject.AddComponent<MeshFilter>();
			var newMesh = new Mesh();
			newMesh.vertices = new[]
			{
				new Vector3(-StressTextureScale, -StressTextureScale, 0),
				new Vector3(-StressTextureScale, StressTextureScale, 0),
				new Vector3(StressTextureScale, -StressTextureScale, 0),
				new Vector3(StressTextureScale, StressTextureScale, 0)
			};
			newMesh.uv = new[]
			{
				new Vector2(0, 0),
				new Vector2(0,1),
				new Vector2(1,0),
				new Vector2(1,1)
			};
			newMesh.normals = new[]
			{
				Vector3.back,
				Vector3.back,
				Vector3.back,
				Vector3.back
			};
			// Two triangles over the four corners form a square quad 2 * StressTextureScale on a
			// side.
			newMesh.triangles = new[]{0,1,3,0,3,2};
			newObject.GetComponent<MeshFilter>().mesh = newMesh;
			newObject.GetComponent<Renderer>().material = StressTestMaterial;
			// Each stress object gets its own new texture, the same size and format as the
			// material's, so each one adds texture memory.
			newObject.GetComponent<Renderer>().material.mainTexture = new Texture2D((int)_stressTextureSize.x,(int)_stressTextureSize.y, _stressTextureFormat, TurnOnMipMapping);
			AddObject(newObject);
		}
	}
	
	private int GetKiloBytes(int bytes)
	{
		// Shifting right by 10 divides by 1024 and drops the remainder, so 1500 bytes give 1 KB.
		return bytes >> 10;
	}

	private void CalculateNumItemsPerPage()
	{
		// Rows that fit on screen, e.g. 768 / 25 = 30. The result must not be 0, as
		// CalculateMaxPages divides by it.
		_itemsPerPage = (Screen.height) / HeightPerRow;
		_currentPage = 0;
	}

	private void CalculateMaxPages()
	{
		// Integer division plus one: with 20 items per page, 40 items give 3 pages, the last one
		// empty; 0 items give 1 page.
		_maxPage = _loadedObjects.Count / _itemsPerPage + 1;
	}

	private void ScrollPageForward()
	{
		// Clamps to the last page, maxPage - 1.
		_currentPage = _currentPage + 1 >= _maxPage ? _maxPage - 1 : _currentPage + 1;
	}
	

	private void ScrollPageBackward()
	{
		_currentPage = _currentPage - 1 < 0 ? 0 : _currentPage - 1;
	}
	
	private void CalculateNumSceneItemsPerPage()
	{
		// Less 100 for the overview box above the scene list, e.g. (768 - 100) / 25 = 26.
		_sceneItemsPerPage = (Screen.height - 100) / SceneHeightPerRow;
		_currentScenePage = 0;
	}

	private void CalculateMaxScenePages()
	{
		_maxScenePage = _loadedScenes.Count / _sceneItemsPerPage + 1;
	}

	private void ScrollScenePageForward()
	{
		_currentScenePage = _currentScenePage + 1 >= _maxScenePage ? _maxScenePage - 1 : _currentScenePage + 1;
	}

	private void ScrollScenePageBackward()
	{
		_currentScenePage = _currentScenePage - 1 < 0 ? 0 : _currentScenePage - 1;
	}

	private void PrintToLog()
	{
		// The file is deleted and rewritten each time, so it only ever holds the latest snapshot.
		var file = Application.persistentDataPath + "/" + LogFileName;
		if (File.Exists(file))
		{
			File.Delete(file);
		}

		// Disposing the writer closes the file even when a line throws.
		using (StreamWriter writer = File.CreateText(file))
		{
			writer.WriteLine("Objects Loaded - " + _loadedObjects.Count);
			writer.WriteLine("Mem used(kb) - " + _memoryUsed);
			writer.WriteLine("\n\n");
			writer.WriteLine("----Object List----");
			for (var i = 0; i < _loadedObjects.Count; ++i)
			{
				writer.WriteLine(_loadedObjects[i].DebugString());
			}
		}

	}
		
	private int GetTextureMemoryUsed(GameObject item)
	{
		var memoryUsed = 0;
		for (var i = 0; i < item.GetComponent<Renderer>().materials.Length; ++i)
		{
			memoryUsed += _singleton.GetKiloBytes(Profiler.GetRuntimeMemorySize(item.GetComponent<Renderer>().material.mainTexture));
		}
		return memoryUsed;
	}

	/// <summary>
	/// Helper with the one function, ForceCreateScene(), which creates a scene object from a scene name for stress testing.
	/// </summary>
	public class StoryPlayer : MonoBehaviour
	{
		public static Scene ForceCreateScene(string name, Vector3 location, float scale)
		{
			int id = 0;
			// The first 6 characters are taken as a prefix and the rest must be an integer, e.g.
			// "Scene 12" gives 12. Names shorter than 6 characters make Substring throw.
			if (int.TryParse((name.Substring(6)), out id) == false)
			{
				Debug.LogError("Failed to parse string to int in debug system");
				return null;
			}
			var go = new GameObject("Scene " + id);
			go.transform.localScale = Vector3.one * scale;
			var scene = go.AddComponent<Scene>();
			scene.Id = id;
			go.transform.position = location;
			return scene;
		}
	}
}

public class DebugTextureInfo
{
	public GameObject ObjectReference;
	public int MemoryUsed;

	public DebugTextureInfo(GameObject item, int memUsed)
	{
		ObjectReference = item;
		MemoryUsed = memUsed;
	}

	public string DebugString()
	{
		return (ObjectReference.name + " Mem - " + MemoryUsed);
	}
}

public class DebugSceneInfo
{
	public GameObject SceneObject;
	public List<DebugTextureInfo> ChildrenObjects;
	public int MemoryUsed;

	public DebugSceneInfo(GameObject scene)
	{
		SceneObject = scene;
		ChildrenObjects = new List<DebugTextureInfo>();
		MemoryUsed = 0;
	}

	public void AddChildren(DebugTextureInfo child)
	{
		if (child == null)
		{
			return;
		}
		MemoryUsed += child.MemoryUsed;
		ChildrenObjects.Add(child);
	}

	public string DebugString()
	{
		return (SceneObject.name + " Mem - " + MemoryUsed);
	}
}
