/*
 * Draws a star map for the player's current zone and lets the player jump to a linked sector or
 * request a scan by name. Start loads up to 300 sector records from PlayerPrefs, using keys
 * prefixed with a per-process id, and fetches gate flags for planet sectors from a web script.
 * OnGUI redraws every frame from that array and from the SECTOR preference, which holds the
 * current sector. Server messages arrive through the RPC handlers and update the scan marker or
 * the sector's user list, which OnGUI and later scenes read back.
 */
using System;
using UnityEngine; 
using System.Text;
using System.Collections; 

public class Map : uLink.MonoBehaviour { 
	public  GUIStyle myTextFieldStyle;
	public  GUIStyle myButtonStyle;
	public  Texture  zone0;
	public  Texture  zone1;
	public  Texture  zone2;
	public  Texture  bTexture;
	public  Texture  planet_img;
	public  Texture  planet_current_img;
	public  Texture  gate_img;
	public  Texture  long_img;
	public  Texture  short_img;
	public  Texture  planet_short_img;
	public  Texture  short_current_img;
	public  Texture  scan_large_img;
	public  Texture  scan_small_img;
	
	/// <summary>
	/// Built from the process id plus the millisecond of its start time, so each running client
	/// reads and writes its own set of PlayerPrefs keys.
	/// </summary>
	private string   appid;
	private	Vector3  mousePos2D;
	private int      client_id;
	private int      start; 
	private int      zone;
	private bool     press=true;
	private int      n=0;
	private int      mousedown=0;
	private string   db_url="http://localhost/unitymysql/";
	/// <summary>
	/// Indexed by sector id; slot 0 is never filled, because Start begins at 1.
	/// </summary>
	private sector_class[] sector=new sector_class[300];
	/// <summary>
	/// Stays -1 until a type 6 protocol message names a sector; only then does OnGUI draw the scan
	/// marker.
	/// </summary>
	private int      scan_sector=-1;
	private string   scan_name=string.Empty;
	private string   hover=string.Empty;
	public  Texture2D cursorArrow;
	public  Texture2D cursorHand;


	void Start() {
		appid=System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + System.Diagnostics.Process.GetCurrentProcess().StartTime.Millisecond.ToString();
		client_id=PlayerPrefs.GetInt(appid);
		db_url=PlayerPrefs.GetString(appid + " DB_URL");	
		
		for(int n=1;n<sector.Length;n++) {
			sector[n]=new sector_class();
		}
	
		zone=PlayerPrefs.GetInt(appid + " ZONE");
		start=PlayerPrefs.GetInt(appid + " ZONESTART");
		
		// Each record is 11 comma-separated integers: id, x, y, planet, safe field, zone, then up
		// to five linked sector ids. Loading stops at the first missing record, and n counts the
		// records read.
		for(int i=start;i<sector.Length;i++) {
			string[] data;

			data=PlayerPrefs.GetString(appid + " SECTOR" + zone + "_" + i).Split(char.Parse(","));
			if(string.Compare(data[0],string.Empty)==0) {
				break;
			}
			
			sector[i].id=int.Parse(data[0]);
			sector[i].x=int.Parse(data[1]);
			// The y value is negated so that larger stored y values are drawn higher on screen,
			// where GUI y grows downward.
			sector[i].y=-int.Parse(data[2]);
			sector[i].planet=int.Parse(data[3]);
			sector[i].safe_field=int.Parse(data[4]);
			sector[i].zone=int.Parse(data[5]);
			sector[i].s_con[1]=int.Parse(data[6]);
			sector[i].s_con[2]=int.Parse(data[7]);
			sector[i].s_con[3]=int.Parse(data[8]);
			sector[i].s_con[4]=int.Parse(data[9]);
			sector[i].s_con[5]=int.Parse(data[10]);

			if(sector[i].planet>0) {
				StartCoroutine(get_planet_info(i));
			}
			
			
			n++;
		}
		
		scan_name=PlayerPrefs.GetString(appid + " SCAN");
	} 
	
