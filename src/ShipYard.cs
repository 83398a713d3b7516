/*
 * Draws a ship-selection screen with Unity's immediate-mode GUI, listing five slots whose contents
 * come from PlayerPrefs. Start builds a per-process key prefix, reads each slot's comma-separated
 * data and loads a picture for occupied slots. OnGUI then redraws every slot on each GUI event.
 * Each row shows the ship and its name, an edit button for the selected ship, or a buy offer.
 * OnGUI also records the hovered button's tooltip, and Update reads it to pick the cursor. Every
 * PlayerPrefs key carries the appid prefix, so other code reading these keys must build the same
 * prefix.
 */
using UnityEngine;

public class ShipYard : MonoBehaviour {
	public GUIStyle myButtonStyle;
	public GUIStyle myButtonStyle2;
	public Texture aTexture;
	public Texture2D edit;
	public Texture2D select;
	private string appid;
	public string[] items1;
	public string[] items2;
	private int mousedown;	
	private string hover = "";
	public Texture2D cursorArrow;
	public Texture2D cursorHand;
	public Texture2D infobar;
	public Texture2D slot;
	public Texture2D empty;
	public Texture2D[] shipyard_ship = new Texture2D[6];
	/// <summary>
	/// Index 0 is left unused; indices 1 to 5 hold one slot each. Field 0 is a 1-based index into
	/// items1 and also names the texture, and field 1 does the same for items2.
	/// </summary>
	private string[][] slot_str = new string[6][];
	private string[] ship_str;
		
	// Use this for initialization
	void Start () {		
		// Process id followed by the start-time millisecond, so pid 4120 started at millisecond 37
		// gives "412037". The value stays fixed for the process's lifetime.
		appid = System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + System.Diagnostics.Process.GetCurrentProcess().StartTime.Millisecond.ToString();
		slot_str[1] = PlayerPrefs.GetString(appid + " SLOT_1").Split(char.Parse("," ));
		slot_str[2] = PlayerPrefs.GetString(appid + " SLOT_2").Split(char.Parse("," ));
		slot_str[3] = PlayerPrefs.GetString(appid + " SLOT_3").Split(char.Parse("," ));
		slot_str[4] = PlayerPrefs.GetString(appid + " SLOT_4").Split(char.Parse("," ));
		slot_str[5] = PlayerPrefs.GetString(appid + " SLOT_5").Split(char.Parse("," ));
		
		print(slot_str[1][0]);
		
		if(int.Parse(slot_str[1][0])>0){
			// A slot stored as "3,2" loads the resource "inSpace/3_2_5".
			shipyard_ship[1] = Resources.Load("inSpace/" + slot_str[1][0] + "_" + slot_str[1][1] + "_5", typeof(Texture2D)) as Texture2D;
		}
		if(int.Parse(slot_str[2][0])>0){
			shipyard_ship[2] = Resources.Load("inSpace/" + slot_str[2][0] + "_" + slot_str[2][1] + "_5", typeof(Texture2D)) as Texture2D;
		}
		if(int.Parse(slot_str[3][0])>0){
			shipyard_ship[3] = Resources.Load("inSpace/" + slot_str[3][0] + "_" + slot_str[3][1] + "_5", typeof(Texture2D)) as Texture2D;
		}
		if(int.Parse(slot_str[4][0])>0){
			shipyard_ship[4] = Resources.Load("inSpace/" + slot_str[4][0] + "_" + slot_str[4][1] + "_5", typeof(Texture2D)) as Texture2D;
		}
		if(int.Parse(slot_str[5][0])>0){
			shipyard_ship[5] = Resources.Load("inSpace/" + slot_str[5][0] + "_" + slot_str[5][1] + "_5", typeof(Texture2D)) as Texture2D;
		}
	}
	
