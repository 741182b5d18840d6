using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// One timed scene transition; loading points each named animated icon or the camera at this
/// transition and lets it read its own keyframes.
/// </summary>
public class Transition
{
    public TransitionMethod TransitionType { get; set; }
    public Phase Phase { get; set; }
    public float Length { get; set; }
    public Scene Scene { get; set; }
    
    private static float LoadDelayTime = 0.1f;
    
    public Transition()
    {
        Length = 3;
        TransitionType = TransitionMethod.PanRight;
    }

    public IEnumerator LoadFromXML(XmlReader reader, bool ignoreLoadDelay)
    {
        // Read out XML attributes to start this particular Transition
        TransitionType = (TransitionMethod)Enum.Parse(typeof(TransitionMethod), reader.GetAttribute("Type"));
        Phase = (Phase)Enum.Parse(typeof(Phase), reader.GetAttribute("Phase"));
        // Parsed with the invariant culture (a dot decimal), like the ToString used in SaveXML.
        Length = float.Parse(reader.GetAttribute("Length"), CultureInfo.InvariantCulture);
        
        // Read through each one of the AnimatedIcons of this transition
        while (reader.Read())
        {
            // Found the end of this Transition
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Transition")
                break;
                
            // Find <AnimatedIcons>
            if (reader.Name == "AnimatedIcons")
            {
                // While we don't hit </AnimatedIcons>
                while (reader.Read())
                {
                    // Found the end of <AnimatedIcons>
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "AnimatedIcons")
                        break;
        
                    // Found AnimatedIcon
                    if (reader.Name == "AnimatedIcon")
                    {
                        string wName  = reader.GetAttribute("Name");
                        string wWidth = reader.GetAttribute("Width");
                        
                        AnimatedIcon wAnimatedIcon;
                        
                        // We are referring to an AnimatedElement Icon
                        if (wWidth != null && wWidth != String.Empty)
                            wAnimatedIcon = Scene.GetAEAnimatedIcon(wName);
                        else
                            wAnimatedIcon = Scene.GetAnimatedIcon(wName);
                            
                        // Must be set before LoadFromXML so the icon stores its data under this
                        // transition.
                        wAnimatedIcon.CurrentTransition = this;
                        wAnimatedIcon.LoadFromXML(reader);
                    }
                    
                    else if (reader.Name == "AnimatedCamera")
                    {
                        GameObject mainCamera       = GameObject.FindGameObjectWithTag("MainCamera");
                        // Reuses the camera's existing AnimatedCamera and only registers it in
                        // this scene if it is missing from the list.
                        AnimatedIcon animatedCamera = mainCamera.GetComponent("AnimatedCamera") as AnimatedIcon;
                        
                        if (animatedCamera == null)
                        {
                            animatedCamera = mainCamera.AddComponent<AnimatedCamera>();
                            Scene.AddAnimatedIcon(animatedCamera);
                        }
                        // There exists an animatedCamera but it's not in this scene's animatedicon list
                        else if (!Scene.AnimatedIcons.Contains(animatedCamera))
                            Scene.AddAnimatedIcon(animatedCamera);
                        
                        animatedCamera.CurrentTransition = this;
                        animatedCamera.LoadFromXML(reader);
                    }
                    
                    // Activates a delay between AnimatedIcon loading
                    if (!ignoreLoadDelay)
                        yield return new WaitForSeconds(LoadDelayTime);
                }
            }
        }
    }
    
    public void SaveXML(XmlWriter writer)
    {
        // Write out our transition first
        writer.WriteStartElement("Transition");
        writer.WriteAttributeString("Type", TransitionType.ToString());
        writer.WriteAttributeString("Phase", Phase.ToString());
        writer.WriteAttributeString("Length", Length.ToString(CultureInfo.InvariantCulture));
        
        // Write out all our AnimatedIcon's
        writer.WriteStartElement("AnimatedIcons");
        // Writes every icon in the scene under this transition, whether or not it was loaded from
        // it.
        foreach (AnimatedIcon wAnimIcon in Scene.AnimatedIcons)
        {
            wAnimIcon.CurrentTransition = this;
            wAnimIcon.WriteXML(writer);
        }
        writer.WriteFullEndElement();
        
        writer.WriteFullEndElement();
    }
}
