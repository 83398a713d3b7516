/*
 * Runs the planet menu screen. Start reads the player id, last planet and backend address from
 * PlayerPrefs keys prefixed with a per-process appid. It then starts coroutines that post to PHP
 * pages under db_url and copy hangar slots, ships, guns, extensions, galaxy sectors, classes,
 * types, guilds and the planet's sector into more prefixed keys, with flags such as LOADSHIPS
 * keeping most of these to one load. OnGUI draws the menu, whose Launch button asks the server to
 * launch, and the ProtocolMSG and SectorMSG RPCs apply the server's answers and sector broadcasts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;

public class Planet : uLink.MonoBehaviour {
	
	public GUIStyle myTextFieldStyle;
	public GUIStyle myButtonStyle;

	
	private Texture2D myGUITexture;
	public Texture2D back_img;
	public Texture2D tile_img;
	
	private int client_id;
	private int last_planet;
	private string appid;
	private int sector_id;
	private int guild_id;
	private int class_id;
	private int type_id;
	private string message;
	private int ship_id;
	/// <summary>
	/// Counts OnGUI calls before tooltips are read again; OnGUI sets it to 20 on a left click and
	/// lowers it on every call.
	/// </summary>
	private int mousedown;
	
	/// <summary>
	/// Index of the menu button being laid out; OnGUI raises it before each button and puts it back
	/// to -1 after the last, so the first shown button gets 0.
	/// </summary>
	private int planet_button = -1;
	
	public Texture2D cursorArrow;
	public Texture2D cursorHand;
	
	public Material mat;
	
	private string hover = string.Empty;
	
	private string selected_class = string.Empty;
	
	/// <summary>
	/// Start replaces this with the stored DB_URL value before any request starts.
	/// </summary>
	private string db_url = "http://localhost/unitymysql/";
	
	
	
	private sector_class[] sector = new sector_class[300];
	
	private void Start(){
		
		// Same expression as in Chat, so within one process both classes read and write one set of
		// prefixed keys.
		appid = System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + System.Diagnostics.Process.GetCurrentProcess().StartTime.Millisecond.ToString();
		
		db_url = PlayerPrefs.GetString(appid + " DB_URL");
		
		client_id = PlayerPrefs.GetInt(appid);
		last_planet = PlayerPrefs.GetInt(appid + " LASTPLANET");
		
		// The background comes from Resources/Planets and is named by the last planet number, e.g.
		// 4 loads "planet4".
		myGUITexture = Resources.Load("Planets/planet" + last_planet, typeof(Texture2D)) as Texture2D;
		
		// The flag is set as soon as the six requests (slots 1 to 6) start; a failed slot clears it,
		// so the next visit asks again.
		if(PlayerPrefs.GetInt(appid + " LOADHANGER") == 0){
			for(int i = 1; i < 7; i++){
				StartCoroutine(get_user_ship_id_info(PlayerPrefs.GetString(appid + " USERNAME"),i));
			}
			
			PlayerPrefs.SetInt(appid + " LOADHANGER", 1);
		}
		
		// The flag is set right after the requests start; get_ship_info sets it again when it
		// reaches "Empty".
		if(PlayerPrefs.GetInt(appid + " LOADSHIPS") == 0){
			StartCoroutine(get_ship_info());
			StartCoroutine(get_item_info("gun_info.php", "gun_id", "GUN_"));
			StartCoroutine(get_item_info("ext_info.php", "ext_id", "EXT_"));
			PlayerPrefs.SetInt(appid + " LOADSHIPS", 1);
		}
		
		// get_galaxy_info sets LOADGALAXY when the backend answers "Empty".
		if(PlayerPrefs.GetInt(appid + " LOADGALAXY") == 0){
			StartCoroutine(get_galaxy_info());
		}
		
		if(PlayerPrefs.GetInt(appid + " LOADCLASS") == 0){
			
			StartCoroutine(get_class());
		}
		
		if(PlayerPrefs.GetInt (appid + " LOADTYPE") == 0){
			
			StartCoroutine(get_type());
		}
		
		// Guild names are fetched on every Start, as no flag guards them.
		StartCoroutine(get_guild_info());
		
		
		if(PlayerPrefs.GetInt(appid + " LOADUSER") == 0){
			
			
			
			UnityEngine.Debug.Log("User Initialized.");
			
			StartCoroutine(get_planet_sector(PlayerPrefs.GetInt(appid + " LASTPLANET")));
			
			
		}
		
		// Every Start resets RANDOM_0 to RANDOM_38 to -1.
		for(int i = 0; i < 39; i++){
			PlayerPrefs.SetFloat(appid + " RANDOM_" + i, -1.0f);
			
		}
		

		// Format: "client_id,14,sector". Until get_planet_sector has answered (LOADUSER), the sector
		// is not known, and get_planet_sector sends this once it is.
		if(PlayerPrefs.GetInt(appid + " LOADUSER") == 1){
			networkView.RPC("ToServerMSG", uLink.RPCMode.Server, string.Empty + client_id + ",14," + PlayerPrefs.GetInt(appid + " SECTOR"));
		}
		
		string slot = PlayerPrefs.GetString(appid + " SLOT_" + PlayerPrefs.GetInt(appid + " SHIPSELECT"));
		// Only the first character of the selected slot's text is kept, and only when it is a digit.
		// Launch is shown only when it is above 0. get_user_ship_id_info sets it again when the
		// selected slot answers.
		selected_class = slot_digit(slot);
		
		
		
		
	}
	
	private void Update(){
		
		
	}
	
	private void OnGUI(){
		
		GUI.depth = 1;
		
		// Menu positions are scaled from a 740 by 430 layout; at 1480 by 860 both factors are 2.
		float wid = (Screen.width / 740f);
		float hgt = (Screen.height / 430f);
		
		//draw GUI;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), myGUITexture, ScaleMode.StretchToFill, true, 1.33f);
		
		GUI.DrawTexture(new Rect(27, 23, 685, 59), tile_img, ScaleMode.StretchToFill, true, 1.33f);
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), back_img, ScaleMode.StretchToFill, true, 1.33f);
		
		
		GUI.skin.button.alignment = TextAnchor.UpperLeft;
		GUI.contentColor = Color.black;
		// Font size grows with both factors at once, e.g. 2 times 2 times 12 gives 48.
		GUI.skin.button.fontSize = (int)(wid * hgt * 12);
		GUI.skin.button.fontStyle = FontStyle.Bold;
		
		// The Compare check keeps int.Parse off an empty slot; selected_class is empty or one digit.
		if(string.Compare(selected_class, string.Empty) != 0 && int.Parse(selected_class) > 0){
			planet_button++;	
			// Sends "client_id,2,sector" after setting JUMP to 0; the scene changes only when
			// ProtocolMSG gets code 2 back for this client.
			if(GUI.Button(new Rect((528) * wid, (45 + planet_button) * hgt, 186, 28), new GUIContent("Launch", string.Empty + 0), myButtonStyle)){
				PlayerPrefs.SetFloat(appid + " JUMP", 0.0f);
				networkView.RPC("ToServerMSG", uLink.RPCMode.Server, string.Empty + client_id + ",2," + PlayerPrefs.GetInt(appid + " SECTOR"));
			}
		}
		
		planet_button++;
		// Rows are 24 layout units apart. With Launch shown, this is index 1 at y 69 times hgt;
		// without it, index 0 at y 45 times hgt, so every later row moves up.
		if(GUI.Button(new Rect((528) * wid, (45 + (24 * planet_button)) * hgt, 186, 28), new GUIContent("Ship Yard", string.Empty + 0), myButtonStyle)){
			
			Application.LoadLevel(5);
		
		}
		
		planet_button++;
		if(GUI.Button(new Rect((528) * wid, (45 + (24 * planet_button)) * hgt, 186, 28), new GUIContent("Stock Market", string.Empty + 0), myButtonStyle)){

			Application.LoadLevel(6);
			
			
		}
		
		planet_button++;
		if(GUI.Button(new Rect((528) * wid, (45 + (24 * planet_button)) * hgt, 186, 28), new GUIContent("Gen Irium Bar", string.Empty + 0), myButtonStyle)){
			
					
					
		}
		
		planet_button++;
		if(GUI.Button(new Rect((528) * wid, (45 + (24 * planet_button)) * hgt, 186, 28), new GUIContent("Your Home", string.Empty + 0), myButtonStyle)){
			
					
					
		}
		
		planet_button++;
		if(GUI.Button(new Rect((528) * wid, (45 + (24 * planet_button)) * hgt, 186, 28), new GUIContent("Information Center", string.Empty + 0), myButtonStyle)){
			
					
					
		}
		
		planet_button++;
		if(GUI.Button(new Rect((528) * wid, (45 + (24 * planet_button)) * hgt, 186, 28), new GUIContent("Leave The Reuinon", string.Empty + 0), myButtonStyle)){
			
			
			Application.Quit();
			
		}
		
		
		
		planet_button = -1;
	
		
		
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		GUI.contentColor = Color.white;
		GUI.skin.button.fontSize = (int)(wid * hgt * 12);
		GUI.skin.button.fontStyle = FontStyle.Normal;
		GUI.color = Color.green;
		
		GUI.Label(new Rect(45, 46, 400, 25), "Welcome on Planet");
		
		GUI.color = Color.white;
		
		if(Input.GetMouseButtonDown(0)){
			mousedown = 20;
		}
		
		// After a click, the counter runs from 20 down to 0 over 21 calls without touching hover,
		// and the 22nd call reads GUI.tooltip again.
		if(mousedown < 0){
			hover = GUI.tooltip;
			
				
		}

		mousedown--;
		

	}
	
	/// <summary>
	/// The first character of a slot's text when it is a digit, else empty.
	/// </summary>
	private string slot_digit(string slot) {
		// For example, "3abc" gives "3", while "" or "x3" give an empty string.
		return slot.Length > 0 && char.IsDigit(slot[0]) ? slot[0].ToString() : string.Empty;
	}
	
	/// <summary>
	/// The raw response is stored under SLOT_&lt;id&gt;. On error the previous value stays and
	/// LOADHANGER is cleared, so the next visit asks again.
	/// </summary>
	private IEnumerator get_user_ship_id_info(string name, int id) {
        WWWForm form = new WWWForm();

        // Slot 3 is posted as "slot_3" together with the user name.
        form.AddField("slot", "slot_" + id);
		form.AddField("user_name", name);
		
        WWW webRequest = new WWW(db_url + "user_hanger_info.php", form);

        yield return webRequest;
        if (webRequest.error != null) {
			PlayerPrefs.SetInt(appid + " LOADHANGER", 0);
        } else {
			PlayerPrefs.SetString(appid + " SLOT_" + id, webRequest.text);
			if(id == PlayerPrefs.GetInt(appid + " SHIPSELECT")){
				selected_class = slot_digit(webRequest.text);
			}
		}
    }
	
	/// <summary>
	/// The response must be a bare integer. Otherwise int.Parse throws and neither SECTOR nor
	/// LOADUSER is written, so the next visit asks again.
	/// </summary>
	private IEnumerator get_planet_sector(int id) {
        WWWForm form = new WWWForm();

        form.AddField("planet", id);
        
        WWW webRequest = new WWW(db_url + "planet_sector.php", form);

        yield return webRequest;
        // A network error writes nothing, so LOADUSER stays 0.
        if (webRequest.error != null) {
        } else {
			
			PlayerPrefs.SetInt(appid + " SECTOR", int.Parse(webRequest.text));
			PlayerPrefs.SetInt(appid + " LOADUSER", 1);
			
			UnityEngine.Debug.Log("Sector: " + PlayerPrefs.GetInt(appid + " SECTOR"));
			networkView.RPC("ToServerMSG", uLink.RPCMode.Server, string.Empty + client_id + ",14," + PlayerPrefs.GetInt(appid + " SECTOR"));
			
		}
    }
	
	/// <summary>
	/// Asks for sectors 1 to 299 in turn and stops at the first "Empty", which sets LOADGALAXY. A
	/// failed request skips that id, and if no "Empty" comes, the flag stays 0 and the next Start
	/// reloads.
	/// </summary>
	private IEnumerator get_galaxy_info() {
		WWWForm form = new WWWForm();
        sector_id = 1;
		while(sector_id < 300){
        
			form.AddField("sector_id", sector_id);
        
			WWW webRequest = new WWW(db_url + "galaxy_info.php", form);

			yield return webRequest;
			if (webRequest.error != null) {
			} else {
				
				if(string.Compare (webRequest.text, "Empty") == 0){
					PlayerPrefs.SetInt(appid + " LOADGALAXY", 1);
					UnityEngine.Debug.Log("Galaxy Initialized.");
					yield break;
				}
			
				
				UnityEngine.Debug.Log(webRequest.text);
				string[] temp_str = webRequest.text.Split(","[0]);
				
				
				
				// The key is SECTOR plus the sixth field plus the id, so an answer whose sixth
				// field is 7 for sector 12 goes to " SECTOR7_12"; fewer than six fields makes the
				// index throw and ends the coroutine.
				PlayerPrefs.SetString(appid + " SECTOR" + temp_str[5] + "_" + sector_id, webRequest.text);
				
				
			}
			sector_id++;
		}
    }
	
	/// <summary>
	/// Walks guilds 1 to 299 and keeps only the first comma field of each answer under
	/// GUILD_&lt;id&gt;, stopping at "Empty" without setting any flag.
	/// </summary>
	private IEnumerator get_guild_info() {
		WWWForm form = new WWWForm();
		guild_id = 1;
		while(guild_id < 300){
        
			form.AddField("guild_id", guild_id);
			
			WWW webRequest = new WWW(db_url + "guild_info.php", form);
			
			yield return webRequest;
			if (webRequest.error != null) {
			} else {
				string[] temp_str = webRequest.text.Split(","[0]);
				
				if(string.Compare(webRequest.text, "Empty") == 0){
					yield break;
				}
				
				PlayerPrefs.SetString(appid + " GUILD_" + guild_id, temp_str[0]);
				
			}
			guild_id++;
		}
	}
	
	/// <summary>
	/// Walks ships 1 to 47 and stops at the first "Empty".
	/// </summary>
	private IEnumerator get_ship_info() {
		
		ship_id = 1;
		while(ship_id < 48){
			WWWForm form = new WWWForm();
			form.AddField("ship_id", ship_id);
			
			WWW webRequest = new WWW(db_url + "ship_info.php", form);
			
			yield return webRequest;
			if (webRequest.error != null) {
			} else {
				
				string[] temp_str = webRequest.text.Split(","[0]);
				
				if(string.Compare(webRequest.text, "Empty") == 0){
					PlayerPrefs.SetInt(appid + " LOADSHIPS", 1);
					UnityEngine.Debug.Log("Ships Initialized.");
					yield break;
				}
				// The key has no space after appid and is built from the first two fields, e.g. an
				// answer starting "3,2," goes to "SHIP_3,2"; the whole answer is the value.
				PlayerPrefs.SetString(appid + "SHIP_" + temp_str[0] + "," + temp_str[1], webRequest.text);
				
				UnityEngine.Debug.Log(webRequest.text);
			}
			ship_id++;
			
		}
		
	}
	
	/// <summary>
	/// Loads guns or extensions with ids 1 to 15, stopping at the first "Empty". The whole answer
	/// is stored under a key with no space after appid, as Shop reads it.
	/// </summary>
	private IEnumerator get_item_info(string page, string field, string key) {
		
		int item_id = 1;
		while(item_id < 16){
			WWWForm form = new WWWForm();
			form.AddField(field, item_id);
			
			WWW webRequest = new WWW(db_url + page, form);
			
			yield return webRequest;
			if (webRequest.error != null) {
			} else {
				
				if(string.Compare(webRequest.text, "Empty") == 0){
					yield break;
				}
				PlayerPrefs.SetString(appid + key + item_id, webRequest.text);
			}
			item_id++;
			
		}
		
	}
	
	/// <summary>
	/// Walks classes 1 to 9 into CLASS_&lt;id&gt; and sets LOADCLASS at the first "Empty"; without
	/// one, the flag stays 0.
	/// </summary>
	private IEnumerator get_class() {
		
		class_id = 1;
		while(class_id < 10){
			WWWForm form = new WWWForm();
			form.AddField("class_id", class_id);
			
			WWW webRequest = new WWW(db_url + "class.php", form);
			
			yield return webRequest;
			if (webRequest.error != null) {
			} else {
				
				string[] temp_str = webRequest.text.Split(","[0]);
				
				if(string.Compare(webRequest.text, "Empty") == 0){
					PlayerPrefs.SetInt(appid + " LOADCLASS", 1);
					UnityEngine.Debug.Log("Class Initialized.");
					yield break;
				}
				PlayerPrefs.SetString(appid + " CLASS_" + class_id, webRequest.text);
				
			}
			class_id++;
			
		}
		
	}
	
	/// <summary>
	/// Same pattern for types 1 to 10 into TYPE_&lt;id&gt;, with LOADTYPE.
	/// </summary>
	private IEnumerator get_type() {
		
		type_id = 1;
		while(type_id < 11){
			WWWForm form = new WWWForm();
			form.AddField("type_id", type_id);
			
			WWW webRequest = new WWW(db_url + "type.php", form);
			
			yield return webRequest;
			if (webRequest.error != null) {
			} else {
				
				string[] temp_str = webRequest.text.Split(","[0]);
				
				if(string.Compare(webRequest.text, "Empty") == 0){
					PlayerPrefs.SetInt(appid + " LOADTYPE", 1);
					UnityEngine.Debug.Log("Type Initialized.");
					yield break;
				}
				PlayerPrefs.SetString(appid + " TYPE_" + type_id, webRequest.text);
				
			}
			type_id++;
			
		}
		
	}
	
	/// <summary>
	/// Expects "code,client,..." and acts only on messages for this client; code 2, the reply to
	/// Launch, loads scene 3.
	/// </summary>
	[RPC] private void ProtocolMSG(string msg){
		
		string[] temp_str = msg.Split(","[0]);
		
		// A non-numeric first or second field makes int.Parse throw.
		int id = int.Parse(temp_str[0]);
		int c_id = int.Parse(temp_str[1]);
		
		
		
			if(client_id == c_id){
				switch(id){
					
					case 2:
							
						print("Launch");	
						
						Application.LoadLevel(3);
						
					break;
				
					case 4:
					
					break;
					
				}
			
			}
	
		
	}
	
	/// <summary>
	/// Expects "code,sector,..." and ignores broadcasts for any sector but the player's stored
	/// SECTOR.
	/// </summary>
	[RPC] private void SectorMSG(string msg){
		
		string[] temp_str = msg.Split(","[0]);
		int id = int.Parse(temp_str[0]);
		
		int sec = int.Parse(temp_str[1]);
		
		if(PlayerPrefs.GetInt(appid + " SECTOR") == sec){
		
		switch(id){
			
			case 1:
			
				// Code 1 re-splits the whole message on colons and keeps the part after the first
				// one, e.g. "1,12:list" stores "list".
				temp_str = msg.Split(":"[0]);
				
				PlayerPrefs.SetString(appid + " SECTORUSERS", temp_str[1]);
			
			break;
			
			case 4:
			
					
				
				// Code 4 carries 18 values after code and sector: fields 2 to 7 go to BUY_GOODS1
				// to 6, fields 8 to 13 to SELL_GOODS1 to 6, and fields 14 to 19 to QUANTITY_GOODS1
				// to 6. A message with fewer than 20 fields throws part way, and the keys written
				// before that point keep their new values.
				PlayerPrefs.SetString(appid + " BUY_GOODS1",  temp_str[2]);
				PlayerPrefs.SetString(appid + " BUY_GOODS2",  temp_str[3]);
				PlayerPrefs.SetString(appid + " BUY_GOODS3",  temp_str[4]);
				PlayerPrefs.SetString(appid + " BUY_GOODS4",  temp_str[5]);
				PlayerPrefs.SetString(appid + " BUY_GOODS5",  temp_str[6]);
				PlayerPrefs.SetString(appid + " BUY_GOODS6",  temp_str[7]);
				PlayerPrefs.SetString(appid + " SELL_GOODS1", temp_str[8]);
				PlayerPrefs.SetString(appid + " SELL_GOODS2", temp_str[9]);
				PlayerPrefs.SetString(appid + " SELL_GOODS3", temp_str[10]);
				PlayerPrefs.SetString(appid + " SELL_GOODS4", temp_str[11]);
				PlayerPrefs.SetString(appid + " SELL_GOODS5", temp_str[12]);
				PlayerPrefs.SetString(appid + " SELL_GOODS6", temp_str[13]);
				PlayerPrefs.SetString(appid + " QUANTITY_GOODS1",  temp_str[14]);
				PlayerPrefs.SetString(appid + " QUANTITY_GOODS2",  temp_str[15]);
				PlayerPrefs.SetString(appid + " QUANTITY_GOODS3",  temp_str[16]);
				PlayerPrefs.SetString(appid + " QUANTITY_GOODS4",  temp_str[17]);
				PlayerPrefs.SetString(appid + " QUANTITY_GOODS5",  temp_str[18]);
				PlayerPrefs.SetString(appid + " QUANTITY_GOODS6",  temp_str[19]);
			
			
			
			break;
			
		
			
			}
		}
		
	}
	
	
	/// <summary>
	/// Has no body here; the calls above send this RPC to the server instead of running it locally.
	/// </summary>
	[RPC] private void ToServerMSG(string msg){
		
	}
	
	
	
	
	
	
	
	
	
}
