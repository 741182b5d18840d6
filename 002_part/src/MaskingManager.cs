/*
 * Cuts one full puzzle image into per-piece PNG files for three difficulties, using colour-coded
 * mask images where each piece is painted in its own solid colour. Start, on the main thread,
 * finds the piece objects, creates one blank texture per piece, reads the three masks, copies the
 * unmasked image's pixels once per piece and then starts a worker thread. The worker touches only
 * these arrays: for every pixel it clears alpha in each piece copy whose colour differs from the
 * mask there. Update waits for the worker's done flag, then encodes every copy to PNG once and
 * writes it under Assets/Resources.
 */
using System;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class MaskingManager : MonoBehaviour
{
	/// <summary>
	/// Filled by the worker thread; colour j selects the pixels of piece j, whose pixel copy is at
	/// index j of the matching colour-array list and whose file is named Pieces(j+1).
	/// </summary>
	private List<Color32> mEasyMaskingColors = new List<Color32>();
    private List<Color32> mMediumMaskingColors = new List<Color32>();
    private List<Color32> mHardMaskingColors = new List<Color32>();
    
    private List<Texture2D> mEasyTextures = new List<Texture2D>();
    private List<Texture2D> mMediumTextures = new List<Texture2D>();
    private List<Texture2D> mHardTextures = new List<Texture2D>();
    
    private List<GameObject> mEasyPieces = new List<GameObject>();
    private List<GameObject> mMediumPieces = new List<GameObject>();
    private List<GameObject> mHardPieces = new List<GameObject>();
    
    public Texture2D Easy_maskingTexture;
    public Texture2D Medium_maskingTexture;
    public Texture2D Hard_maskingTexture;
    public Texture2D unmaskedTexture;
    
    /// <summary>
    /// Each count must equal the number of colours the worker adds for that level (9, 16 and 20),
    /// because colour index j also indexes the per-piece arrays, and Update writes one file per
    /// count.
    /// </summary>
    public Int32 Easy_Piece_Count = 9;
    public Int32 Medium_Piece_Count = 16;
    public Int32 Hard_Piece_Count = 20;
    public Int32 PuzzleIndex;
    
    private Int32 PuzzleWidth = 1024;
    private Int32 PuzzleHeight = 1024;
    /// <summary>
    /// Equals PuzzleWidth × PuzzleHeight (1024 × 1024); the worker reads this many entries from
    /// every mask and piece array, so all mask and unmasked textures must hold at least that many
    /// pixels.
    /// </summary>
    private Int32 PixelCount = 1048576;
    
    private Thread MaskingThread;
    
    private List<Color32[]> mEasyColorArrays = new List<Color32[]>();
    private List<Color32[]> mMediumColorArrays = new List<Color32[]>();
    private List<Color32[]> mHardColorArrays = new List<Color32[]>();

    // Pixel Arrays
    private Color32[] EasyMaskingPixels;
    private Color32[] MediumMaskingPixels;
    private Color32[] HardMaskingPixels;

    /// <summary>
    /// Set by the worker as its last step and polled by Update; applied limits the PNG writing to a
    /// single pass.
    /// </summary>
    private Boolean imageMaskingDone = false;
	private Boolean applied = false;

 	// Use this for initialization
    void Start ()
    {    
		// Load textures & get puzzle pixel data
		for(int i = 1; i <= Easy_Piece_Count; i++)
		{
			mEasyPieces.Add(GameObject.Find ("Pieces" + i.ToString() + "_Easy"));
			// These textures receive pixels only in Update; all Texture2D calls stay on the main
			// thread, while the worker works on plain Color32 arrays.
			mEasyTextures.Add(new Texture2D(PuzzleWidth, PuzzleHeight));
		}
		
		for(int i = 1; i <= Medium_Piece_Count; i++)
		{
			mMediumPieces.Add(GameObject.Find ("Pieces" + i.ToString() + "_Medium"));
			mMediumTextures.Add(new Texture2D(PuzzleWidth, PuzzleHeight));
		}
		
		for(int i = 1; i <= Hard_Piece_Count; i++)
		{
			mHardPieces.Add(GameObject.Find ("Pieces" + i.ToString() + "_Hard"));
			mHardTextures.Add(new Texture2D(PuzzleWidth, PuzzleHeight));
		}
		
		// Read in masking texture and unmasked texture data
        EasyMaskingPixels = Easy_maskingTexture.GetPixels32();
        MediumMaskingPixels = Medium_maskingTexture.GetPixels32();
        HardMaskingPixels = Hard_maskingTexture.GetPixels32();

		for(int j = 0; j < Easy_Piece_Count; j++)
		{
			// GetPixels32 returns a new array on each call, so every piece gets its own copy of
			// the image, which the worker can cut independently.
			mEasyColorArrays.Add (unmaskedTexture.GetPixels32 ());
		}
		
		for(int j = 0; j < Medium_Piece_Count; j++)
		{
			mMediumColorArrays.Add (unmaskedTexture.GetPixels32 ());
		}
		
		for(int j = 0; j < Hard_Piece_Count; j++)
		{
			mHardColorArrays.Add (unmaskedTexture.GetPixels32 ());
		}
		
        // The thread starts only after every array it reads exists; Start returns without waiting,
        // so masking runs while frames continue.
        MaskingThread = new Thread(MaskImageFunction);
        MaskingThread.Start();

		
    }

    void MaskImageFunction()
    {
        // Easy Masking Colors
        mEasyMaskingColors.Add(new Color32(255, 255, 0, 255));
        mEasyMaskingColors.Add(new Color32(0, 174, 77, 255));
        mEasyMaskingColors.Add(new Color32(0, 0, 255, 255));
        mEasyMaskingColors.Add(new Color32(95, 152, 188, 255));
        mEasyMaskingColors.Add(new Color32(181, 175, 5, 255));
        mEasyMaskingColors.Add(new Color32(70, 136, 86, 255));
        mEasyMaskingColors.Add(new Color32(0, 255, 0, 255));
        mEasyMaskingColors.Add(new Color32(31, 41, 122, 255));
        mEasyMaskingColors.Add(new Color32(170, 25, 134, 255));

        // Medium Masking Colors
        mMediumMaskingColors.Add(new Color32(255, 0, 0, 255));
        mMediumMaskingColors.Add(new Color32(255, 255, 0, 255));
        mMediumMaskingColors.Add(new Color32(0, 0, 255, 255));
        mMediumMaskingColors.Add(new Color32(0, 255, 0, 255));
        mMediumMaskingColors.Add(new Color32(0, 174, 77, 255));
        mMediumMaskingColors.Add(new Color32(0, 176, 200, 255));
        mMediumMaskingColors.Add(new Color32(220, 207, 94, 255));
        mMediumMaskingColors.Add(new Color32(216, 100, 73, 255));
        mMediumMaskingColors.Add(new Color32(159, 156, 72, 255));
        mMediumMaskingColors.Add(new Color32(142, 216, 248, 255));
        mMediumMaskingColors.Add(new Color32(115, 198, 162, 255));
        mMediumMaskingColors.Add(new Color32(194, 70, 118, 255));
        mMediumMaskingColors.Add(new Color32(154, 114, 161, 255));
        mMediumMaskingColors.Add(new Color32(22, 26, 100, 255));
        mMediumMaskingColors.Add(new Color32(0, 122, 125, 255));
        mMediumMaskingColors.Add(new Color32(225, 146, 166, 255));

        // Hard Masking Colors
        mHardMaskingColors.Add(new Color32(0, 0, 255, 255));
        mHardMaskingColors.Add(new Color32(149, 108, 51, 255));
        mHardMaskingColors.Add(new Color32(0, 255, 0, 255));
        mHardMaskingColors.Add(new Color32(255, 0, 0, 255));
        mHardMaskingColors.Add(new Color32(255, 0, 255, 255));
        mHardMaskingColors.Add(new Color32(100, 0, 100, 255));
        mHardMaskingColors.Add(new Color32(100, 100, 0, 255));
        mHardMaskingColors.Add(new Color32(100, 255, 255, 255));
        mHardMaskingColors.Add(new Color32(255, 255, 0, 255));
        mHardMaskingColors.Add(new Color32(0, 255, 255, 255));
        mHardMaskingColors.Add(new Color32(0, 100, 100, 255));
        mHardMaskingColors.Add(new Color32(255, 100, 255, 255));
        mHardMaskingColors.Add(new Color32(94, 55, 127, 255));
        mHardMaskingColors.Add(new Color32(68, 185, 123, 255));
        mHardMaskingColors.Add(new Color32(255, 255, 100, 255));
        mHardMaskingColors.Add(new Color32(114, 173, 200, 255));
        mHardMaskingColors.Add(new Color32(165, 10, 31, 255));
        mHardMaskingColors.Add(new Color32(166, 0, 98, 255));
        mHardMaskingColors.Add(new Color32(185, 137, 166, 255));
        mHardMaskingColors.Add(new Color32(238, 28, 36, 255));


        // loop through each pixel
        for (int i = 0; i < PixelCount; i++)
        {
            // A pixel belongs to piece j when its mask colour matches colour j in red, green and
            // blue; every other piece copy gets alpha 0 at that index. A mask pixel that matches
            // no colour leaves that pixel transparent in all pieces.
            Color32 pixel = EasyMaskingPixels[i];

            // loop through each color to check
            for (int j = 0; j < mEasyMaskingColors.Count; j++)
            {
                if (notEqual(pixel, mEasyMaskingColors[j]))
                {
                    // Only alpha changes, so the RGB of cut-away pixels stays in the array and is
                    // written into the PNG with zero alpha.
                    mEasyColorArrays[j][i].a = 0;
                }
            }
            
            pixel = MediumMaskingPixels[i];

            // loop through each color to check
            for (int j = 0; j < mMediumMaskingColors.Count; j++)
            {
                if (notEqual(pixel, mMediumMaskingColors[j]))
                {
                    mMediumColorArrays[j][i].a = 0;
                }
            }
            
            pixel = HardMaskingPixels[i];

            // loop through each color to check
            for (int j = 0; j < mHardMaskingColors.Count; j++)
            {
                if (notEqual(pixel, mHardMaskingColors[j]))
                {
                    mHardColorArrays[j][i].a = 0;
                }
            }
        }

        // Set only after all three levels are cut; Update starts writing files once it reads true.
        imageMaskingDone = true;
    }
    // Update is called once per frame
    void Update()
    {
        if (imageMaskingDone && !applied)
        {      
			for(int i = 0; i < Easy_Piece_Count; i++)
			{
				mEasyTextures[i].SetPixels32(mEasyColorArrays[i]);
            	mEasyTextures[i].Apply();
	            byte[] bytes = mEasyTextures[i].EncodeToPNG();
    	        // With PuzzleIndex 3, index 0 writes
    	        // Assets/Resources/Art/Puzzle/3/Pieces1_Easy.png; File.WriteAllBytes replaces an
    	        // existing file and throws if the folder does not exist.
    	        string path = "Assets/Resources/Art/Puzzle/" + PuzzleIndex.ToString() + "/Pieces" + (i + 1).ToString() + "_Easy.png";
        	    File.WriteAllBytes(path, bytes);
			}
			
			for(int i = 0; i < Medium_Piece_Count; i++)
			{
				mMediumTextures[i].SetPixels32(mMediumColorArrays[i]);
            	mMediumTextures[i].Apply();
	            byte[] bytes = mMediumTextures[i].EncodeToPNG();
    	        string path = "Assets/Resources/Art/Puzzle/" + PuzzleIndex.ToString() + "/Pieces" + (i + 1).ToString() + "_Medium.png";
        	    File.WriteAllBytes(path, bytes);
			}
			
			for(int i = 0; i < Hard_Piece_Count; i++)
			{
				mHardTextures[i].SetPixels32(mHardColorArrays[i]);
            	mHardTextures[i].Apply();
	            byte[] bytes = mHardTextures[i].EncodeToPNG();
    	        string path = "Assets/Resources/Art/Puzzle/" + PuzzleIndex.ToString() + "/Pieces" + (i + 1).ToString() + "_Hard.png";
        	    File.WriteAllBytes(path, bytes);
			}
			
			print ("Written");

            applied = true;
        }
    }
    
    Boolean notEqual(Color32 a, Color32 b)
    {
        // Alpha is ignored: (255, 255, 0, 128) and (255, 255, 0, 255) count as equal, so that mask
        // pixel keeps the piece.
        return (a.r != b.r || a.g != b.g || a.b != b.b);
    }
}
