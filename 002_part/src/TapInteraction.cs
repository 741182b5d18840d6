/*
 * Lets a tap on this object's box or sphere collider trigger a response, with one winner per
 * finger when several such objects overlap. In Update each instance raycasts every touch in the
 * chosen phase against its own colliders and records itself in two static per-finger tables if its
 * z beats the best so far. In LateUpdate, which Unity runs after every Update of the frame, the
 * recorded winner runs OnTap and clears its entries. OnTap may advance the scene, play a one-shot
 * sound, and flash the blink renderers by swapping in mapped blink materials, then restoring the
 * originals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TapInteraction : MonoBehaviour
{
    public AudioClip AudioToPlay;
    public Renderer[] BlinkRenderers;
    public bool AdvancesScene;
        
    public bool WatchInput            = true;
    public bool WaitForNarration      = true;
    public bool TapOnDown             = true;

    public Camera TapCamera;

    /// <summary>
    /// Parallel arrays: entry i of OriginalMaterialsMap is paired with entry i of BlinkMaterials
    /// when Awake builds the lookup, so a duplicate original makes Dictionary.Add throw.
    /// </summary>
    [HideInInspector]
    public Material[] OriginalMaterialsMap;
    [HideInInspector]
    public Material[] BlinkMaterials;
    [HideInInspector]
    public GameObject Outline;

    public bool Animated; 
    public bool isThatStupidMarlin;
    /// <summary>
    /// Set by OnTap and cleared by the Update of any instance with WatchInput on once InputManager
    /// reports touching; shared by all instances.
    /// </summary>
    public static bool touchBeingUsed = false;
    public static bool ignoreNextTouch = false;

    private StoryPlayer   _storyPlayer;
    private Material[]    _originalMaterials;
    
    private Dictionary<Material, Material>  _originalMaterialsMap;

    /// <summary>
    /// Per finger id, the smallest z among instances hit so far; 9999999 is the starting value so
    /// the first hit wins.
    /// </summary>
    private static Dictionary<int, float> smallestZ = new Dictionary<int, float>();
    
    public string[] othersInGroup;

    private static Dictionary<int, TapInteraction> currentBestInteraction = new Dictionary<int, TapInteraction>();

    public BoxCollider boxCollider;
    public SphereCollider sphereCollider;
    
    void Reset()
    {
        OriginalMaterialsMap = new Material[0];
        BlinkMaterials       = new Material[0];

        if (BlinkRenderers == null || BlinkRenderers.Length == 0)
        {
            BlinkRenderers = GetComponentsInChildren<MeshRenderer>();
        }
    }

    void Awake()
    {
        // Materials are captured once, here: BlinkOn uses them as lookup keys and BlinkOff
        // restores them, so a material assigned later is neither mapped nor restored.
        _originalMaterials = new Material[BlinkRenderers.Length];
        for (int i = 0; i < _originalMaterials.Length; ++i)
        {
            _originalMaterials[i] = BlinkRenderers[i].sharedMaterial; // a material that might be pooled material from the ObjectPool
        }
        
        _originalMaterialsMap = new Dictionary<Material, Material>();
        for (int i = 0; i < OriginalMaterialsMap.Length; ++i)
        {
            _originalMaterialsMap.Add(OriginalMaterialsMap[i], BlinkMaterials[i]);
        }

        StartCoroutine(SetUpColliders());
    }

    public void StartColliderCoroutine()
    {
        StartCoroutine(SetUpColliders());
    }

    IEnumerator SetUpColliders()
    {
        // Waiting one frame lets colliders added after Awake in the same frame be found.
        yield return null;
        boxCollider = GetComponent<BoxCollider>();
        sphereCollider = GetComponent<SphereCollider>();
    }
    
    public virtual void Update()
    {
        // The search uses up this frame; detection starts on the frame after a StoryPlayer exists.
        if (_storyPlayer == null)
        {
            _storyPlayer = (StoryPlayer)FindObjectOfType(typeof(StoryPlayer));
            return;
        }

        if (!WatchInput)
        {
            return;
        }

        // see if we've already handled this touch that counts for all tapInteractions.
        if (touchBeingUsed && InputManager.IsTouching())
        {
            touchBeingUsed = false;
        }
        
        if (WaitForNarration &&
            (!_storyPlayer.ReadyForTurn ||
             (SceneAudioSystem.NarrationIsPlaying())))
        {
            return;
        }
        
        // A disabled collider is turned back on each frame once the narration gate passes.
        if (GetComponent<Collider>() != null && !GetComponent<Collider>().enabled)
        {
            GetComponent<Collider>().enabled = true;
        }

        if (UIManager.instance.DidAnyPointerHitUI()) return;

        if (isThatStupidMarlin && _storyPlayer && _storyPlayer.CurrentScene.Id == 5)
        {
            return;
        }

        if (TapCamera == null)
        {
            TapCamera = Camera.main;
        }

        RaycastHit hit;
        foreach (Touch touch in Input.touches) // check all touches
        {
            var fingerID = touch.fingerId;
            
            // TapOnDown picks the phase that counts: touch start when true, touch end when false.
            if ((TapOnDown && touch.phase == TouchPhase.Began) || (!TapOnDown && touch.phase == TouchPhase.Ended))
            {
                // if key does not exist, add it. this is for our smallestZ check
                if (!smallestZ.ContainsKey(fingerID))
                {
                    smallestZ.Add(fingerID, 9999999f);
                }
                
                // if the object is closer to camera than what we've found in this loop
                if (smallestZ[fingerID] > transform.position.z)
                {
                    if ((boxCollider && boxCollider.Raycast(TapCamera.ScreenPointToRay(InputManager.GetInput(fingerID)), out hit, Mathf.Infinity))
                     || (sphereCollider && sphereCollider.Raycast(TapCamera.ScreenPointToRay(InputManager.GetInput(fingerID)), out hit, Mathf.Infinity)))
                    {
                        // Marked as used as soon as any instance is hit, even if a closer one
                        // takes the finger later this frame.
                        InputManager.SetTouchUsedByTapInteraction(fingerID, true);
                        smallestZ[fingerID] = transform.position.z;
                        if (currentBestInteraction.ContainsKey(fingerID))
                        {
                            currentBestInteraction[fingerID] = this;
                        }
                        else
                        {
                            currentBestInteraction.Add(fingerID, this);
                        }
                    }
                }
            } 
        }
    }

    private void LateUpdate()
    {
        List<int> keysToRemove = new List<int>();
        
        // have the closest tapInteraction handle the Tap and removes all dictionary entries
        for (int i = 0; i < currentBestInteraction.Count; ++i)
        {
            // An instance that won two fingers in one frame runs OnTap once for each.
            if (currentBestInteraction.ElementAt(i).Value == this)
            {
                OnTap();
                keysToRemove.Add(currentBestInteraction.ElementAt(i).Key);
            }
        }
        // Removal waits until the scan ends, since removing inside the loop would shift the
        // indexes ElementAt reads; clearing both tables lets the next tap start from 9999999.
        foreach (var key in keysToRemove)
        {
            smallestZ.Remove(key);
            currentBestInteraction.Remove(key);
        }
    }

    delegate bool GetButtonDelegate(int button);
    
    public void OnTap()
    {
        if (ignoreNextTouch)
        {
            ignoreNextTouch = false;
            return;
        }
        
        touchBeingUsed = true;

        if (AdvancesScene)
        {
            StoryPlayer.instance.DoNextSceneIfReady();
        }

        DoFlash(true);
        for (int i = 0; i < othersInGroup.Length; ++i)
        {
            // Objects named in othersInGroup flash too, but without sound.
            GameObject.Find(othersInGroup[i]).GetComponent<TapInteraction>().DoFlash(false);
        }
    }
    
    public virtual void DoFlash(bool playAudio)
    {
        // Sound needs the settings preference equal to 1, playAudio and a clip; any previous sound
        // stops, and spatialBlend 0 plays it as 2D.
        if ((PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1) && playAudio && AudioToPlay != null)
        {
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().spatialBlend = 0.0f;
            Debug.Log("DoFlash(bool playAudio)");
            GetComponent<AudioSource>().PlayOneShot(AudioToPlay);
        }
        
        if (BlinkRenderers.Length > 0 && BlinkMaterials.Length > 0)
        {
            StopAllCoroutines();
            StartCoroutine(Flash());
        }
    }
    
    private IEnumerator Flash()
    {
        BlinkOn();
        yield return new WaitForSeconds(0.025f);
        BlinkOff();
        yield return new WaitForSeconds(0.025f);

        BlinkOn();
        
        yield return new WaitForSeconds(0.1f);
        
        // After on 0.025 s, off 0.025 s and on 0.1 s, _Blink fades from 0.33 to 0 over 0.2 s: with
        // 0.1 s left it is Lerp(0, 0.33, 0.5) = 0.165.
        float initialTime = 0.2f;
        float time = initialTime;
        
        while (time > 0)
        {
            yield return null;
            time -= Time.deltaTime;
            for (int i = 0; i < BlinkRenderers.Length; ++i)
            {
                BlinkRenderers[i].material.SetFloat("_Blink", Mathf.Lerp(0f, 0.33f, time / initialTime));
            }
        }
    
       BlinkOff();    
    }

    private IEnumerator Blink()
    {
        // Two on/off cycles, each phase 0.15 s, 0.6 s in all.
        for (int i = 0; i < 2; ++i)
        {
            BlinkOn();
            yield return new WaitForSeconds(0.15f);
            BlinkOff();
            yield return new WaitForSeconds(0.15f);
        }    
    }
    
    public Material GetBlinkMaterial(int index)
    {
        // Throws KeyNotFoundException when the original material at that renderer index has no
        // blink pairing.
        return _originalMaterialsMap[_originalMaterials[index]];
    }    
    
    // Turn on the blink materials so it highlights the sphere.
    private void BlinkOn()
    {
        for (int i = 0; i < BlinkRenderers.Length; ++i)
        {
            BlinkRenderers[i].material = _originalMaterialsMap[_originalMaterials[i]];
            BlinkRenderers[i].material.SetFloat("_Blink", 0.33f);
        }
    }
    
    //  Turn off the blink materials and reassign original materials so we don't have to update marlin's properties
    private void BlinkOff()
    {
        for (int i = 0; i < BlinkRenderers.Length; ++i)
        {
            // Restoring sharedMaterial puts back the exact original; the instanced material the
            // flash used is destroyed first, so flashes do not pile up materials.
            Destroy(BlinkRenderers[i].sharedMaterial);
            BlinkRenderers[i].sharedMaterial = _originalMaterials[i];
        }
    }

    public void RecursivelyToggleRenderer(GameObject obj, bool on)
    {
        if (on)
        {
            if (obj.GetComponent<Renderer>() != null)
            {
                obj.GetComponent<Renderer>().enabled = true;
            }
        }
        else
        {
            if (obj.GetComponent<Renderer>() != null)
            {
                obj.GetComponent<Renderer>().enabled = false;
            }
        }
        
        foreach (Transform child in obj.transform)
        {
            RecursivelyToggleRenderer(child.gameObject, on);
        }
    }

}
