/*
 * Sets the required SpriteText's character size to FontSize once, when the object starts.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
public class SpriteTextFontChanger : MonoBehaviour {

    public int FontSize = 1;
    // Use this for initialization
	void Start () {
        gameObject.GetComponent<SpriteText>().SetCharacterSize(FontSize);
	}
}
