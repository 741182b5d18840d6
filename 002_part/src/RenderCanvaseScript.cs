/*
 * Turns touches into painting by moving a pool of 400 quads, on the layer named forDrawCamera,
 * along each finger's path every frame. Start builds the pool, sets the brush size and begins an
 * erase. Update converts each touch to canvas coordinates, stores the positions per finger, then
 * lays markers from each finger's last position to its new one. During an erase the canvas sits at
 * StartPosition for five frames and then moves off-camera. SetPaintColor, SetBrushSize and EraseOn
 * also park every marker off-camera.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public class RenderCanvaseScript : MonoBehaviour {
	Vector3 StartPosition;
	Vector3 OffCamPosistion;
	bool mouseDownLastFrame;
	bool Erase;
	int EraseFrameCount;
	Camera MainCamera;
	Camera RenderCam;
	List<GameObject> PaintMarkers = new List<GameObject>();
	/// <summary>
	/// Size of the marker pool, and also the limit on markers placed in one frame; further
	/// positions that frame get no marker.
	/// </summary>
	int poolSize = 400;
	Color CurColor;
	bool touching;

	public bool AllowPainting = true;
	public Material drawTokenMat;

	/// <summary>
	/// Positions per finger id gathered this frame; the list is cleared after drawing and removed
	/// when the touch ends.
	/// </summary>
	Dictionary<int, List<Vector3>> inputPosSinceLastFrameForTouch = new Dictionary<int, List<Vector3>> ();
	/// <summary>
	/// Last drawn position per finger, used as the start of that finger's next segment.
	/// </summary>
	Dictionary<int, Vector3> lastTouchPositions = new Dictionary<int, Vector3> ();
	private Thread inputSampler;

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 100;

		StartPosition = transform.position;
		// Parking spot for unused markers, and for the canvas when no erase is running.
		OffCamPosistion = StartPosition + new Vector3(-500.0f, 400.0f, 0.0f);
		GameObject paintMakerTempParent = new GameObject ("PaintParent");
		MainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		RenderCam = GameObject.Find("RenderTextureCamera").GetComponent<Camera>();
		drawTokenMat.color = CurColor;

		for (int i = 0; i < poolSize; i++) {
			GameObject g = GameObject.CreatePrimitive(PrimitiveType.Quad);
			g.name = "PaintMaker_" + i;
			g.transform.parent = paintMakerTempParent.transform;
			g.transform.position = OffCamPosistion;
			g.transform.rotation = Quaternion.Euler(-90,0,0);
			UnityEngine.Object.Destroy(g.GetComponent<Collider>());
			g.GetComponent<MeshRenderer> ().material = drawTokenMat;
			g.layer = LayerMask.NameToLayer ("forDrawCamera");
			PaintMarkers.Add(g);
		}
		SetBrushSize (5.0f);
		EraseOn ();
	} 
	
	// Update is called once per frame
	void Update () {
		// Markers placed in earlier frames are not cleared; they stay until reused from index 0 or
		// parked.
		if (!AllowPainting)
						return;

		ResetPaintMarkers ();

		if (Erase) {
			EraseUpdate();
		}
		else{ 
			// touching only records the input state; the drawing below reads Input.touches.
			if( Input.GetMouseButton(0) || InputManager.IsTouching() ){
					touching = true;
				} else{
					touching = false;
				}

			foreach (Touch t in Input.touches) {
				// Dropping both entries makes the next touch with the same id start a new stroke
				// instead of joining the old one.
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					if (lastTouchPositions.ContainsKey (t.fingerId)) {
						lastTouchPositions.Remove (t.fingerId);
					}
					if (inputPosSinceLastFrameForTouch.ContainsKey (t.fingerId)) {
						inputPosSinceLastFrameForTouch [t.fingerId].Clear ();
						inputPosSinceLastFrameForTouch.Remove (t.fingerId);
					}
					continue;
				}
					
				Vector3 curFramePos = new Vector3();
				// The main camera's world point is offset by RenderCam's position minus the
				// DrawCanvase position, and z is fixed at 50.
				curFramePos = MainCamera.ScreenToWorldPoint (t.position);
				curFramePos += RenderCam.transform.position; 
				curFramePos -= GameObject.Find("DrawCanvase").transform.position; 
				curFramePos.z = 50;

				if (!inputPosSinceLastFrameForTouch.ContainsKey (t.fingerId)) {
					inputPosSinceLastFrameForTouch.Add (t.fingerId, new List<Vector3>());
				}
				inputPosSinceLastFrameForTouch [t.fingerId].Add (curFramePos);

				if (!lastTouchPositions.ContainsKey (t.fingerId)) {
					// first touch for the touch, no lerping needed.
					lastTouchPositions.Add (t.fingerId, inputPosSinceLastFrameForTouch [t.fingerId] [0]);
					// The start point is added a second time, so a new touch draws a dot. For a
					// zero-length segment currentMag/mag is NaN, the while test fails, and only
					// the marker at a is placed.
					inputPosSinceLastFrameForTouch [t.fingerId].Add (lastTouchPositions [t.fingerId]);
				}
			}

			int pmIndex = 0;
			// All fingers share pmIndex. Each segment gets a marker at a, then one every 0.5 units
			// including both ends; a segment of length 2 uses six markers at t 0, 0, 0.25, 0.5,
			// 0.75 and 1.
			for (int i = 0; i < inputPosSinceLastFrameForTouch.Count; i++) {
				int currentFingerId = inputPosSinceLastFrameForTouch.ElementAt(i).Key;
				for (int j = 0; j < inputPosSinceLastFrameForTouch [currentFingerId].Count; j++) {
					Vector3 a = lastTouchPositions[currentFingerId];
					Vector3 b = inputPosSinceLastFrameForTouch[currentFingerId][j];
					Vector3 dir = b - a;
					float mag = dir.magnitude;

					float currentMag = 0.0f;
					if (pmIndex > poolSize - 1)
						break;
					PaintMarkers [pmIndex++].transform.position = a;
					while (pmIndex < poolSize && currentMag / mag <= 1.0f) {
						float lerpValue = currentMag / mag;
						PaintMarkers [pmIndex].transform.position = Vector3.Lerp (a, b, lerpValue);
						pmIndex++;
						currentMag += 0.5f;
				
						if (pmIndex > poolSize - 1)
							break;
					}
					// The segment's end becomes the next segment's start, so consecutive samples
					// form a continuous line.
					lastTouchPositions[currentFingerId] = inputPosSinceLastFrameForTouch[currentFingerId][j];
				}
				inputPosSinceLastFrameForTouch [currentFingerId].Clear ();
			}
		}
	}
	
	void ResetPaintMarkers() {
	}
	
	/// <summary>
	/// Counts erase frames down; at zero it clears Erase and moves the canvas off-camera, which
	/// lets painting resume.
	/// </summary>
	void EraseUpdate() {
		EraseFrameCount--;
		if (EraseFrameCount <= 0) {
			EraseFrameCount = 0;
			Erase = false;
			EraseOff ();
		}
	}
	
	/// <summary>
	/// Puts the canvas at StartPosition for five frames and parks every marker; Update paints
	/// nothing meanwhile.
	/// </summary>
	public void EraseOn() {
		Erase = true;
		transform.position = StartPosition;
		EraseFrameCount = 5;

		
		foreach (GameObject g in PaintMarkers) {
			g.transform.position = OffCamPosistion;
		}
	}
	
	public void EraseOff() {
		transform.position = OffCamPosistion;
	}
	
	public void SetPaintColor(Color i_color) {
		Color color = i_color;
		// Alpha is forced to 1, so strokes are opaque whatever color is passed in.
		color.a = 1.0f;
		drawTokenMat.color = color;
		CurColor = color;

		foreach (GameObject g in PaintMarkers) {
			g.transform.position = OffCamPosistion;
		}
	}

	public void SetBrushLarge() {
		// Plays the select sound only when the setting stored under
		// Globals.SettingsUseMusicSFXString is 1.
		if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1) {
			UnityEngine.Object a = Resources.Load("Audio/Coloring/SFX_UI_Brush_Select");
			AudioManagerScript.PlayClip(a as AudioClip, true, false);
		}

		GameObject.Find("SmallBrushSelectedButtons").transform.localPosition = new Vector3(-100.0f,0.0f,0.0f);
		GameObject.Find("LargeBrushSelectedButtons").transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		// Large brush is scale 5, small is 2; SetBrushSize also parks every marker.
		SetBrushSize (5.0f);
	}

	public void SetBrushSmall() {
		if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1) {
			UnityEngine.Object a = Resources.Load("Audio/Coloring/SFX_UI_Brush_Select");
			AudioManagerScript.PlayClip(a as AudioClip, true, false);
		}

		GameObject.Find("SmallBrushSelectedButtons").transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		GameObject.Find("LargeBrushSelectedButtons").transform.localPosition = new Vector3(-100.0f,0.0f,0.0f);
		SetBrushSize (2.0f);
	}

	public void SetBrushSize(float i_scale) {
		foreach (GameObject g in PaintMarkers) {
			g.transform.localScale = new Vector3 (i_scale, 1.0f, i_scale);
			g.transform.position = OffCamPosistion;
		}
	}
	
	public Color GetPaintColor()
	{
		return CurColor;
	}

	void LateUpdate()
	{
	}
}
