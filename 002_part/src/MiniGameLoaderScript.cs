/*
 * Drives the activity selection menu. Start scrolls the list to the section of the last launched
 * activity and places a backer object at that activity's button; every tap moves the backer to the
 * tapped button. Each Load method stores the activity index, sends analytics through OnLevelLoad
 * and switches scene. Coloring first preloads the canvas. The saved ActivityIndex links one visit
 * to the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiniGameLoaderScript : MonoBehaviour {
	/// <summary>
	/// Keys are the same activity indices the Load methods pass to OnLevelLoad: 0–5 puzzles, 6–11
	/// coloring, 12 matching, 13 Dory.
	/// </summary>
	private Dictionary<int, string> mButtonDictionary = new Dictionary<int, string>();
	public GameObject backer;
	private int scrollIndex = 0;

	private bool scrolled = false;
	private bool mOnIpad = true;
	private float startTime = 0f;
	// Use this for initialization
	void Start () {
		mButtonDictionary.Add(0, "PuzzleButton3");
		mButtonDictionary.Add(1, "PuzzleButton1");
		mButtonDictionary.Add(2, "PuzzleButton2");
		mButtonDictionary.Add(3, "PuzzleButton4");
		mButtonDictionary.Add(4, "PuzzleButton5");
		mButtonDictionary.Add(5, "PuzzleButton6");
		mButtonDictionary.Add(6, "ColoringButton3");
		mButtonDictionary.Add(7, "ColoringButton1");
		mButtonDictionary.Add(8, "ColoringButton2");
		mButtonDictionary.Add(9, "ColoringButton4");
		mButtonDictionary.Add(10, "ColoringButton5");
		mButtonDictionary.Add(11, "ColoringButton6");
		mButtonDictionary.Add(12, "MatchingButton");
		mButtonDictionary.Add(13, "DoryButton");
		
		// GetInt returns 0 when nothing is saved, so a first visit acts as activity 0: scroll item
		// 2, with the backer on PuzzleButton3. A saved 8 would give scroll item 1 and
		// ColoringButton2.
		int activityIndex = PlayerPrefs.GetInt("ActivityIndex");
		
		// jump to current panel for easy viewing
		if(activityIndex >= 0 && activityIndex <= 5) {
			scrollIndex = 2;
		} else if(activityIndex > 5 && activityIndex <= 11) {
			scrollIndex = 1;
		} else if(activityIndex == 12) {
			scrollIndex = 3;
		} else if(activityIndex == 13) {
			scrollIndex = 0;
		} else {
			// Any other value, such as 14 or a negative, keeps scroll item 0 and skips the backer,
			// because the dictionary lookup below would throw for a missing key.
			activityIndex = -1;
		}
		
		// place backer
		if(activityIndex != -1) {
			GameObject puzzleButtonGO = GameObject.Find(mButtonDictionary[activityIndex]);
			// Parenting the backer to the button makes it follow the button as the list scrolls;
			// it sits one unit further along z.
			backer.transform.parent = puzzleButtonGO.transform;
			backer.transform.position = puzzleButtonGO.transform.position + new Vector3(0,0,1);
		}
		
		
		// register input delegates
		foreach(KeyValuePair<int, string> pair in mButtonDictionary) {
			// GameObject.Find returns null for a missing or inactive object, so every named button
			// must be active here or the next line throws.
			GameObject goButton = GameObject.Find(pair.Value);
			goButton.GetComponent<UIButton>().AddInputDelegate(BackerPlacer);
		}
		
		Debug.Log("Scrol to: " + scrollIndex);
		
		if(GlobalChecks.IsOnIpad())
			mOnIpad = true;
		else
			mOnIpad = false;
		
		startTime = Time.time;
	}
	
	void BackerPlacer(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			GameObject button = ptr.targetObj.gameObject;
			backer.transform.parent = button.transform;
			backer.transform.position = button.transform.position + new Vector3(0,0,1);
		}	
	}
	
	// Update is called once per frame
	void Update () {
		if(!scrolled) {
			// Runs on the first Update rather than in Start; the flag limits it to a single
			// scroll.
			UIScrollList scrollList = GameObject.Find("GameScrollList").GetComponent<UIScrollList>();
			scrollList.ScrollToItem(scrollIndex, 0);
			scrolled = true;
		}
	}
	
	// Puzzle ------------------------------------
	public void LoadPuzzle1()
	{
		OnLevelLoad(0, "puzzle");
		PlayerPrefs.SetInt("PuzzleIndex", 0);
		UnloadCoroutine.SwitchScene("Puzzle(1.5)-Puzzle1");
	}
	
	public void LoadPuzzle2()
	{
		OnLevelLoad(1, "puzzle");
		PlayerPrefs.SetInt("PuzzleIndex", 1);
		UnloadCoroutine.SwitchScene("Puzzle(1.5)-Puzzle2");
	}
	
	public void LoadPuzzle3()
	{
		OnLevelLoad(2, "puzzle");
		PlayerPrefs.SetInt("PuzzleIndex", 2);
		UnloadCoroutine.SwitchScene("Puzzle(1.5)-Puzzle3");
	}
	
	public void LoadPuzzle4()
	{
		OnLevelLoad(3, "puzzle");
		PlayerPrefs.SetInt("PuzzleIndex", 3);
		UnloadCoroutine.SwitchScene("Puzzle(1.5)-Puzzle4");
	}
	
	public void LoadPuzzle5()
	{
		OnLevelLoad(4, "puzzle");
		PlayerPrefs.SetInt("PuzzleIndex", 4);
		UnloadCoroutine.SwitchScene("Puzzle(1.5)-Puzzle5");
	}
	
	public void LoadPuzzle6()
	{
		OnLevelLoad(5, "puzzle");
		PlayerPrefs.SetInt("PuzzleIndex", 5);
		UnloadCoroutine.SwitchScene("Puzzle(1.5)-Puzzle6");
	}
	
	// Coloring ------------------------------------
	
	private void LoadTexture(int index)
	{
		PlayerPrefs.SetInt("ColoringIndex", index);
		// Index 2 gives Art/Coloring/2_test on a low-memory device and Art/Coloring/2_sml
		// otherwise. A missing resource leaves the texture null.
		string path = "Art/Coloring/" + index;
		
		if(StoryPlayer.IsLowMemoryDevice()) {
			path += "_test";
		} else {
			path += "_sml";
		}
		
		ColoringForgroundImage.Texture = Resources.Load(path) as Texture2D;
	}
	
	IEnumerator LoadColoring(int index)
	{
		yield return StartCoroutine(CanvasLoader.PreLoadCanvas(index));
		
		if(mOnIpad) {
			UnloadCoroutine.SwitchScene("Coloring");
		} else {
			UnloadCoroutine.SwitchScene("Coloring_Iphone");
		}
		// load after switch to background
		LoadTexture(index);
	}
	
	/// <summary>
	/// Activity indices 6–11 map to coloring indices 0–5, that is, the activity index minus 6.
	/// </summary>
	public void LoadColoring1()
	{
		OnLevelLoad(6, "coloring");
		StartCoroutine(LoadColoring(0));
	}
	
	public void LoadColoring2()
	{
		OnLevelLoad(7, "coloring");
		StartCoroutine(LoadColoring(1));
	}
	
	public void LoadColoring3()
	{
		OnLevelLoad(8, "coloring");
		StartCoroutine(LoadColoring(2));
	}
	
	public void LoadColoring4()
	{
		OnLevelLoad(9, "coloring");
		StartCoroutine(LoadColoring(3));
	}
	
	public void LoadColoring5()
	{
		OnLevelLoad(10, "coloring");
		StartCoroutine(LoadColoring(4));
	}
	
	public void LoadColoring6()
	{
		OnLevelLoad(11, "coloring");
		StartCoroutine(LoadColoring(5));
	}
	
	public void LoadMatching()
	{
		OnLevelLoad(12, "matching");
		UnloadCoroutine.SwitchScene("MatchGame");
	}
	
	public void LoadDory()
	{
		OnLevelLoad(13, "whale_chat");
		UnloadCoroutine.SwitchScene("WhaleTranslator");
	}
	
	private void OnLevelLoad(int activityIndex, string activityName)
	{
		// The elapsed time counts seconds since this menu's Start, so a selection made 12.5 s
		// after opening logs 12.5 under "menu".
		PlayerPrefs.SetInt("ActivityIndex", activityIndex);
		Analytics.DMOAnalyticsTimedEvent("menu", Time.time - startTime);
		Analytics.DMOAnalyticsNavigationAction("activity_selection_menu", "launch_activity_" + activityName);
	}
}
