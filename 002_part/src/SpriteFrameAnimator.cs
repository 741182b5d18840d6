/*
 * Animates a material by swapping the texture in one of its properties: Start shows frame 0, then
 * a coroutine advances one frame every 1/FPS seconds and wraps to 0 after the last.
 */
using UnityEngine;
using System.Collections;

public class SpriteFrameAnimator : MonoBehaviour {

    #region PRIVATE PROPERTIES

    private int _currentIndex;
    
    #endregion

    #region PUBLIC PROPERTIES
    
    public Material SpriteFrameMaterial;
    public Texture2D[] Textures;
    public float FPS = 15;
    public string MaterialPropertyName = "_ShadowTex";

    #endregion


    private void Start()
    {
        if (Textures.Length <= 0)
            Debug.LogError("Sprite frame needs atleast 1 texture.");

        Initialize();

        StartCoroutine(NextFrame());
    }

    private void Initialize()
    {
        _currentIndex = 0;
        SpriteFrameMaterial.SetTexture(MaterialPropertyName, Textures[_currentIndex]);
    }

    private IEnumerator NextFrame()
    {
        while (true)
        {
            // At the default FPS of 15, this waits about 0.067 seconds per frame.
            yield return new WaitForSeconds(1/FPS);

            // With three textures the index runs 0, 1, 2, 0 and so on.
            _currentIndex = _currentIndex + 1 >= Textures.Length ? 0 : _currentIndex + 1;
            SpriteFrameMaterial.SetTexture(MaterialPropertyName, Textures[_currentIndex]);
        }
    }
}
