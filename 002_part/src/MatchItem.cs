using UnityEngine;

public class MatchItem : MonoBehaviour {

    public int Id { get; set; }
	
	// Use this for initialization
	void Start () {
		GetComponent<MeshRenderer>().material.shader = Shader.Find("Unlit/Transparent");
	}

	private AudioClip mClip;
	/// <summary>
	/// The clip is looked up by the texture name. A missing clip leaves mClip null, and PlayClip
	/// then stays silent.
	/// </summary>
	public void LoadClip( string name ){
		mClip = (AudioClip) Resources.Load( "Audio/CharacterNames/" + name );
	}

    // Update is called once per frame
    void Update()
    {

    }

	public void PlayClip(){
		if(mClip){
		AudioManagerScript.PushClipToStack( mClip );
		}
	}
}
