using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Manages one object whose PieceCycler components, found on itself or on its first child that has
/// any, are grouped into named states loaded from XML.
/// </summary>
[ExecuteInEditMode]
// This class manages an empty gameobject which will contain 1 or more PieceCycler potentially implementing multiple states.
public class StateAnimationManager : MonoBehaviour
{
    /// <summary>
    /// Keyed by state name; LoadXML replaces the whole dictionary, so states added earlier are
    /// dropped.
    /// </summary>
    public Dictionary<string, State> States { get; set; }
    
	private PieceCycler[] pieceCyclers;

    private State currentState;
    private State nextState;
    private float timeToNextState;
    private bool  changeToNextState;
    
    private bool forceBlinkDone;

    public bool IsInGroup { get; set; }
    public string GroupName { get; set; }
    public bool IsFirstAnimation { get; set; }

    /// <summary>
    /// Never assigned or read in this class.
    /// </summary>
    private static Dictionary<string, List<State>> groups;

    /// <summary>
    /// One named animation state: the cycler identifiers it shows, whether it mirrors on X and from
    /// which frame, an optional follow-up state with its delay, and an optional forced blink frame.
    /// </summary>
    public class State
    {
        public State(String name)
        {
            InvertFrame = 0;
            StateName = name;
            Cycles = new HashSet<string>();
            PieceCyclers = new List<PieceCycler>();
        }

        public string StateName { get; set; }
        public HashSet<string> Cycles { get; set; }
        public bool IsDefaultState { get; set; }
        public bool InvertedX { get; set; }
        public int InvertFrame { get; set; }

        public List<PieceCycler> PieceCyclers { get; set; }
        public string NextState { get; set; }
        public float NextStateDelay { get; set; }

        public bool ForceBlink { get; set; }
        public int ForceBlinkFrame { get; set; }
    }
    
    void Awake()
    {
        States     = new Dictionary<string, State>();

        GroupName = String.Empty;

        // Only the first child holding PieceCyclers is used; cyclers on later children are
        // ignored.
        pieceCyclers = GetComponents<PieceCycler>();

        // if pieceCyclers are not directly in this gameObject, then they must be in the child gameObject
        if (pieceCyclers.Length == 0)
        {
            foreach (Transform t in transform)
            {
                pieceCyclers = t.GetComponents<PieceCycler>();
                if (pieceCyclers.Length > 0)
                    break;
            }
        }
    }
    
    /// <summary>
    /// States must already be loaded by LoadXML before Start, or no state is entered.
    /// </summary>
    void Start()
    {
        if (IsFirstAnimation)
            ShowMe();
        else
            RefreshDisplay();
    }
    
    /// <summary>
    /// Each state's cycler list is rebuilt on every call (ShowMe, StartOver).
    /// </summary>
    private void RefreshDisplay()
    {
        foreach (var state in States.Values)
            state.PieceCyclers.Clear();

        // Go thru each one of the Piece Cyclers in this state manager
        foreach (var pieceCycler in pieceCyclers)
        {
            // Clear the visible status of each cyclers
            pieceCycler.DisableAll();

            // Assign cyclers to each state depending on the cycles they have
            if (pieceCycler.Identifier.Length > 0)
            {
                // One cycler can belong to several states when more than one state lists its
                // identifier.
                foreach (var state in States.Values)
                {
                    if (state.Cycles.Contains(pieceCycler.Identifier))
                        state.PieceCyclers.Add(pieceCycler);
                }
            }
        }

        // If several states are marked default, each is entered in turn and the last one in
        // dictionary order wins; with none, no state is entered.
        GoToDefaultState();
        
        if (gameObject.GetComponent<Blink>() != null)
            gameObject.GetComponent<Blink>().EnableBlinking();
    }

    private void GoToDefaultState()
    {
        foreach (var state in States.Values)
        {
            if (state.IsDefaultState)
                ChangeState(state.StateName);
        }
    }
    
    /// <summary>
    /// Replays Start, which also reruns RefreshDisplay and rebuilds the state lists.
    /// </summary>
    void StartOver()
    {
        Start();
    }
    
    void Update()
    {
        if (changeToNextState)
        {
            // The switch happens on the first frame after the delay runs out, so a delay of 0
            // still waits one Update.
            if (timeToNextState <= 0)
            {
                changeToNextState = false;
                ToggleStates();
            }
            else
            {
                timeToNextState -= Time.deltaTime;
            }
        }
    }
    