	void OnGUI() {

		GUI.depth=1;

		Event e = Event.current;
		// Buttons and panels are laid out on a 740 by 430 grid and scaled to the real screen; on a
		// 1480 by 860 screen both factors are 2.
		float x_conv=Screen.width/740f;
		float y_conv=Screen.height/430f;
		GUI.skin.settings.cursorColor=Color.white;
		
		int i;
		i=PlayerPrefs.GetInt(appid + " SECTOR");

		// Zones 0 to 2 each have a background; any other zone value draws none.
		if(PlayerPrefs.GetInt(appid + " ZONE")==0) {
			GUI.DrawTexture(new Rect(10*x_conv, 11*y_conv, 720*x_conv, 383*y_conv), zone0 ,ScaleMode.StretchToFill , true, 1.33f);
		}
		if(PlayerPrefs.GetInt(appid + " ZONE")==1) {
			GUI.DrawTexture(new Rect(10*x_conv, 11*y_conv, 720*x_conv, 383*y_conv), zone1 ,ScaleMode.StretchToFill , true, 1.33f);
		}
		if(PlayerPrefs.GetInt(appid + " ZONE")==2) {
			GUI.DrawTexture(new Rect(10*x_conv, 11*y_conv, 720*x_conv, 383*y_conv), zone2 ,ScaleMode.StretchToFill , true, 1.33f);
		}
		
		Color my_gray=new Color(68/100f,64/100f,42/100f);
		Color my_white=Color.white;
		
		// draw gray lines
		for(int m=start;m<=n+start;m++) {
			for(int j=1;j<=5;j++) {
				if(sector[m].s_con[j]>0) {
					if(Application.platform==RuntimePlatform.WindowsPlayer || Application.platform==RuntimePlatform.WindowsEditor) {	
						// The line ends sit at Screen.height/2-69, six pixels below the icon
						// corner at (Screen.height-150)/2, so they meet near an icon's centre. For
						// x=10, y=-4 on 1280 by 720 the icon corner is (690, 265) and the line
						// point is (695, 271).
						Drawing.DrawLine(new Vector2(Screen.width/2+5+sector[m].x*5,Screen.height/2-69+sector[m].y*5), new Vector2(Screen.width/2+5+sector[sector[m].s_con[j]].x*5,Screen.height/2-69+sector[sector[m].s_con[j]].y*5), my_gray, 1, true);
					}
					if(Application.platform==RuntimePlatform.Android) {	
						Drawing.DrawLineMac(new Vector2(Screen.width/2+5+sector[m].x*5,Screen.height/2-69+sector[m].y*5), new Vector2(Screen.width/2+5+sector[sector[m].s_con[j]].x*5,Screen.height/2-69+sector[sector[m].s_con[j]].y*5), my_gray, 1, true);
					}
				}
			}
		}
		
		// draw white lines from the current sector
		
		for(int j=1;j<=5;j++) {
			// Current-sector links are drawn again, white and two pixels wide, over the gray
			// lines.
			if(sector[i].s_con[j]>0) {
				if(Application.platform==RuntimePlatform.WindowsPlayer || Application.platform==RuntimePlatform.WindowsEditor) {	
					Drawing.DrawLine(new Vector2(Screen.width/2+5+sector[i].x*5,Screen.height/2-69+sector[i].y*5), new Vector2(Screen.width/2+5+sector[sector[i].s_con[j]].x*5,Screen.height/2-69+sector[sector[i].s_con[j]].y*5), my_white, 2, true);
				}
				if(Application.platform==RuntimePlatform.Android) {	
					Drawing.DrawLineMac(new Vector2(Screen.width/2+5+sector[i].x*5,Screen.height/2-69+sector[i].y*5), new Vector2(Screen.width/2+5+sector[sector[i].s_con[j]].x*5,Screen.height/2-69+sector[sector[i].s_con[j]].y*5), my_white, 2, true);
				}
			}
		}
	
		// draw planets
		for(int j=start;j<=n+start;j++) {
			if(sector[j].planet>0) {
				// isgate is filled in later by get_planet_info, so until its reply arrives a gate
				// sector draws as a plain planet.
				if(sector[j].isgate>0) {
					if(sector[j].id==i) {
						GUI.DrawTexture(new Rect(Screen.width/2+(sector[j].x*5-6), (Screen.height-150)/2+(sector[j].y*5-6), 25, 25), planet_current_img ,ScaleMode.StretchToFill , true, 1.33f);
					}
					else {					
						GUI.DrawTexture(new Rect(Screen.width/2+(sector[j].x*5-6), (Screen.height-150)/2+(sector[j].y*5-6), 25, 25), gate_img ,ScaleMode.StretchToFill , true, 1.33f);
					}
				}
				else {
					if(sector[j].id==i) {
						GUI.DrawTexture(new Rect(Screen.width/2+(sector[j].x*5-6), (Screen.height-150)/2+(sector[j].y*5-6), 25, 25), planet_current_img ,ScaleMode.StretchToFill , true, 1.33f);
					}
					else {
						GUI.DrawTexture(new Rect(Screen.width/2+(sector[j].x*5-6), (Screen.height-150)/2+(sector[j].y*5-6), 25, 25), planet_img ,ScaleMode.StretchToFill , true, 1.33f);
					}
				}
			}
		}
		
		// draw sectors
		for(int j=start;j<=n+start;j++) {
			
			if(sector[j].planet==0) {
				if(sector[j].id==i) {
					GUI.DrawTexture(new Rect(Screen.width/2+sector[j].x*5, (Screen.height-150)/2+sector[j].y*5, 12, 12), short_current_img ,ScaleMode.StretchToFill , true, 1.33f);
				} else if(sector[j].id>0) {
					GUI.DrawTexture(new Rect(Screen.width/2+sector[j].x*5, (Screen.height-150)/2+sector[j].y*5, 12, 12), long_img ,ScaleMode.StretchToFill , true, 1.33f);
				}
			}
			// Only sectors linked from the current sector get the highlight and a clickable
			// button, so a jump can only reach a neighbour.
			if(j==sector[i].s_con[1] || j==sector[i].s_con[2] || j==sector[i].s_con[3] || j==sector[i].s_con[4] || j==sector[i].s_con[5]) {
				
				if(sector[j].planet>0) {
					GUI.DrawTexture(new Rect(Screen.width/2+(sector[j].x*5-6), (Screen.height-150)/2+(sector[j].y*5-6), 25, 25), planet_short_img ,ScaleMode.StretchToFill , true, 1.33f);
				}
				else {
					GUI.DrawTexture(new Rect(Screen.width/2+sector[j].x*5, (Screen.height-150)/2+sector[j].y*5, 12, 12), short_img ,ScaleMode.StretchToFill , true, 1.33f);
				}
				

				if(GUI.Button(new Rect(Screen.width/2+(sector[j].x*5-6), (Screen.height-150)/2+(sector[j].y*5-6), 25, 25), new GUIContent(string.Empty, "0"))) {
					Debug.Log("Jump");

					// The server is told the old sector before SECTOR changes, and the new one
					// after, under a different message code.
					networkView.RPC("ToServerMSG", uLink.RPCMode.Server, string.Empty + client_id + ",6," + PlayerPrefs.GetInt(appid + " SECTOR"));		
					PlayerPrefs.SetInt(appid + " SECTOR",j);
					// The user list and the RANDOM_ values are reset to -1 so the next scene does
					// not show data from the sector just left.
					PlayerPrefs.SetString(appid + " SECTORUSERS", ":-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1");
					PlayerPrefs.SetFloat(appid + " JUMP", 0);		
					for(int h=0;h<39;h++) {
						PlayerPrefs.SetFloat(appid + " RANDOM_" + h, -1);
					}
					networkView.RPC("ToServerMSG", uLink.RPCMode.Server, string.Empty + client_id + ",5," + PlayerPrefs.GetInt(appid + " SECTOR"));				
					Application.LoadLevel(3);				
				}
			}
	

			if(scan_sector>-1) {
				if(sector[scan_sector].planet>0) {
					GUI.DrawTexture(new Rect(Screen.width/2+(sector[scan_sector].x*5-6), (Screen.height-150)/2+(sector[scan_sector].y*5-6), 25, 25), scan_large_img ,ScaleMode.StretchToFill , true, 1.33f);
				}
				else {
					GUI.DrawTexture(new Rect(Screen.width/2+sector[scan_sector].x*5, (Screen.height-150)/2+sector[scan_sector].y*5, 12, 12), scan_small_img ,ScaleMode.StretchToFill , true, 1.33f);		
				}
			}


	
		}
		
		
		// Drawn after the map and before the controls, so the frame covers the map while the
		// buttons and text field stay on top.
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), bTexture ,ScaleMode.StretchToFill , true, 1.33f);
	
		
		
		
		if(GUI.Button(new Rect(539*x_conv, 35*y_conv, 170*x_conv, 24*y_conv), "Back To Space",myButtonStyle)) {
			Application.LoadLevel(3);
		}
		
		// Line breaks and commas are removed and input is capped at 20 characters, because the name
		// is sent inside a comma-separated message.
		scan_name=GUI.TextField(new Rect(539*x_conv, 59*y_conv, 170*x_conv, 24*y_conv), string.Empty + scan_name.Replace("\n",string.Empty).Replace("\r", string.Empty).Replace(",", string.Empty),20,myTextFieldStyle); 

		if(GUI.Button(new Rect(539*x_conv, 83*y_conv, 170*x_conv, 24*y_conv), "Scan",myButtonStyle)) {
			networkView.RPC("ToServerMSG", uLink.RPCMode.Server, string.Empty + client_id + ",11," + scan_name);
			PlayerPrefs.SetString(appid + " SCAN",scan_name);
		}
		
		// press blocks repeats: Return sends the scan once, and a KeyUp event must come before it
		// can send again.
		if(e.keyCode == KeyCode.Return && press == true) {
			print("press");
			networkView.RPC("ToServerMSG", uLink.RPCMode.Server, string.Empty + client_id + ",11," + scan_name);		
			PlayerPrefs.SetString(appid + " SCAN",scan_name);
			press=false;
		}
		
		if (Event.current.type == EventType.KeyUp) {
		    press = true;
		}


		// A click sets a 20-call countdown; hover takes the tooltip only after the countdown drops
		// below zero, so it does not change right after a click.
		if(Input.GetMouseButtonDown(0)) {
			mousedown=20;
		}
		
		if(mousedown<0) {
			hover=GUI.tooltip;
		}
		mousedown--;
	
	}
	
	/// <summary>
	/// Posts the planet id to planet_info.php and reads the third comma-separated field of the
	/// reply as the gate flag. On a request error the flag is left unchanged.
	/// </summary>
	IEnumerator get_planet_info(int id) {
	
		WWWForm form = new WWWForm();
		form.AddField("planet_id", sector[id].planet);
		WWW webRequest=new WWW(db_url + "planet_info.php", form);
		yield return webRequest;
		
		if(webRequest.error != null) { 
		}
		else {
			string[] temp_str=webRequest.text.Split(char.Parse(","));
			sector[id].isgate=int.Parse(temp_str[2]);
		}
			
	}

	IEnumerator get_sector(int id) {
		yield return null;
	}
	
	
	/// <summary>
	/// Keeps the latest mouse position, refreshed once per frame.
	/// </summary>
	void Update () {
			mousePos2D = Input.mousePosition;
	}

	/// <summary>
	/// Messages are "type,client id,...", and only those addressed to this client are handled. For
	/// "6,42,17" with client_id 42, scan_sector becomes 17 and the marker appears on sector 17.
	/// </summary>
	[RPC] void ProtocolMSG (string msg) { 
		string[] temp_str=msg.Split(char.Parse(","));
		int     type=int.Parse(temp_str[0]);
		int     cid=int.Parse(temp_str[1]);
		
		if(client_id==cid) {
			switch(type) {
			case 6:
				scan_sector=int.Parse(temp_str[2]);
				break;
			default:
				break;	
			}
		}
		
		return;
	}
	
	/// <summary>
	/// Acts only on messages for the sector this client is in. Type 1 stores the text after the
	/// first colon, up to any next colon, as SECTORUSERS.
	/// </summary>
	[RPC] void SectorMSG (string msg) {
		string[]  temp_str=msg.Split(char.Parse(","));
		string[]  temp_str2;
		int     type=int.Parse(temp_str[0]);
		int     sid=int.Parse(temp_str[1]);

		if(PlayerPrefs.GetInt(appid + " SECTOR")==sid) {
			switch(type) {
			case 1:
				temp_str2=msg.Split(char.Parse(":"));	
				PlayerPrefs.SetString(appid + " SECTORUSERS", temp_str2[1]);			
				break;
			default:
				break;	
			}
		}
		
		return;
	}
	/// <summary>
	/// Has an empty body here; this client only calls it on the server, through networkView.RPC
	/// with RPCMode.Server.
	/// </summary>
	[RPC] void ToServerMSG (string msg) { 
	
	}  
}