	void OnGUI () {
		GUI.depth = 1;	
		int i = 0;
		bool buy_shown = false;
		float width,height;

		// Layout is authored for a 740x430 reference; width and height scale x and y, e.g. on
		// 1480x860 both are 2.
		width = (float)Screen.width/740; //16:9
		height = (float)Screen.height/430; //16:9
		GUI.skin.label.alignment = TextAnchor.UpperLeft;			
		GUI.DrawTexture(new Rect (0, 0, Screen.width, Screen.height), aTexture, ScaleMode.StretchToFill, true, 1.33f);
		
		GUI.DrawTexture(new Rect ( 25*width, 24*height, 358*width, 29*height), infobar, ScaleMode.StretchToFill, true, 1.33f);
		
		// With slot_str.Length of 6 this visits slots 1 to 5.
		for(i=1; i<slot_str.Length; i++){
			// Only the row step 64*(i-1) is scaled by height; the base offset 61 stays in raw pixels.
			GUI.DrawTexture(new Rect (25*width, 61+64*(i-1)*height, 316*width, 63*height), slot, ScaleMode.StretchToFill, true, 1.33f);
			if(int.Parse(slot_str[i][0])>0){
				GUI.DrawTexture(new Rect (29*width, 67+64*(i-1)*height, 60*width, 50*height), shipyard_ship[i], ScaleMode.StretchToFill, true, 1.33f);
				// Stored indices are 1-based, so "3,2" shows items1[2] followed by items2[1].
				GUI.Label (new Rect (89*width, 82+64*(i-1)*height, 800, 50), items1[int.Parse(slot_str[i][0])-1] + " " + items2[int.Parse(slot_str[i][1])-1]);
				// SHIPSELECT holds the slot number of the selected ship, and only that row gets
				// the edit button.
				if(PlayerPrefs.GetInt(appid + " SHIPSELECT") == i){
					// The tooltip "0" is non-empty, so hovering this button makes hover non-empty
					// and switches the cursor to the hand.
					if (GUI.Button (new Rect (198*width,  (79+64*(i-1))*height, 64, 26), new GUIContent("edit", "" + 0), myButtonStyle2)) {		
						Application.LoadLevel(8);
						// TAB 2 is written for edit and TAB 1 for buy, telling scene 8 which tab
						// applies.
						PlayerPrefs.SetInt(appid + " TAB", 2);
					}
				}
			}
			else{
				GUI.DrawTexture(new Rect (29*width, 67+64*(i-1)*height, 60*width, 50*height), empty, ScaleMode.StretchToFill, true, 1.33f);
				// buy_shown marks that the buy offer was already shown, so only the first empty slot
				// gets the buy button; later empties only show a label.
				if(buy_shown == false){
					GUI.Label (new Rect (89*width, 82+64*(i-1)*height, 800, 50), "Buy new ship");
					buy_shown = true;
					if(GUI.Button(new Rect(25*width, 61+64*(i-1)*height, 316*width, 63*height), new GUIContent("", "" + 0))){
						Application.LoadLevel(8);
						PlayerPrefs.SetInt(appid + " TAB", 1);
					}
				}
				else{
					GUI.Label (new Rect (89*width, 82+64*(i-1)*height, 800, 50), "Empty slot");
				}
			}
		}
		
		GUI.color = Color.green;
		GUI.Label (new Rect (32*width, 28*height, 800, 50), "Select ship for configuration!");
		GUI.color = Color.white;
		
		if (GUI.Button (new Rect (528*width,  34*height, 186, 28), new GUIContent("Back to entrance", "" + 0), myButtonStyle)) {			
			Application.LoadLevel(1);
		}		
		// A click freezes hover for the next 20 OnGUI calls, which are counted per call rather
		// than per frame. After that, hover copies GUI.tooltip again, which is "0" over these
		// buttons and empty elsewhere.
		if (Input.GetMouseButtonDown(0)) {
            mousedown = 20;
		}
		if (mousedown<0){hover=GUI.tooltip;}
		mousedown--;
	}


	void Update () {
		// An empty hover gives the arrow cursor; anything else gives the hand with its hotspot at
		// (4,0).
		if(string.Compare(hover, "") == 0){		
        Cursor.SetCursor(cursorArrow, Vector2.zero, CursorMode.Auto);
		}else{        
        Cursor.SetCursor(cursorHand, new Vector2(4,0), CursorMode.Auto);
		}	
	}
	
	[RPC]
	void SectorMSG(string msg)
    {
        // The message is "type,sector", so "2,7" yields type 2 and sector 7, and it is only
        // handled when sector matches the stored SECTOR.
        string[] spl = msg.Split(char.Parse(","));
		print(msg);
        int type = int.Parse(spl[0]);
        int sector = int.Parse(spl[1]);

        if (PlayerPrefs.GetInt(appid + " SECTOR") == sector)  //is this my location?
        {
            switch (type)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
				case 4:
                    break;					
            }
        }
    }
}