    /// <summary>
    /// Done in LateUpdate so the mirror check sees the cycler frame after this frame's animation
    /// has advanced.
    /// </summary>
    void LateUpdate()
    {
        if (currentState == null)
            return;

        var scale    = transform.localScale;
        var rotation = transform.rotation;
        
        // Mirroring keys off the first cycler's frame, so every state with InvertedX or ForceBlink
        // needs at least one cycler or indexing throws.
        if (currentState.InvertedX
            && currentState.PieceCyclers[0].GetFrame() >= currentState.InvertFrame
            && scale.x > 0)
        {
            // Invert X and rotation Z
            scale.x *= -1;
            // Negating only the quaternion's z keeps a Z-only rotation visually mirrored along
            // with the flipped X scale.
            rotation.z *= -1;
            transform.localScale = scale;
            transform.rotation = rotation;
        }
        else if (scale.x < 0)
        {
            // Undo the mirror when the state does not invert or has not reached InvertFrame yet,
            // for example after ReplayState restarts the cycle.
            if (!currentState.InvertedX || currentState.PieceCyclers[0].GetFrame() < currentState.InvertFrame)
            {
                // Invert X and rotation Z
                scale.x *= -1;
                rotation.z *= -1;
                transform.localScale = scale;
                transform.rotation = rotation;
            }
        }
        
        // forceBlinkDone keeps the blink to once per state entry even when the frame stays on
        // ForceBlinkFrame for several updates.
        if (currentState.ForceBlink
            && !forceBlinkDone
            && currentState.PieceCyclers[0].GetFrame() == currentState.ForceBlinkFrame)
        {
            // Looks on this object first, then on its children; with no Blink found anywhere, the
            // next call throws.
            var blinkComponent = gameObject.GetComponent("Blink") as Blink;
            if (blinkComponent == null)
                blinkComponent = gameObject.GetComponentInChildren<Blink>();
            blinkComponent.BlinkNow();
            forceBlinkDone = true;
        }
    }
    
    public void HideMe()
    {
        AppearDissapear appear = gameObject.GetComponent("AppearDissapear") as AppearDissapear;
        
        if (appear == null)
        {
            appear = gameObject.AddComponent<AppearDissapear>();
        }
        
        appear.Dissapear();
    }
    
    public void ShowMe()
    {
        // Showing a grouped member hides every sibling with the same GroupName, including this
        // one, before it is shown again through Appear.
        if (IsInGroup && transform.parent != null)
        {
            foreach (Transform sibling in transform.parent)
            {
                var siblingStateAnimationManager = sibling.GetComponent<StateAnimationManager>();
                if (siblingStateAnimationManager == null)
                    continue;

                if (siblingStateAnimationManager.GroupName == GroupName)
                    siblingStateAnimationManager.HideMe();
            }

            BroadcastMessage("Appear", SendMessageOptions.DontRequireReceiver);
        }

        RefreshDisplay();
    }
    
    /// <summary>
    /// Needs a current state; calling this before any state is entered throws.
    /// </summary>
    public void ReplayState()
    {
        foreach (var pieceCycler in pieceCyclers)
            pieceCycler.DisableAll();
        ChangeState(currentState.StateName);
    }
    
    public void ChangeState(string state)
    {
        // Invalid state given
        if (!States.ContainsKey(state))
        {
            print("State '" + state + "' not found!");
            return;
        }
        // Cancels any pending timed switch so the old delay cannot override this explicit change.
        changeToNextState = false;
        nextState = States[state];
        // Entering the state through ToggleStates also chains to its NextState, if any.
        ToggleStates();
    }
    
    private void ToggleStates()
    {
        // loop thru the cyclers that are active right now
        // and disable them if they dont exist in nextState
        if (currentState != null)
        {
            // Cyclers shared by both states are left running, so their visibility carries over
            // without a flicker.
            foreach (var cycler in currentState.PieceCyclers)
            {
                // if current state's cycler does not belong to next state, disable that now
                if (!nextState.PieceCyclers.Contains(cycler))
                    cycler.DisableAll();
            }
        }

        foreach (var cycler in nextState.PieceCyclers)
            cycler.EnableCycle();
        
        // set the new state that we're going into
        currentState = nextState;
        
        // if we have a new state after this one then set it up
        if (currentState.NextState.Length > 0)
        {
            // set this class's nextState to the next state in line 
            nextState = States[currentState.NextState];
            
            // get the time we'll wait for before going to the next state
            timeToNextState  = currentState.NextStateDelay;
            
            // let Update() know that it's time to go to the next state
            changeToNextState = true;
        }
        else
        {
            // NextState must name an existing state or the dictionary lookup above throws.
            nextState = null;
        }

        // Re-arms the forced blink for the state just entered.
        forceBlinkDone = false;
    }
    
