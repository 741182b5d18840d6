/*
 * Loads each scene's story text and word timings from text resources when it starts, then shows
 * the chosen scene's text as one pooled sprite per character, parented to this object. GatherIn
 * picks a scene and builds the letters, and Update then steps the TextManagerState machine: it
 * fades the shared normal material's alpha in and out and, while timingActive, moves a highlighted
 * word forward each time the audio clip position passes the next timing entry. When a scene has a
 * second text and nothing forces it, FLOCKOUT loops back to GATHERIN through ChangeText, which
 * reuses the visible letters for that text and switches to the second timing list. ForceAllText,
 * and scenes or read modes that force all text, show both texts at once with no highlighting.
 * Letters that leave the display are deactivated and returned to CharacterPool, which Start
 * pre-fills.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

public class TextManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before the first Start and after
    /// destruction.
    /// </summary>
    public static TextManager instance;

    /// <summary>
    /// One parsed line of the story text file; the array slot is the scene number.
    /// </summary>
    private struct TextData
    {
        /// <summary>
        /// Seconds counted down in DELAY1 before the letters start gathering in.
        /// </summary>
        public float delay1;
        /// <summary>
        /// Seconds the first text stays in DELAY2 before it swaps to text2; -1 when the line has no
        /// second text, which keeps DELAY2 waiting until FlockOut is called.
        /// </summary>
        public float delay2;
		/// <summary>
		/// Only x and y are used in Update; the z position there comes from the camera instead.
		/// </summary>
		public Vector3 displayPos;
		public Vector3 startPos;
        public string text1;
        public string text2;
	}
	
	/// <summary>
	/// Audio clip times in seconds, one entry per highlight step; timinglist drives text1 and
	/// timinglist2 drives text2.
	/// </summary>
	private struct TimingData
	{
		public List< float > timinglist;
		public List< float > timinglist2;
	}
	
	public GameObject character_ipad;
	public GameObject character_iphone;
	private GameObject character;
	
	/// <summary>
	/// Vertical step taken for each '#' in the text; Start raises it to 0.165 on devices that are
	/// not iPads.
	/// </summary>
	float characterHeight = 0.145f;
	
	private float delayTimer1 = 0.0f;
	private float delayTimer2 = 0.0f;
	/// <summary>
	/// Shared countdown for both GATHERIN and FLOCKOUT; whoever enters those states must reset it
	/// first.
	/// </summary>
	private float gatherTimer = 0.0f;
	
	public float delayTime 				= 1.0f;
	public float gatherTime 				= 2.0f;
	public float secondFlockOutTime 		= 0.25f;
	public float secondFlockInTime 			= 0.5f;
	public int CharacterPoolStartAmount = 220;
	
	/// <summary>
	/// Inactive letter objects. Used letters stay children of this transform after DestroyText, so
	/// the pool and the child list overlap.
	/// </summary>
	private List<GameObject> CharacterPool = new List<GameObject>();
	
	
	/// <summary>
	/// Letters of the current text in reading order, spaces included but '#' excluded; the
	/// highlight indices point into this list.
	/// </summary>
	private List<SpriteText> CurrentText = new List<SpriteText>();
	
	public Material textMatNormal;
	public Material textMatHighlight;
	
	private Color regularTextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	private Color highlightTextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	private string flockText1 = null;
	private string flockText2 = null;
		
	/// <summary>
	/// True once the second text has replaced the first; it switches GATHERIN to the short
	/// secondFlockInTime fade.
	/// </summary>
	private bool finishedWithText1 = false;
		
	public TextManagerState State {get; private set;}
	
	TextAsset storyText;
	
	private System.IO.StringReader reader;
	
	private static TextData[] textData;
	
	/// <summary>
	/// Records whether the last CreateText was a forced all-text build; a forced build blocks the
	/// timed switch in DELAY2 and FLOCKOUT.
	/// </summary>
	private bool forced = false;
	
	static TimingData[] timingData;
	
	private TextAsset timingDataText;
	
	/// <summary>
	/// Counts down to the next random jitter refresh, which happens every 0.033 s.
	/// </summary>
	private float bumpTimer 	= 0.0f;
	/// <summary>
	/// Highlighted letters are CurrentText[highlightStart] up to, but not including,
	/// CurrentText[highlightEnd].
	/// </summary>
	private int highlightStart 	= 0;
	private int highlightEnd   	= 0;
	/// <summary>
	/// wordIndex is the entry in the active timing list to wait for; timingIndex 0 selects
	/// timinglist and 1 selects timinglist2.
	/// </summary>
	private int wordIndex 		= 0;
	private int timingIndex 	= 0;
	
	private bool timingActive 	= false;
	
	private int currentIndex 	= 0;
		
	public enum TextManagerState
	{
		START,
		DELAY1,
		GATHERIN,
		DELAY2,
		FLOCKOUT,
		DESTROY,
		
		FINISH
	}
	
	/// <summary>
	/// Depends on textData being filled by Start. An out-of-range scene logs an error and returns
	/// 0.
	/// </summary>
	public static float GetInitialTextDelayForScene(int scene) {
		if (scene >= 0 && scene < textData.Length) {
			return textData[scene].delay1;
		}
		Debug.LogError("failed to find text delay timing for scene " + scene);
		return 0;
	}
	
    // Use this for initialization
    public void Start()
	{
		// Chooses the letter prefab and the line height for the device.
		if(GlobalChecks.IsOnIpad())
		{
			character = character_ipad;
		}
		else
		{
			character = character_iphone;
			characterHeight = 0.165f;
		}
		
		instance = this;	
		
		State = TextManagerState.START;
		
		if(GlobalChecks.IsOnIpad())
		{
			storyText = (TextAsset)Resources.Load("StoryText/EnglishIPAD", typeof(TextAsset));
		}
		else
		{
			storyText = (TextAsset)Resources.Load("StoryText/EnglishIPHONE", typeof(TextAsset));
		}
		
		reader = new System.IO.StringReader(storyText.ToString());
	
		// Each line of the story file fills the next scene slot, so line order is scene order; a
		// file with more lines than Globals.NumberOfScenes throws IndexOutOfRangeException.
		textData = new TextData[Globals.NumberOfScenes];
		
		// Timing init
		timingData = new TimingData[Globals.NumberOfScenes];
		for(int i = 0 ; i < timingData.Length ; ++i)
		{
			timingData[i].timinglist 	= new List<float>();
			timingData[i].timinglist2 	= new List<float>();
		}
		// end of timing init
		
		string line;
		
		int index = 0;
		
		if (reader == null) {
			
			if(GlobalChecks.IsOnIpad())
			{ 
				Debug.Log("StoryText/EnglishIPAD.txt not found or not readable");
			}
			else
			{
				Debug.Log("StoryText/EnglishIPHONE.txt not found or not readable");
			}
		}
		else
		{
			if(GlobalChecks.IsOnIpad())
			{ 
				Debug.Log("StoryText/EnglishIPAD.txt");
			}
			else
			{
				Debug.Log("StoryText/EnglishIPHONE.txt");
			}
		
			while ((line = reader.ReadLine()) != null)
			{
				// Fields are separated by '|': 0 is delay1, 1-3 the iPhone display position, 4-6
				// the start position, 7-9 the iPad display position, 10 text1, and optionally 11
				// delay2 and 12 text2. Invariant culture makes '.' the decimal separator whatever
				// the device locale is.
				string[] temp = line.Split('|');
				
				textData[index].delay1 = float.Parse(temp[0], CultureInfo.InvariantCulture);
				
				if(GlobalChecks.IsOnIpad())
				{
					textData[index].displayPos = new Vector3(float.Parse(temp[7], CultureInfo.InvariantCulture), float.Parse(temp[8], CultureInfo.InvariantCulture), float.Parse(temp[9], CultureInfo.InvariantCulture));
				}
				else
				{
					textData[index].displayPos = new Vector3(float.Parse(temp[1], CultureInfo.InvariantCulture), float.Parse(temp[2], CultureInfo.InvariantCulture), float.Parse(temp[3], CultureInfo.InvariantCulture));
				}
				
				textData[index].startPos = new Vector3(float.Parse(temp[4], CultureInfo.InvariantCulture), float.Parse(temp[5], CultureInfo.InvariantCulture), float.Parse(temp[6], CultureInfo.InvariantCulture));
			
				textData[index].text1 = temp[10];
				// A twelfth field means a second text follows; without one, delay2 becomes -1 and
				// text2 an empty string.
				if (temp.Length > 11)
				{
					textData[index].delay2 = float.Parse(temp[11], CultureInfo.InvariantCulture);
					textData[index].text2 = temp[12];
				}
				else
				{
					textData[index].delay2 = -1;
					textData[index].text2 = string.Empty;
				}
				
				index++;
			}
		}
		
		// Timing settup
		timingDataText 		= (TextAsset)Resources.Load("StoryHighlightTiming/English", typeof(TextAsset));
		reader 				= new System.IO.StringReader(timingDataText.ToString());
		index 				= 0;
		
		if (reader == null) {
			Debug.Log("StoryHighlightTiming/English.txt not found or not readable");
		}
		else
		{
			string line2;
			// Each line holds one scene's timings. Its '|' segments are space-separated lists of
			// seconds: the first segment goes to timinglist and every later segment is appended to
			// timinglist2. For example "0.4 1.1 2.0|0.3 0.9" gives three times for text1 and two
			// for text2. A doubled or trailing space yields an empty token, which float.Parse
			// rejects with a FormatException.
			while((line2 = reader.ReadLine()) != null)
			{
				string[] 	lines 		= line2.Split('|');
				
				int segmentIndex 	= 0;
				foreach(string timingLines in lines)
				{
					string[] timings = timingLines.Split(' ');
					for(int k = 0 ; k < timings.Length ; ++k)
					{
						if(segmentIndex == 0)
						{
							timingData[index].timinglist.Add(float.Parse(timings[k], CultureInfo.InvariantCulture));
						}
						else
						{
							timingData[index].timinglist2.Add(float.Parse(timings[k], CultureInfo.InvariantCulture));
						}
					}
					
					
					segmentIndex++;
				}
			
				index++;
			}
		}
		
		// end of timing settup
		
		// Charater Pool
		for(int i = 0 ; i < CharacterPoolStartAmount ; ++i)
		{
			GameObject character1 = Instantiate(character, new Vector3(), Quaternion.identity) as GameObject;
			character1.SetActive(false);
			CharacterPool.Add(character1);
		}
		
    }
	
	void OnDestroy()
	{
		instance = null;
	}
	
	public bool HighlightingFinished()
	{
		return !timingActive;
	}
	
	public bool TextWasForced()
	{
		return forced;
	}
	
	
	/// <summary>
	/// Moves the highlight one word forward: it restores the old range to the normal material and
	/// colour, skips the separating space, and highlights characters up to the next space or the
	/// end of CurrentText. The last entry of a timing list never advances the highlight, so a list
	/// of n times highlights at most n-1 words.
	/// </summary>
	private void HighlightNextWord()
	{
		if(StoryPlayer.ReadType == StoryPlayer.ReadMode.READITMYSELF)
		{
			return;
		}
		
		// When the first list is used up, timing stays active if a second list exists, so DELAY2
		// can still count down toward the switch, and ChangeText later moves to list 1.
		if(timingIndex == 0 && wordIndex >= timingData[currentIndex].timinglist.Count - 1)
		{
			if(timingData[currentIndex].timinglist2.Count < 1)
			{
				timingActive = false;
			}
			
			return;
		}
		else if(timingIndex == 1 && wordIndex >= timingData[currentIndex].timinglist2.Count - 1)
		{
			timingActive = false;
			return;
		}
		
		wordIndex++;
		
		// Set the first character off to not highlighted
		while(highlightStart < highlightEnd)
		{
			CurrentText[highlightStart].GetComponent<Renderer>().material	= textMatNormal;
			CurrentText[highlightStart++].Color 							= regularTextColor;
		}
				
		// Set next character to not highlighted
		if(highlightStart > 0 && highlightStart < (CurrentText.Count - 1))
		{	
			highlightStart++;
		}
		
		highlightEnd = highlightStart;
		
		// Highlight next word by jumping to non-space boundaries
		while(highlightEnd < CurrentText.Count && CurrentText[highlightEnd].Text != " ")
		{
					
			CurrentText[highlightEnd].GetComponent<Renderer>().material 	= textMatHighlight;
			CurrentText[highlightEnd++].Color 								= highlightTextColor;
		}
	}
	 
    // Update is called once per frame
    void Update()
	{
		// Nothing is placed or animated while no main camera exists.
		if(null == Camera.main)	
			return;
		
		// Position of the text
		Vector3 pos 		= Camera.main.transform.position;
		// The text block sits 36 units in front of the camera, at the scene's display x and y.
		pos.z 				+= 36;
		pos.x 				= textData[currentIndex].displayPos.x;
		pos.y 				= textData[currentIndex].displayPos.y;
		transform.localPosition 	= pos;
	
		Vector3 finalPos 	= pos;
		
		// START waits for GatherIn.
		if (State == TextManagerState.START)
		{
			return;
		}
		
		// When DELAY1 runs out, control falls through into GATHERIN in the same frame.
		if (State == TextManagerState.DELAY1)
		{
			delayTimer1 -= Time.deltaTime;
			if (delayTimer1 > 0)
			{
				return;
			}
			
			State = TextManagerState.GATHERIN;
 			
			bumpTimer = 0;
		}
		
		// Timing based on audio syncing
		if(timingActive)
		{
			if(timingIndex == 0 && AudioManagerScript.currentClipPositionSeconds() > timingData[currentIndex].timinglist[wordIndex])
			{
				HighlightNextWord();
			}
			
			// end of first set of timings
			if(timingIndex == 1 && AudioManagerScript.currentClipPositionSeconds() > timingData[currentIndex].timinglist2[wordIndex])
			{
				HighlightNextWord();
			}		
		}
		
		// end of timing
		
		if (State == TextManagerState.GATHERIN)
		{
			
			gatherTimer -= Time.deltaTime;
			
			bumpTimer 	-= Time.deltaTime;
			
			// Fraction of the gather time that has passed; for example gatherTime 2 and
			// gatherTimer 1.5 give 0.25. It drives the fade-in of the shared textMatNormal, which
			// every non-highlighted letter uses.
			float alphaColor = (gatherTime - gatherTimer) / gatherTime;
			
			if (alphaColor <= 0)
			{
				alphaColor = 0;
			}
			
			// The second text keeps full material alpha and measures its progress against
			// secondFlockInTime.
			if (finishedWithText1)
			{
				alphaColor = (secondFlockInTime - gatherTimer) / secondFlockInTime;
				transform.localPosition = finalPos;
				
				Color col = new Color(0.5f, 0.5f, 0.5f, 1);
				textMatNormal.color = col;
			}
			else
			{
				transform.localPosition = Vector3.Lerp(textData[currentIndex].startPos, finalPos, Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0, 1, alphaColor)));
				transform.localPosition = finalPos;
				
				Color col = new Color(0.5f, 0.5f, 0.5f, alphaColor);
				textMatNormal.color = col;
			}
			
			
			for(int i = 0 ; i < transform.GetChildCount() ; ++i)
			{
				GameObject letter = transform.GetChild(i).gameObject;
				SpriteText spriteText = letter.GetComponent<SpriteText>();
				
				if (finishedWithText1 == true)
				{
					letter.transform.localPosition = spriteText.TargetPos;
				}
				else
				{
					letter.transform.localPosition = Vector3.Lerp(spriteText.StartPos, spriteText.TargetPos, Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0, 1, alphaColor)));
				}
				
				
				
				// Jitter is redrawn when bumpTimer expires and on the final frame, where
				// randomFactor 0 clears it. Its size shrinks as the fade goes on: at alphaColor
				// 0.5 each axis gets up to ±0.125. For the second text the bump shrinks by 0.01
				// and the flutter uses fixed ranges.
				if (bumpTimer <= 0 || gatherTimer <= 0)
				{
					float randomFactor = (1 - alphaColor) * 0.25f;
					
					if (gatherTimer <= 0)
					{
						randomFactor = 0;
					}
					if (finishedWithText1 == true)
					{
						randomFactor *= 0.01f;
					}
					
					spriteText.BumpVector = new Vector3(UnityEngine.Random.Range(-randomFactor, randomFactor), 
													 UnityEngine.Random.Range(-randomFactor, randomFactor), 
													 UnityEngine.Random.Range(-randomFactor, randomFactor));
					
					spriteText.flutterRotation = (1 - alphaColor) * UnityEngine.Random.Range(-75f, 75f);
					spriteText.flutterScale = 1 + (1 - alphaColor) * UnityEngine.Random.Range(-0.25f, 0.25f);
					
					if (finishedWithText1 == true)
					{
						spriteText.flutterScale = 1 + UnityEngine.Random.Range(-0.1f, 0.1f);
						spriteText.flutterRotation = UnityEngine.Random.Range(-35f, 35f);
					}
				}
				
				letter.transform.localPosition += spriteText.BumpVector;
					
				// Once gathering ends the letters return to rest rotation and scale.
				if (gatherTimer <= 0)
				{
					spriteText.flutterRotation = 0;
					spriteText.flutterScale = 1;
				}
				letter.transform.localPosition = spriteText.TargetPos;
			}
			
			if (bumpTimer <= 0)
			{
				bumpTimer = 0.033f;
			}
			
			// After the timer runs out, control falls through into DELAY2 in the same frame.
			if (gatherTimer > 0)
			{
				return;
			}
			
			State = TextManagerState.DELAY2;
		}
		
		// DELAY2 waits here until FlockOut is called if there is no second text, the scene forces
		// all text, the text was forced, or highlighting has stopped. Otherwise it counts down
		// delay2 and then starts the short fade-out before text2.
		if (State == TextManagerState.DELAY2)
		{
			if (delayTimer2 == -1 || StoryPlayer.CurrentSceneShouldForceAllText() == true)
			{
				return;
			}
			
			if (forced == true)
			{
				return;
			}
			
			if(!timingActive)
			{
				return;
			}
			
			delayTimer2 -= Time.deltaTime;
			
			if (delayTimer2 > 0)
			{
				return;
			}
			gatherTimer = secondFlockOutTime;
			State = TextManagerState.FLOCKOUT;
		}
		
		if (State == TextManagerState.FLOCKOUT)
		{
			gatherTimer 	-= Time.deltaTime;
			bumpTimer 		-= Time.deltaTime;
			
			// Progress is measured against gatherTime after FlockOut, and against
			// secondFlockOutTime on the timed switch to text2; the material alpha runs from 1 down
			// to 0.
			float alphaColor 	= (gatherTime - gatherTimer) / gatherTime;
			float scale 		= 1;
			
			if (delayTimer2 != -1 && finishedWithText1 == false)
			{
				alphaColor 		= (secondFlockOutTime - gatherTimer) / secondFlockOutTime;
				transform.localPosition 	= finalPos;
				
				Color col = new Color(0.5f, 0.5f, 0.5f, 1 - alphaColor);
				textMatNormal.color = col;
			}
			else
			{
				transform.localPosition = Vector3.Lerp(finalPos, textData[currentIndex].startPos, Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0, scale, alphaColor)));
				transform.localPosition = finalPos;
				
				Color col = new Color(0.5f, 0.5f, 0.5f, 1 - alphaColor);
				textMatNormal.color = col;
			}
			
			
			
			for(int i = 0 ; i < transform.GetChildCount() ; ++i)
			{
				GameObject letter = transform.GetChild(i).gameObject;
				SpriteText spriteText = letter.GetComponent<SpriteText>();
				
				if (delayTimer2 != -1 && finishedWithText1 == false)
				{
					letter.transform.localPosition = spriteText.TargetPos;
				}
				else
				{
					letter.transform.localPosition = Vector3.Lerp(spriteText.TargetPos, spriteText.StartPos, Mathf.SmoothStep(0, scale, Mathf.SmoothStep(0, scale, alphaColor)));
				}
				
				
				// Jitter grows as the fade-out goes on (alphaColor * 0.25) and is cleared on the
				// final frame.
				if (bumpTimer <= 0 || gatherTimer <= 0)
				{
					float randomFactor = alphaColor * 0.25f;
				
					if (gatherTimer <= 0)
					{
						randomFactor = 0;
					}
					if (delayTimer2 != -1 && finishedWithText1 == false)
					{
						randomFactor *= 0.01f;
					}
					spriteText.BumpVector = new Vector3(UnityEngine.Random.Range(-randomFactor, randomFactor), 
																	 UnityEngine.Random.Range(-randomFactor, randomFactor), 
																	 UnityEngine.Random.Range(-randomFactor, randomFactor));
					spriteText.flutterRotation = alphaColor * UnityEngine.Random.Range(-75f, 75f);
					spriteText.flutterScale = 1 + alphaColor * UnityEngine.Random.Range(-0.25f, 0.25f);
					
					if (delayTimer2 != -1 && finishedWithText1 == false)
					{
						spriteText.flutterScale = 1 + UnityEngine.Random.Range(-0.1f, 0.1f);
						spriteText.flutterRotation = UnityEngine.Random.Range(-35f, 35f);
					}
				}
				
				letter.transform.localPosition += spriteText.BumpVector;
					
				if (gatherTimer <= 0)
				{
					spriteText.flutterRotation = 0;
					spriteText.flutterScale = 1;
				}
				letter.transform.localPosition = spriteText.TargetPos;
			}
			
			if (gatherTimer > 0)
			{
				return;
			}
			
			
			// After the timed fade-out of text1, delayTimer2 is set to -1 so this path runs only
			// once. ChangeText then rebuilds the letters for text2, and the state returns to
			// GATHERIN.
			if (delayTimer2 != -1 && finishedWithText1 == false && forced == false && timingActive == true)
			{
				
				gatherTimer = secondFlockInTime;
				State = TextManagerState.GATHERIN;
				
				delayTimer2 = -1;
				
				finishedWithText1 = true;
				ChangeText();
				
				return;
			}
			
			State = TextManagerState.DESTROY;
		}
		
		// DESTROY returns the letters to the pool, and FINISH stays idle until the next GatherIn.
		if (State == TextManagerState.DESTROY)
		{
			DestroyText();
			State = TextManagerState.FINISH;
		}
	}
	
	// Destroy and add to pool of characters
	public void DestroyText()
	{
		// Pooled letters stay children here, so Contains keeps a letter from entering the pool
		// twice.
		for (int i = 0; i < transform.GetChildCount(); ++i)
		{
			GameObject text = transform.GetChild(i).gameObject;
			text.SetActive(false);
			
			// Add to pool
			if(!CharacterPool.Contains(text))
				CharacterPool.Add(text);
		}
		
		
	}
	
	/// <summary>
	/// Ends audio-synced highlighting and puts the highlighted range back to normal.
	/// </summary>
	public void StopPlaying()
	{
		timingActive 		= false;
		
		// Set the highlighted back to not-highlighted
		while(highlightStart < highlightEnd)
		{
			CurrentText[highlightStart].GetComponent<Renderer>().material	= textMatNormal;
			CurrentText[highlightStart++].Color 							= regularTextColor;
		}
		
	}
	
	private void CreateText(bool forceAll)
	{
		forced = forceAll;
		
		// Returns every current letter to the pool before building the new ones.
		DestroyText();
		
		CurrentText.Clear();
		
		// Highlighting starts again from the first word of timinglist.
		highlightStart 	= highlightEnd = wordIndex = timingIndex = 0;
		
		float width 	= 0;
		float height 	= 0;
		
		
		string text = string.Empty;
		if (StoryPlayer.CurrentSceneShouldForceAllText() || forceAll || StoryPlayer.ReadType == StoryPlayer.ReadMode.READITMYSELF)
		{				
			// Each '#' starts a new line, so "##" leaves one blank line between the two texts. The
			// repositioning coroutine only runs when a second text exists, because only then can
			// the block reach past the bottom of the screen.
			text 	= flockText1 + "##" + flockText2;
			
			if (flockText2.Length > 0)
			{
				StartCoroutine(UpdateTextPosition());
			}
		}
		else
		{
			if (finishedWithText1 == false)
			{
				text 	= flockText1;
			}
			else
			{
				text 	= flockText2;
			}
		}
		
		{
			// Add text block pools
			
			foreach (char currentText in text)
			{
				// '#' produces no letter; it resets x and moves down one characterHeight.
				if (currentText == '#')
				{
					width = 0;
					height -= characterHeight;
				}
				else
				{
					GameObject letter;
					
					// Takes pooled letters from the front of the pool, and instantiates only when
					// the pool is empty.
					if(CharacterPool.Count > 0)
					{
						letter = CharacterPool[0];
						CharacterPool.RemoveAt(0);
						
						letter.SetActive(true);
						letter.transform.position = new Vector3(transform.localPosition.x + width, transform.localPosition.y + height, transform.localPosition.z);
					}
					else
					{
						letter = Instantiate(character, new Vector3(transform.localPosition.x + width, transform.localPosition.y + height, transform.localPosition.z), Quaternion.identity) as GameObject;
					}
					
					letter.transform.localScale = Vector3.one;
				
					SpriteText spriteText = letter.GetComponent<SpriteText>();
					
					spriteText.Text = currentText.ToString();
					
					
					// Advances x by this glyph's width, so letters are laid out left to right.
					width += spriteText.GetWidth (spriteText.Text);
					
					
					// Parented first, so that TargetPos is stored in this object's local space.
					letter.transform.parent = transform;
					spriteText.TargetPos = letter.transform.localPosition;
					
					spriteText.Color = regularTextColor;
					spriteText.GetComponent<Renderer>().material	= textMatNormal;
					
					CurrentText.Add(spriteText);
					
					
					Vector3 startPosVec = new Vector3(spriteText.TargetPos.x + UnityEngine.Random.Range(-0.4f, 0.8f),
						spriteText.TargetPos.y + UnityEngine.Random.Range(-0.4f, 0.1f),
						spriteText.TargetPos.z + UnityEngine.Random.Range(-2.0f, 2.0f));
					
					letter.transform.localPosition	= startPosVec;
					spriteText.StartPos		= letter.transform.localPosition;
					
					float delta							= 0.2f;
					spriteText.BumpVector 			= new Vector3(UnityEngine.Random.Range(-delta, delta), 
									 							  UnityEngine.Random.Range(-delta, delta), 
									 							  UnityEngine.Random.Range(-delta, delta));
					
					
					// Ends with the letter at its target and StartPos equal to TargetPos, so the
					// gather-in Lerp keeps it in place.
					letter.transform.localPosition	= spriteText.TargetPos;
					spriteText.StartPos		= spriteText.TargetPos;
				}
			}
		}
		gatherTimer = gatherTime;
		
		// The material starts fully transparent, and GATHERIN fades it in.
		Color col = new Color(1, 1, 1, 0);
		textMatNormal.color = col;
		
		// Audio-synced highlighting runs only in normal narrated reading.
		if (StoryPlayer.CurrentSceneShouldForceAllText() == true || forceAll == true || StoryPlayer.ReadType == StoryPlayer.ReadMode.READITMYSELF)
		{
			timingActive 	= false;
		}
		else
		{
			timingActive 	= true;
		}
	}
				
	/// <summary>
	/// Turns the first text's letters into the second text. Visible children are reused in order:
	/// each gets the next text2 character, a TargetPos from the running line layout, and its
	/// current spot as StartPos. A '#' also uses up a child, which is pooled. Children beyond
	/// text2's length are pooled, and a longer text2 gets newly instantiated letters. For example,
	/// with 10 letters and "Hi#yo", children 0,1 become H,i, child 2 is pooled for '#', 3,4 become
	/// y,o, and 5-9 are pooled.
	/// </summary>
	public void ChangeText()
	{
		float width 	= 0;
		float height 	= 0;
		
		
		int index 		= 0;
		
		highlightStart 	= highlightEnd = 0;
		// Highlighting now follows timinglist2.
		timingIndex 	= 1;
		wordIndex 		= 0;
		
		CurrentText.Clear();
		
		for (int i = 0; i < transform.GetChildCount(); ++i)
		{
			GameObject text = transform.GetChild(i).gameObject;
			
			// Skips pooled letters that are still children of this transform.
			if(!text.active)
				continue;
			
			if (index >= flockText2.Length)
			{
				text.SetActive(false);
				// Add to pool
				if(!CharacterPool.Contains(text))
					CharacterPool.Add(text);
			}
			else
			{
				text.transform.localScale = Vector3.one;
				if (flockText2[index] == '#')
				{
					width = 0;
					height -= characterHeight;
					index++;
					
					text.SetActive(false);
					
					// Add to pool
					if(!CharacterPool.Contains(text))
						CharacterPool.Add(text);
				}
				else
				{
					SpriteText spriteText 					= text.GetComponent<SpriteText>();
					spriteText.Text 						= flockText2[index].ToString();
					
					spriteText.TargetPos				= new Vector3(width, height, 0);
					spriteText.StartPos 				= text.transform.localPosition;
					spriteText.Color 						= regularTextColor;
					spriteText.GetComponent<Renderer>().material	= textMatNormal;
					CurrentText.Add(spriteText);
					
					width 								+= spriteText.GetWidth(flockText2[index].ToString());
					
					index++;
				}
					
				
			}
		}
		
		// Add text block make new
		if(flockText2 != null)
		{
			while(index < flockText2.Length)
			{
				if (flockText2[index] == '#')
				{
					width = 0;
					height -= characterHeight;
					index++;
				}
				else
				{
					GameObject letter 		= Instantiate(character, new Vector3(transform.localPosition.x + width, 
																			transform.localPosition.y + height, 
																			transform.localPosition.z), Quaternion.identity) as GameObject;
					
					SpriteText spriteText 	= letter.GetComponent<SpriteText>();
					
					spriteText.Text 		= flockText2[index].ToString();
					
					
					width 					+= spriteText.GetWidth(spriteText.Text);
					
					letter.transform.parent 	= transform;
					spriteText.TargetPos =  letter.transform.localPosition;
					
					
					Vector3 startPosVec = new Vector3(spriteText.TargetPos.x + UnityEngine.Random.Range(-0.4f, 0.8f),
											spriteText.TargetPos.y + UnityEngine.Random.Range(-0.4f, 0.1f),
											spriteText.TargetPos.z + UnityEngine.Random.Range(-2.0f, 2.0f));
					
					letter.transform.localPosition	= startPosVec;
					spriteText.StartPos		= letter.transform.localPosition;
					
					spriteText.Color = regularTextColor;
					spriteText.GetComponent<Renderer>().material = textMatNormal;
					CurrentText.Add(spriteText);
					
					index++;
				}
			}
		}
		// Sets the short fade-in that GATHERIN runs for the second text.
		gatherTimer = secondFlockInTime;
		
		Color col = new Color(1, 1, 1, 0);
		textMatNormal.color = col;
		
		timingActive 	= true;
	}
	
	/// <summary>
	/// Starts a scene's text. A scene without a story line has a null text1, so the call returns
	/// after setting currentIndex and leaves the state unchanged. Otherwise the letters are built
	/// at once but stay invisible until the fade-in after DELAY1.
	/// </summary>
	public void GatherIn(int index)
	{
		currentIndex = index;
		
		if (textData[index].text1 == null)
		{
			return;
		}
		
		Vector3 pos = textData[index].displayPos;
		transform.localPosition = pos;
		
		flockText1 = textData[index].text1;
		flockText2 = textData[index].text2;
		
		delayTimer1 = textData[index].delay1;
		delayTimer2 = textData[index].delay2;
		
		
		State = TextManagerState.DELAY1;
		finishedWithText1 = false;
		CreateText(false);
	}
	
	
	/// <summary>
	/// Starts a fade-out over the full gatherTime.
	/// </summary>
	public void FlockOut()
	{
		gatherTimer = gatherTime;
		State = TextManagerState.FLOCKOUT;
	}
	
	/// <summary>
	/// Stops highlighting and restores every letter to normal. Only when the scene has second-text
	/// timings and no forced build has happened yet does it rebuild with both texts and replay the
	/// gather-in.
	/// </summary>
	public void ForceAllText()
	{
		timingActive = false;
		
		highlightStart 	= 0;
		highlightEnd 	= 0;
		wordIndex 		= 0;
		timingIndex 	= 0;
		
		
		foreach (SpriteText current in CurrentText)
		{
			current.GetComponent<Renderer>().material	= textMatNormal;
			current.Color 							= regularTextColor;
		}
		
		if(timingData[currentIndex].timinglist2.Count > 0)
		{
			if(forced == false)
			{
				State = TextManagerState.GATHERIN;
				CreateText(true);
			}
		}
	
	}
	
	/// <summary>
	/// Waits one frame so the letters are in place, then treats the last letter as the lowest. If
	/// it lies below the screen, every TargetPos moves by the world offset that puts it 65 pixels
	/// above the bottom, and StartPos follows one second later.
	/// </summary>
	private IEnumerator UpdateTextPosition()
	{		
		yield return null;
		
		Vector3 lowestPos 			= CurrentText[CurrentText.Count - 1].transform.position;

		Vector3 lowestPosOnScreen 	= Camera.main.WorldToScreenPoint(lowestPos);
		
		// Check if bottom screen
		if (lowestPosOnScreen.y < 0)
		{
			Vector3 desiredPos = lowestPosOnScreen;
			// Keeping the screen-point depth means the converted world point stays at the letter's
			// distance from the camera.
			desiredPos.y 			= 65;
			Vector3 bottomLinePos 	= Camera.main.ScreenToWorldPoint(desiredPos);
			
			Vector3 deltaPos 		= bottomLinePos - lowestPos;
			
			foreach (SpriteText st in CurrentText)
			{
				st.TargetPos += deltaPos;
			}
			
			yield return new WaitForSeconds(1);
			
			foreach (SpriteText st in CurrentText)
			{
				st.StartPos += deltaPos;
			}
		}
	}
}
