using UnityEngine;

public class hangar : uLink.MonoBehaviour
{ 
	public Texture2D back_img;
	public Texture2D repair_bg_img;
	// Use this for initialization
	void Start () {
	
	}

	void OnGUI()
	{
		// The full-screen background is drawn first, so the repair panel shows over it.
		GUI.DrawTexture( new Rect(0 , 0, Screen.width, Screen.height) , back_img,
		                ScaleMode.StretchToFill, true, 1.33f) ;
		
		GUI.DrawTexture( new Rect(14 , 50, 530, 300) , repair_bg_img,
		                ScaleMode.StretchToFill, true, 1.33f) ;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