    public void LoadXML(string path)
    {
        States = new Dictionary<string, State>();
        // For a prefab at "Assets/Resources/Dog.prefab" this loads the resource "DogAnimation",
        // the XML SaveXML writes as "DogAnimation.xml".
        path = path.Replace(".prefab","Animation");
        try
        {
            path = path.Replace("Assets/Resources/", String.Empty);
            Debug.Log(path);

            var myLoadedAssetBundle = (TextAsset)Resources.Load(path, typeof(TextAsset));
            var textFile = myLoadedAssetBundle.ToString();

            System.IO.StringReader textStream = new System.IO.StringReader(textFile);
            using (XmlReader reader = new XmlTextReader(textStream))
            {
                // Go to the first node
                while (reader.Read())
                {
                    // Stops once the closing States element is read; a missing or unreadable file
                    // is only printed by the catch below.
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "States")
                        break;

                    // We found the States node.
                    if (reader.Name == "States")
                    {
                        IsInGroup = GetAttribute<bool>(reader, "IsInGroup");
                        GroupName = GetStringAttribute(reader, "GroupName");
                        IsFirstAnimation = GetAttribute<bool>(reader, "IsFirstAnimation");
                    }

                    // We found a state, so let's parse it
                    if (reader.Name == "State" && reader.NodeType != XmlNodeType.EndElement)
                    {
                        // Grab new state
                        string wName = GetStringAttribute(reader, "Name");
                        // A State element with no Name attribute gets an empty-string name, which
                        // is still added since it is not null; a second such state makes Add
                        // throw.
                        State newState = new State(wName);

                        newState.IsDefaultState  = GetAttribute<bool>(reader, "IsDefault");
                        newState.InvertedX      = GetAttribute<bool>(reader, "InvertedX");
                        newState.InvertFrame    = GetAttribute<int> (reader, "InvertFrame");
                        newState.NextState      = GetStringAttribute(reader, "NextState");
                        newState.NextStateDelay = GetAttribute<float> (reader, "NextStateDelay");
                        newState.ForceBlink     = GetAttribute<bool>(reader, "ForceBlink");
                        newState.ForceBlinkFrame= GetAttribute<int> (reader, "ForceBlinkFrame");

                        // Go through all elements in the State
                        while (reader.Read())
                        {
                            // The inner loop reads up to the end of Cycles, so each State must
                            // contain a Cycles element or it consumes the rest of the file.
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Cycles")
                                break;

                            if (reader.Name == "Cycle")
                            {
                                // Steps from the Cycle start tag to its text node before reading
                                // the identifier.
                                reader.Read();
                                newState.Cycles.Add(reader.ReadContentAsString());
                            }
                        }
                        
                        // Add the state to our states array
                        if (wName != null)
                            States.Add(wName, newState);
                    }
                }
            }
        }
        catch (Exception e)
        {
            print(e);
        }
    }

    /// <summary>
    /// A missing attribute yields the type's default: false, 0 or 0f.
    /// </summary>
    private T GetAttribute<T>(XmlReader reader, string attributeName) where T : new()
    {
        var value = reader.GetAttribute(attributeName);

        if (value != null)
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);

        return new T();
    }

    private string GetStringAttribute(XmlReader reader, string attributeName)
    {
        var value = reader.GetAttribute(attributeName);

        if (value != null)
            return value;

        return string.Empty;
    }
    
    /// <summary>
    /// Writes "&lt;path without .prefab&gt;Animation.xml", the file LoadXML expects once the path
    /// is under Resources.
    /// </summary>
    public void SaveXML(string path)
    {
        path = path.Replace(".prefab","Animation");

        XmlWriterSettings writerSettings = new XmlWriterSettings();
        writerSettings.Indent = true;

        using (XmlWriter writer = XmlWriter.Create(path + ".xml", writerSettings))
        {
            // Begin writing.
            writer.WriteStartDocument();
            writer.WriteStartElement("States");

            writer.WriteAttributeString("IsInGroup", IsInGroup.ToString());
            writer.WriteAttributeString("GroupName", GroupName);
            writer.WriteAttributeString("IsFirstAnimation", IsFirstAnimation.ToString());
            
            // Go through each of our states and save it to XML
            foreach (KeyValuePair<string, State> pair in States)
            {
                // Begin a single <State>
                writer.WriteStartElement("State");

                // Write info about this State as attributes
                writer.WriteAttributeString("Name",       pair.Key);
                writer.WriteAttributeString("IsDefault",  pair.Value.IsDefaultState.ToString());
                writer.WriteAttributeString("InvertedX",  pair.Value.InvertedX.ToString());
                writer.WriteAttributeString("InvertFrame",  pair.Value.InvertFrame.ToString());
                writer.WriteAttributeString("NextState", pair.Value.NextState);
                writer.WriteAttributeString("NextStateDelay", pair.Value.NextStateDelay.ToString(System.Globalization.CultureInfo.InvariantCulture));
                
                writer.WriteAttributeString("ForceBlink",      pair.Value.ForceBlink.ToString());
                writer.WriteAttributeString("ForceBlinkFrame", pair.Value.ForceBlinkFrame.ToString());

                // Begin the <Cycles> for this particular State
                writer.WriteStartElement("Cycles");

                // Write out all the Cycles that will be in our State
                foreach (string identifier in pair.Value.Cycles)
                {
                    writer.WriteElementString("Cycle", identifier);
                }
                // Closes Cycles, then State; the order must mirror the start elements above.
                writer.WriteFullEndElement();
                writer.WriteFullEndElement();
            }
            writer.WriteFullEndElement();

            writer.WriteEndDocument();
        }
    }
    
    public void PrintStates()
    {
        foreach (KeyValuePair<string, State> pair in States)
            Debug.Log("State: " + pair.Key);
    }
}
