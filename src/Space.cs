/*
 * Runs the in-sector screen of a networked space game client. It keeps a 4-by-10 grid of slots
 * holding other players ("u" ids) and bots or asteroids ("b" ids), draws the whole HUD each frame
 * with immediate-mode GUI, and exchanges comma-separated messages with a uLink server and with PHP
 * endpoints through WWW form posts. Start restores state from PlayerPrefs keys prefixed with appid
 * and launches coroutines that fetch the sector's zone and planet. The SectorMSG and ProtocolMSG
 * RPCs then change the slot array, selection, engagement, enemy hull bar and goods counts, and
 * OnGUI reads those same fields to redraw. Update advances the jump charge and the hull bar height
 * that OnGUI draws.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using uLink;

/// <summary>
/// A uLink MonoBehaviour, so the [RPC] methods below can be invoked by the server through this
/// object's networkView.
/// </summary>
public class Space : uLink.MonoBehaviour {
	/// <summary>
	/// Forty screen slots, where index n sits in row n/10 and column n%10. Most loops stop at 38
	/// because the sector list from the server holds 39 entries.
	/// </summary>
	user_on_sector[] user = new user_on_sector[40];
    public GUIStyle myTextFieldStyle;
    public GUIStyle myButtonStyle;
	public AudioClip impact;
	private AudioSource audio;
	/// <summary>
	/// Builds a solid-colour texture of the given size. The bars and selection frames stretch it
	/// over any rectangle, so a 2x2 texture is enough.
	/// </summary>
	private Texture2D MakeTex(int width, int height, Color col) {
            Color[] pix = new Color[width * height];
            for (int i = 0; i < pix.Length; i++)
                pix[i] = col;
            Texture2D result = new Texture2D(width, height);
            result.SetPixels(pix);
            result.Apply();
            return result;
    }
	TouchScreenKeyboard keyboard;
	public GameObject plane_bg;
	string appid;
	int client_id;
	public Texture2D aTexture;
	private Texture2D loc;
	public Texture2D select_text;
	public Texture2D select_red_text;
	public Texture2D unselect_text;
	public Texture2D jump_img;
	private Texture2D ship_static;
	public Texture2D button1_img;
	public Texture2D button2_img;
	public Texture2D button3_img;
	public Texture2D ship_sec1_img;
	public Texture2D ship_sec2_img;
	public Texture2D ship_sec3_img;
	public Texture2D goods_bg;
	public Texture2D get;
	public Texture2D drop;
	public Texture2D goods_ship;
	public Texture2D goods_space;
	public Texture2D goods1_img;
	public Texture2D goods2_img;
	public Texture2D goods3_img;
	public Texture2D goods4_img;
	public Texture2D goods5_img;
	public Texture2D goods6_img;
	public Texture2D goods_textfield;
	private Sprite locback;
	/// <summary>
	/// Step count from 0 to 8 that Update derives from jump_fill. OnGUI draws the jump bar 12
	/// reference units tall per step.
	/// </summary>
	float jump_math;
	/// <summary>
	/// Jump charge from 0 to 96, where 96 means fully charged and shows the jump button.
	/// </summary>
	float jump_fill;
	float add_to_sec;

	private int last_planet;
	private Texture2D myGUITexture;
	private Texture2D jump_color;
	private Texture2D hull_color;
	private Texture2D shield_color;
	private Texture2D bg_color;
    private Texture2D enemy_hull_color;
    /// <summary>
    /// Hull bar height in 430-high reference units. Update recomputes it every frame from the
    /// stored HULL value.
    /// </summary>
    float hull_fill = 96;
    float shield_fill = 96;
    /// <summary>
    /// Set to 1 once get_sector_planet finds a planet in this sector, which turns slot 0 into a
    /// landing button.
    /// </summary>
    int at_planet=-1;
    /// <summary>
    /// Third field of the planet info reply. A value above 0 makes slot 15 a gate button that jumps
    /// to the sector with this number.
    /// </summary>
    int is_gate = -1;
    GameObject[] instance = new GameObject[40];
    GameObject[] user_ship = new GameObject[40];
	/// <summary>
	/// Per-slot textures that OnGUI draws over the grid for other players' ships. Bots are drawn as
	/// world sprites instead.
	/// </summary>
	Texture2D[] shipimg = new Texture2D[40];
	/// <summary>
	/// Grid index of the slot the player clicked, or -1 when nothing is selected.
	/// </summary>
	int selected = -1;
	GameObject[] go = new GameObject[40];

	public string stringToEdit = "Hello World\nI've got 2 lines...";
	private string db_url="http://localhost/unitymysql/";
	private string hover = "";
    /// <summary>
    /// Counts down once per OnGUI call after a left click. The tooltip is copied into hover only
    /// after it goes below zero.
    /// </summary>
    int mousedown;
	/// <summary>
	/// Inset in pixels between a slot's edge and its selection frame.
	/// </summary>
	float p = 4;
	
	public Texture2D cursorArrow;
	public Texture2D cursorHand;
	public Texture2D cursorText;

	Vector2 scroll;
	int i = 0;
	int engage = 0;
	float w;
	float h;
	float s;
	float d;
	float sel_x;
	float sel_y;
	float unsel_x;
	float unsel_y;
	float press_time;
	
	Vector3 mousePos2D;
	/// <summary>
	/// Allows the Return handler to run once per key press. It is cleared after handling and set
	/// again on KeyUp.
	/// </summary>
	bool press = true;
	bool planet_press;
	string[] sec_str;
	
	string chat_area = "TEXT";
	string chat_msg;
	string user_msg;
    /// <summary>
    /// Which goods field (1 to 6) the open touch keyboard is editing.
    /// </summary>
    int text_keybord=0;
    /// <summary>
    /// gun_on and gun_time form a shared counter that alternates between a charging phase and a
    /// firing phase for the beam animation and the damage messages.
    /// </summary>
    int gun_on = 0;
    int gun_time = 0;
    int demage = 0;
	int new_zone=0;
    int goods=0;
	float the_time = -1;
	
	string ship_name = "";
	string guild_name = "";
	string user_name = "";
	string exp_name = "";
	string hull_name = "";
	string money_name = "";
    float engage_enemy_x;
    float engage_enemy_y;
    float engage_hull;
    /// <summary>
    /// Width of the enemy hull bar in reference units, from 0 to 123, set by ProtocolMSG case 14.
    /// </summary>
    float hull_enemy_fill = 0;
    string[] temp_str;
	string[] ship_str;
	int cargo;
	
	/// <summary>
	/// Quantities typed into the six goods fields. They are sent to the server as typed and parsed
	/// with int.Parse on Return.
	/// </summary>
	string good1 = "0";
	string good2 = "0";
	string good3 = "0";
	string good4 = "0";
	string good5 = "0";
	string good6 = "0";
	
	/// <summary>
	/// Amounts of each goods type available in the sector, as pushed by SectorMSG case 3. They are
	/// shown green when above zero.
	/// </summary>
	string space1 = "0";
	string space2 = "0";
	string space3 = "0";
	string space4 = "0";
	string space5 = "0";
	string space6 = "0";

	/// <summary>
	/// The player's own cargo per goods type. OnGUI reloads these from the GOODS1 to GOODS6
	/// PlayerPrefs on every call while the ship view is active.
	/// </summary>
	string ship1 = "0";
	string ship2 = "0";
	string ship3 = "0";
	string ship4 = "0";
	string ship5 = "0";
	string ship6 = "0";
	/// <summary>
	/// Goods panel view: 1 shows the ship's cargo with drop icons, 2 shows the sector's supply with
	/// get icons.
	/// </summary>
	int goods_switch = 2;
    Rect wr = new Rect(100, 100, 100, 100);
    Rect wr2 = new Rect(300, 100, 100, 100);
    Rect wr3 = new Rect(150, 300, 100, 100);
	/// <summary>
	/// These helpers replace the current GUI skin's backgrounds, so the change affects every later
	/// control of that kind until it is reset.
	/// </summary>
	private void Box_Style(Texture2D texture) {
		GUI.skin.box.normal.background = texture;
	}
	
	private void TextField_Style(Texture2D texture) {
		GUI.skin.textField.normal.background = texture;
		GUI.skin.textField.hover.background = texture;
		GUI.skin.textField.active.background = texture;
		GUI.skin.textField.focused.background = texture;
	}
	
	private void Button_Style(Texture2D texture) {
		GUI.skin.button.normal.background = texture;
		GUI.skin.button.hover.background = texture;
		GUI.skin.button.active.background = texture;
		GUI.skin.button.focused.background = texture;
	}
	/// <summary>
	/// Grid positions are set first, then the saved profile is read from PlayerPrefs. The sector,
	/// planet and zone lookups are started as coroutines that finish later.
	/// </summary>
	void Start () {
		
		// Every slot gets an object before positions are assigned, because the loops below and the
		// GUI code read fields of every entry.
		for (int number=0;number<user.Length;number++) {
			user[number]=new user_on_sector();
		}
		
		// World positions for the grid sprites. Column r gets x = -7.07 + 1.565*r (r=9 gives
		// 7.015), and rows 0 to 3 sit 1.4 units apart from y 3.65 down to -0.55.
		for (int r = 0; r < 10; r++)
		{
			user[r].x = -7.07f + (r * 1.565f);
			user[r+10].x = -7.07f + (r * 1.565f);
			user[r+20].x = -7.07f + (r * 1.565f);
			user[r+30].x = -7.07f + (r * 1.565f);
			
			user[r].y = 3.65f;
			user[r+10].y = 2.25f;
			user[r+20].y = 0.85f;
			user[r+30].y = -0.55f;
		}
		
		// Screen offsets for each slot's invisible button, scaled from a 730x430 reference. On a
		// 1460x860 screen, column 3 gets but_x = 71*2*3 = 426 and row 2 gets but_y = 60*2*2 = 240.
		// They are computed only here, so a later resolution change keeps the old offsets.
		for (int r = 0; r < 10; r++)
		{
			user[r].but_x = ((71*(Screen.width/730f)) * r);
			user[r+10].but_x = ((71*(Screen.width/730f)) * r);
			user[r+20].but_x = ((71*(Screen.width/730f)) * r);
			user[r+30].but_x = ((71*(Screen.width/730f)) * r);
			
			user[r].but_y = ((60*(Screen.height/430f)) * 0);
			user[r+10].but_y = ((60*(Screen.height/430f)) * 1);
			user[r+20].but_y = ((60*(Screen.height/430f)) * 2);
			user[r+30].but_y = ((60*(Screen.height/430f)) * 3);
		}

		// appid joins the process id and the millisecond of the process start time. It stays the
		// same for every scene in one run, so all PlayerPrefs keys here are scoped to the running
		// process.
		appid=System.Diagnostics.Process.GetCurrentProcess().Id.ToString()+System.Diagnostics.Process.GetCurrentProcess().StartTime.Millisecond.ToString();
		audio=GetComponent<AudioSource>();
		// The saved endpoint base URL replaces the field's initial value. Every WWW request below
		// appends a PHP script name to it.
		db_url = PlayerPrefs.GetString(appid+" DB_URL");
		
		
		select_text = MakeTex(2, 2, Color.white);
		select_red_text = MakeTex(2, 2, Color.red);
		unselect_text = MakeTex(2, 2, Color.green);
		shield_color = MakeTex (2, 2, new Color (0.2941f, 0.3176f, 0.9804f, 1));
		bg_color = MakeTex (2, 2, new Color (0.6706f, 0.6706f, 0.6706f, 1));
        enemy_hull_color = MakeTex(2, 2, new Color(1, 1, 0, 1));
		// Update recomputes the charge from elapsed time while it is below 96. The saved value
		// therefore only decides whether the charge starts out already full.
		jump_fill = PlayerPrefs.GetFloat (appid + " JUMP");
		// LASTPLANET is cleared so that planet state in this scene comes only from
		// get_sector_planet's reply.
		PlayerPrefs.SetInt(appid+" LASTPLANET", -1);
        // Comparing against an all -1 list makes update_sector treat every occupied entry in the
        // saved list as new. Ships therefore reappear after a scene load, in the screen slots
        // remembered under RANDOM_n.
        StartCoroutine(update_sector(":-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1"
                                     , PlayerPrefs.GetString(appid + " SECTORUSERS")));
		StartCoroutine(get_sector_zone(PlayerPrefs.GetInt(appid+" SECTOR")));
		client_id = PlayerPrefs.GetInt(appid);
		
		last_planet = PlayerPrefs.GetInt(appid + " LASTPLANET");
		myGUITexture =
			Resources.Load("Planet Space/p" + last_planet, typeof(Texture2D)) as
				Texture2D;

		jump_color = MakeTex (2, 2, new Color (255, 0, 0, 255));
		hull_color = MakeTex (2, 2, new Color (255, 255, 0, 255));
		StartCoroutine(get_sector_planet(PlayerPrefs.GetInt(appid+" SECTOR")));
		// The selected hangar slot is stored as "class,type,..." and picks the static ship picture
		// static/class_type.
		temp_str = PlayerPrefs.GetString(appid+" SLOT_"+PlayerPrefs.GetInt(appid+" SHIPSELECT")).Split(char.Parse(","));
		ship_static = Resources.Load("static/"+temp_str[0]+"_"+temp_str[1]) as Texture2D;

		loc = Resources.Load ("back2") as Texture2D;
		locback = Resources.Load ("Sprite/image1") as Sprite;
		GameObject wallpaper = new GameObject();
        SpriteRenderer re = wallpaper.AddComponent<SpriteRenderer>();
        // ZONE was saved by get_sector_zone and chooses the backdrop sprite. Only zones 0 and 1
        // assign one.
        if (PlayerPrefs.GetInt(appid + " ZONE") == 0)
            re.sprite = Resources.Load("Sprite/back1", typeof(Sprite)) as Sprite;

        if (PlayerPrefs.GetInt(appid + " ZONE") == 1)
            re.sprite = Resources.Load("Sprite/back3", typeof(Sprite)) as Sprite;

		re.sortingOrder = 0;
		wallpaper.transform.localScale = new Vector3(2.34f *1,2.85f *1,1);
		wallpaper.transform.localPosition = new Vector3(0,1.77f,0);

		temp_str = PlayerPrefs.GetString(appid+" SLOT_"+PlayerPrefs.GetInt(appid+" SHIPSELECT")).Split(char.Parse(","));
		ship_name = PlayerPrefs.GetString(appid+" CLASS_"+temp_str[0])+" "+PlayerPrefs.GetString(appid+" TYPE_"+temp_str[1]);
		// Ship stats for this class and type. Note there is no space after appid in this key.
		// Field 4 is shown as the hull maximum and field 12 is the cargo capacity checked in
		// OnGUI.
		ship_str = PlayerPrefs.GetString(appid+"SHIP_"+temp_str[0]+","+temp_str[1]).Split(char.Parse(","));

		user_name = PlayerPrefs.GetString(appid+" USERNAME");
		guild_name = PlayerPrefs.GetString(appid+" GUILDNAME");
		exp_name = ""+PlayerPrefs.GetInt(appid+" EXP");
		hull_name =""+PlayerPrefs.GetInt(appid+" HULL")+"/"+ship_str[4];
		money_name = ""+PlayerPrefs.GetInt(appid+" MONEY");
	}
	
	
	/// <summary>
	/// Input.mousePosition has its origin at the bottom left while GUI rectangles have it at the
	/// top left, so y is flipped before comparing. The strict comparisons leave the edges outside
	/// the rectangle.
	/// </summary>
	bool mouse_rect(float x, float y, float w, float h) {
    	if (Input.mousePosition.x > x)
        	if (Input.mousePosition.x < x + w)
            	if ((Screen.height - Input.mousePosition.y) > y)
                	if ((Screen.height - Input.mousePosition.y) < y + h)
                	    return true;
        return false;
	}

    /// <summary>
    /// Called several times per frame, once per GUI event. Every counter changed here therefore
    /// advances per event, not per frame.
    /// </summary>
    void OnGUI() {
        GUI.depth = 1;
        Event e = Event.current;
        GUI.skin.settings.cursorColor = Color.white;
        // w and h scale the 730x430 reference layout to the screen. s centres ten 71-unit columns
        // and d is a 16-unit top margin. On 1460x860, w = 2 and s = (1460 - 1420)/2 = 20.
        w = Screen.width / 730.0f;
        h = Screen.height / 430.0f;
        s = (Screen.width - 71 * w * 10) / 2.0f;
        d = 16 * h;
        // A null background makes every button invisible, so the textures drawn separately show
        // through while the buttons still take clicks.
        Button_Style (null);
        // An invisible RepeatButton covers each occupied slot. It returns true on every event
        // while held, so check_for_select can start many times during one press.
        for (int n = 0; n < 40; n++) {
				if ((user[n].id[0].ToString () == "u") ||
					(user[n].id[0].ToString () == "b")) {
					if (GUI.RepeatButton (new Rect (s + user [n].but_x, d + user [n].but_y, 70 * w, 59 * h), new GUIContent ("", "1")))
						StartCoroutine (check_for_select (n));
				}
        }
		// With a planet and no gate, slot 0 is the planet's spot and acts as the landing button.
		if (at_planet == 1 && is_gate<1) {
			if (GUI.RepeatButton (new Rect (s +user [0].but_x, d + user [0].but_y, 70 * w, 59 * h), new GUIContent ("", "1")))
			StartCoroutine (check_for_select (0));
		}
		// Jump through the gate. The leave message (6) has to be sent before SECTOR is
		// overwritten, because it reads the old sector. Then the occupant list, the charge and
		// every RANDOM_n mapping are reset, the enter message (5) is sent with the gate's sector,
		// and scene 3 is loaded.
		if (at_planet == 1 && is_gate >0) {
			if (GUI.RepeatButton (new Rect (s +user [15].but_x, d + user [15].but_y, 70 * w, 59 * h), new GUIContent ("", "1"))){
				print ("Jump");
				networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+6+"," + PlayerPrefs.GetInt(appid+" SECTOR"));
				StartCoroutine(get_sector_zone(is_gate));
				PlayerPrefs.SetInt(appid+" SECTOR",is_gate);
				PlayerPrefs.SetString(appid+" SECTORUSERS",":-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1");
				PlayerPrefs.SetFloat(appid+" JUMP",0);
				for (int n=0;n<39;n++){
					PlayerPrefs.SetFloat(appid+" RANDOM_"+n,-1);
				}
				networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+5+"," + is_gate);
				Application.LoadLevel(3);
			}
		}

		GUI.DrawTexture (new Rect (17 * w, 293 * h, 198 * w, 96 * h), bg_color, ScaleMode.StretchToFill, true, 1.33f);

		// The jump bar grows upward from reference y 389 in 12-unit steps. At jump_math 8 it is 96
		// units tall, level with the hull and shield bars.
		GUI.DrawTexture (new Rect (17 * w, (389 - jump_math * 12) * h, 58 * w, jump_math * 12 * h), jump_color, ScaleMode.StretchToFill, true, 1.33f);
        GUI.DrawTexture (new Rect (87 * w, (389 - hull_fill) * h, 58 * w, hull_fill * h), hull_color, ScaleMode.StretchToFill, true, 1.33f);
		// shield_fill is never changed in the code shown here, so the shield bar stays full.
		GUI.DrawTexture (new Rect (156 * w, (389 - shield_fill) * h, 58 * w, shield_fill * h), shield_color, ScaleMode.StretchToFill, true, 1.33f);
                
        // The cascade of ifs yields column n%10 and row n/10. For example, n = 27 gives column 7
        // and row 2.
        for (int n = 0; n <=38; n++){
			
			if (n >=0) {
				unsel_x = n;
				unsel_y = 0;
			}
			if (n >=10){
				unsel_x = (n-10);
				unsel_y = 1;
			}
			if (n >=20){
				unsel_x = (n-20);
				unsel_y = 2;
			}
			if (n >=30){
				unsel_x = (n-30);
				unsel_y = 3;
			}
			if (user[n].id[0].ToString () == "u" || user[n].id[0].ToString () == "b") {
				if(shipimg[n] != null){
					GUI.DrawTexture (new Rect (6+s + 71 * w * unsel_x , 10+d + 60 * h * unsel_y, 60*w , 50*h), shipimg [n], ScaleMode.StretchToFill, true, 1.33f);
				}
			}
        }
        
		// Four 1-pixel lines inset by p form the frame around the selected slot. The frame is red
		// when that slot is engaged and white otherwise.
		if (selected > -1) {
			if (selected >=0) {
				sel_x = selected;
				sel_y = 0;
			}
			if (selected >=10){
				sel_x = (selected-10);
				sel_y = 1;
			}
			if (selected >=20){
				sel_x = (selected-20);
				sel_y = 2;
			}
			if (selected >=30){
				sel_x = (selected-30);
				sel_y = 3;
			}

			if(user[selected].engage >0){
				GUI.DrawTexture (new Rect (s + 71 * w * sel_x + p, d + 60 * h * sel_y + p, 1, 60 * h - p * 2), select_red_text, ScaleMode.StretchToFill, true, 1.33f);
				GUI.DrawTexture (new Rect (s + 71 * w * sel_x + p, d + 60 * h * sel_y + p, 71 * w - p * 2, 1), select_red_text, ScaleMode.StretchToFill, true, 1.33f);
				GUI.DrawTexture (new Rect (s + 71 * w * sel_x + 71 * w - p, d + 60 * h * sel_y + p, 1, 60 * h - p * 2), select_red_text, ScaleMode.StretchToFill, true, 1.33f);
				GUI.DrawTexture (new Rect (s + 71 * w * sel_x + p, d + 60 * h * sel_y + (60 * h - 2) - p, 71 * w - p * 2, 1), select_red_text, ScaleMode.StretchToFill, true, 1.33f);
			}else{
				GUI.DrawTexture (new Rect (s + 71 * w * sel_x + p, d + 60 * h * sel_y + p, 1, 60 * h - p * 2), select_text, ScaleMode.StretchToFill, true, 1.33f);
				GUI.DrawTexture (new Rect (s + 71 * w * sel_x + p, d + 60 * h * sel_y + p, 71 * w - p * 2, 1), select_text, ScaleMode.StretchToFill, true, 1.33f);
				GUI.DrawTexture (new Rect (s + 71 * w * sel_x + 71 * w - p, d + 60 * h * sel_y + p, 1, 60 * h - p * 2), select_text, ScaleMode.StretchToFill, true, 1.33f);
				GUI.DrawTexture (new Rect (s + 71 * w * sel_x + p, d + 60 * h * sel_y + (60 * h - 2) - p, 71 * w - p * 2, 1), select_text, ScaleMode.StretchToFill, true, 1.33f);
			}

			// engage mirrors the selected slot and picks the label "Engage" or "Disengage".
			if(user[selected].engage == 1){engage=1;}else{engage=0;}
		}

		// The shared gun_time counts up while gun_on is 0. Past 40 it switches to firing and
		// counts back down, drawing beams. When it drops below 0, one damage message (12) with a
		// value between 120 and 130 is sent and counting restarts, so there is about one message
		// per 84 OnGUI calls.
		for(int n =0;n<39;n++){
			if(user[n].engage == 1){
				if(gun_time>40){gun_on =1;}
				if(gun_time<0){
					demage = (int)UnityEngine.Random.Range(120f,130f);
					networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+12+"," + user[n].id+","+ demage);
					gun_on = 0;
				}
				if(gun_on ==0){gun_time+=1;}else{gun_time-=1;}
				if(gun_on ==1){
					if (n >=0) {
						sel_x = n;
						sel_y = 0;
					}
					if (n >=10){
						sel_x = (n-10);
						sel_y = 1;
					}
					if (n >=20){
						sel_x = (n-20);
						sel_y = 2;
					}
					if (n >=30){
						sel_x = (n-30);
						sel_y = 3;
					}
					// Aim point is 35 by 25 pixels into the engaged slot. The 16 draw_gun calls
					// fire from hardpoints along the left (x 14), top (y 14), right (x 727) and
					// bottom (y 264) edges of the reference frame.
					engage_enemy_x = s + 71 * w * sel_x + 35;
					engage_enemy_y = d + 60 * h * sel_y + 25;
					draw_gun(14,46,engage_enemy_x,engage_enemy_y,1);
					draw_gun(14,108,engage_enemy_x,engage_enemy_y,1);
					draw_gun(14,170,engage_enemy_x,engage_enemy_y,1);
					draw_gun(14,232,engage_enemy_x,engage_enemy_y,1);
					
					draw_gun(90,14,engage_enemy_x,engage_enemy_y,2);
					draw_gun(268,14,engage_enemy_x,engage_enemy_y,2);
					draw_gun(446,14,engage_enemy_x,engage_enemy_y,2);
					draw_gun(624,14,engage_enemy_x,engage_enemy_y,2);
					
					draw_gun(727,46,engage_enemy_x,engage_enemy_y,1);
					draw_gun(727,108,engage_enemy_x,engage_enemy_y,1);
					draw_gun(727,170,engage_enemy_x,engage_enemy_y,1);
					draw_gun(727,232,engage_enemy_x,engage_enemy_y,1);
					
					draw_gun(90,264,engage_enemy_x,engage_enemy_y,2);
					draw_gun(268,264,engage_enemy_x,engage_enemy_y,2);
					draw_gun(446,264,engage_enemy_x,engage_enemy_y,2);
					draw_gun(624,264,engage_enemy_x,engage_enemy_y,2);
				}
			}
		}

        // The full-screen overlay is drawn after the grid and beams so it frames them. Buttons
        // placed earlier still receive clicks under it.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), aTexture, ScaleMode.StretchToFill, true, 1.33f);
		GUI.DrawTexture(new Rect(418*w, 280*h, 118*w, 80*h), ship_static, ScaleMode.StretchToFill, true, 1.33f);

		// Font size scales with both axes. At w = h = 2 this gives 2*2*15 = 60.
		GUI.skin.label.fontSize = (int)(w * h * 15);
		GUI.skin.label.fontStyle = FontStyle.Bold;

		GUI.DrawTexture(new Rect(241*w,373*h, 83 * w, 23 * h), button1_img, ScaleMode.StretchToFill, true, 1.33f);
		if(goods==0){
			GUI.Label(new Rect(262 *w,371*h, 400, 24), "Goods");
		}else{
			GUI.Label(new Rect(262 *w,371*h, 400, 24), "Cancel");
		}
		
		if(goods ==0){
			GUI.DrawTexture(new Rect(325*w,373*h, 83 * w, 23 * h), button1_img, ScaleMode.StretchToFill, true, 1.33f);
			GUI.Label(new Rect(345 *w,371*h, 400, 24), "Contra");
		}
		GUI.DrawTexture(new Rect(409*w,373*h, 128 * w, 23 * h), button2_img, ScaleMode.StretchToFill, true, 1.33f);
		if(engage ==0){GUI.Label(new Rect(451 *w,371*h, 400, 24), "Engage");}else{
			GUI.Label(new Rect(438 *w,371*h, 400, 24), "Disengage");
		}
		
		GUI.DrawTexture(new Rect(538*w,373*h, 95 * w, 23 * h), button3_img, ScaleMode.StretchToFill, true, 1.33f);
		GUI.Label(new Rect(569 *w,371*h, 400, 24), "Trade");

		GUI.DrawTexture(new Rect(634*w,373*h, 95 * w, 23 * h), button3_img, ScaleMode.StretchToFill, true, 1.33f);
		GUI.Label(new Rect(667 *w,371*h, 400, 24), "Chat");

		GUI.contentColor = Color.black;
		GUI.skin.label.fontSize = (int)(w * h * 11);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(165 * w, 290 * h,52,17), "80");
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		GUI.skin.label.fontSize = (int)(w * h * 15);
		
		GUI.contentColor = Color.white;
		// If the selected slot's engage is exactly -1, any other engaged slot is first released
		// with message 10 and then the selected one is engaged with message 9. Any other value
		// releases every engaged slot and clears the enemy hull bar.
		if(selected>-1){
			if (GUI.Button(new Rect(409*w,373*h, 128 * w, 23 * h), new GUIContent("", "1"))){
				if(user[selected].engage ==-1){
					engage = 1;
					for(int n=0;n<39;n++){
						if(user[n].engage==1){
							if(n !=selected){
								networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+10+"," + user[n].id);
								hull_enemy_fill=0;
								user[n].engage = -1;
							}
						}
					}
					user[selected].engage=1;
					networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+9+"," + user[selected].id);
				}else{
					engage=0;
					for(int n=0;n<39;n++){
						if(user[n].engage==1){	
							networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+10+"," + user[n].id);
							hull_enemy_fill=0;
							user[n].engage = -1;
						}
					}
				}
			}
		}

		GUI.skin.label.fontSize = (int)(w * h * 12);
		GUI.skin.label.fontStyle = FontStyle.Normal;
		GUI.Label(new Rect(592 *w,280*h, 400, 22), user_name);
		GUI.Label(new Rect(592 *w,293*h, 400, 22), guild_name);
		GUI.Label(new Rect(592 *w,306*h, 400, 22), exp_name);
		GUI.Label(new Rect(592 *w,319*h, 400, 22), ship_name);
		GUI.Label(new Rect(592 *w,332*h, 400, 22), hull_name);
		GUI.Label(new Rect(592 *w,345*h, 400, 22), money_name);
		// The Goods button toggles the panel. Its label switches to "Cancel" while the panel is
		// open.
		if(GUI.Button(new Rect(239 * w, 373 * h, 84 * w, 23 * h), new GUIContent("", "1"))){
			if(goods==1){
				goods=0;
			}else{
				goods=1;
			}
		}

		if(goods == 0){
			GUI.Label(new Rect(295 *w,348*h, 400, 22), "Hull:"+PlayerPrefs.GetInt(appid+" HULL")+"/"+ship_str[4]);
		}

		if(goods == 1){
			if(GUI.RepeatButton(new Rect(326 * w, 375 * h, 40 * w, 19 * h), new GUIContent("", "1"))){
				goods_switch=1;
			}
			if(GUI.RepeatButton(new Rect(367 * w, 375 * h, 40 * w, 19 * h), new GUIContent("", "1"))){
				goods_switch=2;
			}

			GUI.DrawTexture(new Rect(326 * w, 375 * h, 40 * w, 19 * h), goods_ship, ScaleMode.StretchToFill, true, 1.33f);
			GUI.DrawTexture(new Rect(367 * w, 375 * h, 40 * w, 19 * h), goods_space, ScaleMode.StretchToFill, true, 1.33f);

			GUI.DrawTexture(new Rect(412 * w, 274 * h, 311 * w, 96 * h), goods_bg, ScaleMode.StretchToFill, true, 1.33f);
			GUI.DrawTexture(new Rect(318 * w, 351 * h, 64 * w, 16 * h), ship_sec1_img, ScaleMode.StretchToFill, true, 1.33f);			
			if(goods_switch ==1){
				GUI.DrawTexture(new Rect(318 * w, 351 * h, 64 * w, 16 * h), ship_sec2_img, ScaleMode.StretchToFill, true, 1.33f);
			}
			if(goods_switch ==2){
				GUI.DrawTexture(new Rect(318 * w, 351 * h, 64 * w, 16 * h), ship_sec3_img, ScaleMode.StretchToFill, true, 1.33f);
			}

			// int.Parse throws on text that is not a number, so every space value must arrive
			// numeric from SectorMSG.
			if(goods_switch == 2){
				//space
				if(int.Parse(space1)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(448 *w,283*h, 60, 25), space1);
				
				if(int.Parse(space2)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(448 *w,313*h, 60, 25), space2);
				
				if(int.Parse(space3)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(448 *w,343*h, 60, 25), space3);
				
				if(int.Parse(space4)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(610 *w,283*h, 60, 25), space4);
				
				if(int.Parse(space5)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(610 *w,313*h, 60, 25), space5);
				
				if(int.Parse(space6)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(610 *w,343*h, 60, 25), space6);
			}else{
				ship1 = ""+PlayerPrefs.GetInt(appid+" GOODS1");
				ship2 = ""+PlayerPrefs.GetInt(appid+" GOODS2");
				ship3 = ""+PlayerPrefs.GetInt(appid+" GOODS3");
				ship4 = ""+PlayerPrefs.GetInt(appid+" GOODS4");
				ship5 = ""+PlayerPrefs.GetInt(appid+" GOODS5");
				ship6 = ""+PlayerPrefs.GetInt(appid+" GOODS6");
				// ship
				if(int.Parse(ship1)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(448 *w,283*h, 60, 25), ship1);
				
				if(int.Parse(ship2)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(448 *w,313*h, 60, 25), ship2);
				
				if(int.Parse(ship3)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(448 *w,343*h, 60, 25), ship3);
				
				if(int.Parse(ship4)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(610 *w,283*h, 60, 25), ship4);
				
				if(int.Parse(ship5)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(610 *w,313*h, 60, 25), ship5);
				
				if(int.Parse(ship6)>0)
					GUI.skin.label.normal.textColor = Color.green;
				else
					GUI.skin.label.normal.textColor = Color.red;
				GUI.Label(new Rect(610 *w,343*h, 60, 25), ship6);

			}
			GUI.skin.label.normal.textColor = Color.white;

			GUI.DrawTexture(new Rect(416 * w, 279 * h, 28 * w, 28 * h), goods1_img, ScaleMode.StretchToFill, true, 1.33f);
			GUI.DrawTexture(new Rect(416 * w, 309 * h, 28 * w, 28 * h), goods2_img, ScaleMode.StretchToFill, true, 1.33f);
			GUI.DrawTexture(new Rect(416 * w, 339 * h, 28 * w, 28 * h), goods3_img, ScaleMode.StretchToFill, true, 1.33f);
			GUI.DrawTexture(new Rect(571 * w, 279 * h, 28 * w, 28 * h), goods4_img, ScaleMode.StretchToFill, true, 1.33f);
			GUI.DrawTexture(new Rect(571 * w, 309 * h, 28 * w, 28 * h), goods5_img, ScaleMode.StretchToFill, true, 1.33f);
			GUI.DrawTexture(new Rect(571 * w, 339 * h, 28 * w, 28 * h), goods6_img, ScaleMode.StretchToFill, true, 1.33f);
			
			// The names g1 to g6 are what the Return handler reads back. The second character of
			// the focused name is parsed as the goods field number.
			GUI.SetNextControlName("g1");
			GUI.DrawTexture(new Rect(500 * w, 285 * h, 36 * w, 17 * h), goods_textfield, ScaleMode.StretchToFill, true, 1.33f);
			GUI.Label(new Rect(503 * w,284*h, 36 * w, 20 * h), good1);
			if(GUI.Button (new Rect(500 * w, 285 * h, 36 * w, 17 * h), new GUIContent("", "2"))){
				// Opens a numeric touch keyboard seeded with the field's current text and
				// remembers which field it belongs to.
				keyboard = TouchScreenKeyboard.Open (good1, TouchScreenKeyboardType.NumberPad);
				text_keybord = 1;
			}


			GUI.SetNextControlName("g2");
			GUI.DrawTexture(new Rect(500 * w, 315 * h, 36 * w, 17 * h), goods_textfield, ScaleMode.StretchToFill, true, 1.33f);
			GUI.Label(new Rect(503 * w,314*h, 36 * w, 20 * h), good2);
			if(GUI.Button (new Rect(500 * w, 315 * h, 36 * w, 17 * h), new GUIContent("", "2"))){
				keyboard = TouchScreenKeyboard.Open (good2, TouchScreenKeyboardType.NumberPad);
				text_keybord = 2;
			}

			GUI.SetNextControlName("g3");
			GUI.DrawTexture(new Rect(500 * w, 345 * h, 36 * w, 17 * h), goods_textfield, ScaleMode.StretchToFill, true, 1.33f);
			GUI.Label(new Rect(503 * w,344*h, 36 * w, 20 * h), good3);
			if(GUI.Button (new Rect(500 * w, 345 * h, 36 * w, 17 * h), new GUIContent("", "2"))){
				keyboard = TouchScreenKeyboard.Open (good3, TouchScreenKeyboardType.NumberPad);
				text_keybord = 3;
			}
			GUI.SetNextControlName("g4");
			GUI.DrawTexture(new Rect(656 * w, 285 * h, 36 * w, 17 * h), goods_textfield, ScaleMode.StretchToFill, true, 1.33f);
			GUI.Label(new Rect(659 * w,284*h, 36 * w, 20 * h), good4);
			if(GUI.Button (new Rect(656 * w, 285 * h, 36 * w, 17 * h), new GUIContent("", "2"))){
				keyboard = TouchScreenKeyboard.Open (good4, TouchScreenKeyboardType.NumberPad);
				text_keybord = 4;
			}


			GUI.SetNextControlName("g5");
			GUI.DrawTexture(new Rect(656 * w, 315 * h, 36 * w, 17 * h), goods_textfield, ScaleMode.StretchToFill, true, 1.33f);
			GUI.Label(new Rect(659 * w,314*h, 36 * w, 20 * h), good5);
			if(GUI.Button (new Rect(656 * w, 315 * h, 36 * w, 17 * h), new GUIContent("", "2"))){
				keyboard = TouchScreenKeyboard.Open (good5, TouchScreenKeyboardType.NumberPad);
				text_keybord = 5;
			}

			GUI.SetNextControlName("g6");
			GUI.DrawTexture(new Rect(656 * w, 345 * h, 36 * w, 17 * h), goods_textfield, ScaleMode.StretchToFill, true, 1.33f);
			GUI.Label(new Rect(659 * w,344*h, 36 * w, 20 * h), good6);
			if(GUI.Button (new Rect(656 * w, 345 * h, 36 * w, 17 * h), new GUIContent("", "2"))){
				keyboard = TouchScreenKeyboard.Open (good6, TouchScreenKeyboardType.NumberPad);
				text_keybord = 6;
			}			

			// Once the keyboard reports done, its text is copied into the remembered field. The
			// copy repeats on every later call until another keyboard opens, which leaves the same
			// value in place.
			if(keyboard !=null && keyboard.done == true){
				if(text_keybord==1){good1 = keyboard.text;}
				if(text_keybord==2){good2 = keyboard.text;}
				if(text_keybord==3){good3 = keyboard.text;}
				if(text_keybord==4){good4 = keyboard.text;}
				if(text_keybord==5){good5 = keyboard.text;}
				if(text_keybord==6){good6 = keyboard.text;}
			}
		}

		// Each get or drop button sends message 13 with the sector, the field index 1 to 6 and the
		// typed quantity. The icon changes with goods_switch but the message is the same in both
		// views.
		if(goods == 1){
			if(goods_switch == 2){
				GUI.DrawTexture(new Rect(535 * w, 284 * h, 28 * w, 19 * h), get, ScaleMode.StretchToFill, true, 1.33f);
			}else{
				GUI.DrawTexture(new Rect(535 * w, 284 * h, 28 * w, 19 * h), drop, ScaleMode.StretchToFill, true, 1.33f);
			}
			
			if (GUI.Button(new Rect(535 *w,284*h, 27, 19), new GUIContent("", "1"))){
				networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+",1,"+ good1);
			}

			if(goods_switch == 2){
				GUI.DrawTexture(new Rect(535 * w, 314 * h, 28 * w, 19 * h), get, ScaleMode.StretchToFill, true, 1.33f);
			}else{
				GUI.DrawTexture(new Rect(535 * w, 314 * h, 28 * w, 19 * h), drop, ScaleMode.StretchToFill, true, 1.33f);
			}
			if (GUI.Button(new Rect(535 *w,314*h, 27, 19), new GUIContent("", "1"))){
				networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+",2,"+ good2);
			}

			if(goods_switch == 2){
				GUI.DrawTexture(new Rect(535 * w, 344 * h, 28 * w, 19 * h), get, ScaleMode.StretchToFill, true, 1.33f);
			}else{
				GUI.DrawTexture(new Rect(535 * w, 344 * h, 28 * w, 19 * h), drop, ScaleMode.StretchToFill, true, 1.33f);
			}
			if (GUI.Button(new Rect(535 *w,344*h, 27, 19), new GUIContent("", "1"))){
				networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+",3,"+ good3);
			}


			if(goods_switch == 2){
				GUI.DrawTexture(new Rect(690 * w, 284 * h, 28 * w, 19 * h), get, ScaleMode.StretchToFill, true, 1.33f);
			}else{
				GUI.DrawTexture(new Rect(690 * w, 284 * h, 28 * w, 19 * h), drop, ScaleMode.StretchToFill, true, 1.33f);
			}
			if (GUI.Button(new Rect(690 *w,284*h, 27, 19), new GUIContent("", "1"))){
				networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+",4,"+ good4);
			}
			if(goods_switch == 2){
				GUI.DrawTexture(new Rect(690 * w, 314 * h, 28 * w, 19 * h), get, ScaleMode.StretchToFill, true, 1.33f);
			}else{
				GUI.DrawTexture(new Rect(690 * w, 314 * h, 28 * w, 19 * h), drop, ScaleMode.StretchToFill, true, 1.33f);
			}
			if (GUI.Button(new Rect(690 *w,314*h, 27, 19), new GUIContent("", "1"))){
				networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+",5,"+ good5);
			}
			if(goods_switch == 2){
				GUI.DrawTexture(new Rect(690 * w, 344 * h, 28 * w, 19 * h), get, ScaleMode.StretchToFill, true, 1.33f);
			}else{
				GUI.DrawTexture(new Rect(690 * w, 344 * h, 28 * w, 19 * h), drop, ScaleMode.StretchToFill, true, 1.33f);
			}
			if (GUI.Button(new Rect(690 *w,344*h, 27, 19), new GUIContent("", "1"))){
				networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+",6,"+ good6);
			}
		}

		// Update clamps the charge to exactly 96, so this equality holds only when the charge is
		// complete. Clicking loads scene 4.
		if(jump_fill == 96){
			GUI.DrawTexture(new Rect(309 * w, 274 * h, 53 * w, 52 * h), jump_img, ScaleMode.StretchToFill, true, 1.33f);
			if (GUI.Button(new Rect(309*w,274*h, 53 * w, 52 * h), new GUIContent("", "1"))) {
				Application.LoadLevel (4);
				stringToEdit += "NEW TEXT\n";
			}
		}

		// The enemy hull bar is hidden while the goods panel covers its area.
		if(goods == 0){
			GUI.DrawTexture (new Rect (414 * w, 277 * h, hull_enemy_fill * w, 4 * h), enemy_hull_color, ScaleMode.StretchToFill, true, 1.33f);
		}
		
		// KeyCode.Return, while a goods field (g1 to g6) has the focus
		if (e.keyCode == KeyCode.Return && press && GUI.GetNameOfFocusedControl() != ""){
			print ("press");
			cargo = PlayerPrefs.GetInt (appid+" GOODS1")+
				PlayerPrefs.GetInt (appid+" GOODS2")+
					PlayerPrefs.GetInt (appid+" GOODS3")+
				PlayerPrefs.GetInt (appid+" GOODS4")+
					PlayerPrefs.GetInt (appid+" GOODS5")+
					PlayerPrefs.GetInt (appid+" GOODS6");
			print (ship_str[12]+" > "+cargo);
			if(int.Parse (ship_str[12])>cargo){
				if(int.Parse (good1)+cargo<= int.Parse (ship_str[12])){
					if(int.Parse (GUI.GetNameOfFocusedControl()[1]+"")==1 && int.Parse (good1)<=int.Parse (space1) 
					   && int.Parse(space1)>0){
							networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+","+
						                 GUI.GetNameOfFocusedControl()[1]+","+
						                 good1);
					}	
				}
				if(int.Parse (good2)+cargo<= int.Parse (ship_str[12])){
					if(int.Parse (GUI.GetNameOfFocusedControl()[1]+"")==2 && int.Parse (good2)<=int.Parse (space2) 
					   && int.Parse(space2)>0){
							networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+","+
						                 GUI.GetNameOfFocusedControl()[1]+","+
						                 good2);
					}
				}
				if(int.Parse (good3)+cargo<= int.Parse (ship_str[12])){
					if(int.Parse (GUI.GetNameOfFocusedControl()[1]+"")==3 && int.Parse (good3)<=int.Parse (space3) 
					   && int.Parse(space3)>0){
							networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+","+
						                 GUI.GetNameOfFocusedControl()[1]+","+
						                 good3);
					}
				}
				
				if(int.Parse (good4)+cargo<= int.Parse (ship_str[12])){
					if(int.Parse (GUI.GetNameOfFocusedControl()[1]+"")==4 && int.Parse (good4)<=int.Parse (space4)
					   && int.Parse(space4)>0){
							networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+","+
						                 GUI.GetNameOfFocusedControl()[1]+","+
						                 good4);
					}
				}
				if(int.Parse (good5)+cargo<= int.Parse (ship_str[12])){
					if(int.Parse (GUI.GetNameOfFocusedControl()[1]+"")==5 && int.Parse (good5)<=int.Parse (space5) 
					   && int.Parse(space5)>0){
							networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+","+
						                 GUI.GetNameOfFocusedControl()[1]+","+
						                 good5);
					}
				}
				if(int.Parse (good6)+cargo<= int.Parse (ship_str[12])){
					if(int.Parse (GUI.GetNameOfFocusedControl()[1]+"")==6 && int.Parse (good6)<=int.Parse (space6) 
					   && int.Parse(space6)>0){
							networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+13+"," +PlayerPrefs.GetInt(appid+" SECTOR")+","+
						                 GUI.GetNameOfFocusedControl()[1]+","+
						                 good6);
					}
				}
			}
					
			// Blocks repeats from the extra GUI events of the same key press until the KeyUp
			// below.
			press = false;

		}

		if (Event.current.type == EventType.KeyUp) {
			press = true;
		}
		
		// A click restarts the 20-call delay before the tooltip is copied into hover.
		if (Input.GetMouseButtonDown(0))
        {
            mousedown = 20;
        }

        if (mousedown < 0)
        {
            hover = GUI.tooltip;
        }
        mousedown--;

		scroll.x = 87;
		scroll.y = 416;
	}

	/// <summary>
	/// The charge starts from the first Update: jump_fill = 26 per second elapsed, so it reaches 96
	/// after about 3.7 seconds and is then saved once.
	/// </summary>
	void Update () {
		if (the_time == -1) {the_time = Time.realtimeSinceStartup;}
		if (jump_fill < 96) {
			jump_fill = 26 * (Time.realtimeSinceStartup - the_time);
			if (jump_fill >= 96) {
				jump_fill = 96;
				PlayerPrefs.SetFloat (appid + " JUMP", jump_fill);
			}
		}
		// Charges are binned into 12-wide bands. Values exactly on a boundary such as 12 or 24
		// match no branch and keep the previous step. For example, 50 gives step 4 and a 48-unit
		// bar.
		if (jump_fill > 0 && jump_fill < 12) {jump_math = 0;}
		if (jump_fill > 12 && jump_fill < 24) {jump_math = 1;}
		if (jump_fill > 24 && jump_fill < 36) {jump_math = 2;}
		if (jump_fill > 36 && jump_fill < 48) {jump_math = 3;}
		if (jump_fill > 48 && jump_fill < 60) {jump_math = 4;}
		if (jump_fill > 60 && jump_fill < 72) {jump_math = 5;}
		if (jump_fill > 72 && jump_fill < 84) {jump_math = 6;}
		if (jump_fill > 84 && jump_fill < 96) {jump_math = 7;}
		if (jump_fill == 96) {jump_math = 8;}
		// Hull as a share of 2700 scaled to 96 units and truncated. A HULL of 1350 gives 48.
		// Values above 2700 give a bar taller than 96.
		hull_fill = (int)(96.0f*(PlayerPrefs.GetInt(appid+" HULL")/2700.0f));
    }

    /// <summary>
    /// Draws one beam as five parallel lines from a hardpoint to the target. The lines are stacked
    /// vertically for side 1 and horizontally otherwise, with the three inner lines white and the
    /// two outer ones red. Only the Windows editor and player and Android draw anything, each
    /// through its own Drawing helper call.
    /// </summary>
    void draw_gun(float x, float y, float enemy_x, float enemy_y, int side) {
		Color col = Color.red;
		Color col2 = Color.white;

		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
			if (side == 1) {
				Drawing.DrawLine( new Vector2( x*w, (y+2)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLine( new Vector2( x*w, (y+3)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLine( new Vector2( x*w, (y+4)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLine( new Vector2( x*w, (y+1)*h ), new Vector2( enemy_x*w, enemy_y*h ), col, 1.0f, true );
				Drawing.DrawLine( new Vector2( x*w, (y+5)*h ), new Vector2( enemy_x*w, enemy_y*h ), col, 1.0f, true );
			}else{
				Drawing.DrawLine( new Vector2( (x+2)*w, (y)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLine( new Vector2( (x+3)*w, (y)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLine( new Vector2( (x+4)*w, (y)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLine( new Vector2( (x+1)*w, (y)*h ), new Vector2( enemy_x*w, enemy_y*h ), col, 1.0f, true );
				Drawing.DrawLine( new Vector2( (x+5)*w, (y)*h ), new Vector2( enemy_x*w, enemy_y*h ), col, 1.0f, true );
			}
		}
		if (Application.platform == RuntimePlatform.Android ) {
			if (side == 1) {
				Drawing.DrawLineMac( new Vector2( x*w, (y+2)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLineMac( new Vector2( x*w, (y+3)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLineMac( new Vector2( x*w, (y+4)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLineMac( new Vector2( x*w, (y+1)*h ), new Vector2( enemy_x*w, enemy_y*h ), col, 1.0f, true );
				Drawing.DrawLineMac( new Vector2( x*w, (y+5)*h ), new Vector2( enemy_x*w, enemy_y*h ), col, 1.0f, true );
			}else{
				Drawing.DrawLineMac( new Vector2( (x+2)*w, (y)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLineMac( new Vector2( (x+3)*w, (y)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLineMac( new Vector2( (x+4)*w, (y)*h ), new Vector2( enemy_x*w, enemy_y*h ), col2, 1.0f, true );
				Drawing.DrawLineMac( new Vector2( (x+1)*w, (y)*h ), new Vector2( enemy_x*w, enemy_y*h ), col, 1.0f, true );
				Drawing.DrawLineMac( new Vector2( (x+5)*w, (y)*h ), new Vector2( enemy_x*w, enemy_y*h ), col, 1.0f, true );
			}
		}

	}


	/// <summary>
	/// Posts a hangar slot and user name and stores the raw reply under USERID_SHIPSEL plus the
	/// slot. A failed request leaves the stored value unchanged.
	/// </summary>
	IEnumerator get_slot(string name, int id) {
		var form = new WWWForm();
		form.AddField("slot", "slot_"+id);
		form.AddField("user_name",name);
		var webRequest = new WWW(db_url + "user_hanger_info.php",form);
		yield return webRequest;
		if (webRequest.error != null) {

		} else {
			PlayerPrefs.SetString(appid+" USERID_SHIPSEL"+id,webRequest.text);
		}
	}

	/// <summary>
	/// Compares two comma lists entry by entry for 39 server entries, each "-1", "b&lt;number&gt;"
	/// or "u&lt;number&gt;". Changed occupants are placed in a free screen slot, and entries that
	/// became -1 are removed. The RANDOM_n key keeps server entry n on the same screen slot across
	/// scene loads.
	/// </summary>
	IEnumerator update_sector(string old_str, string new_str) {
        int rand = -1;
		bool found = false;
		string[] temp_str_old = old_str.Split(char.Parse(","));
		string[] temp_str_new = new_str.Split(char.Parse(","));
		for (int n = 0; n <39; n++) {

			if(temp_str_old[n] != temp_str_new[n]){
				if(temp_str_new[n][0] == Char.Parse("b")){
                    // A saved mapping is reused. Otherwise random slots are drawn until one
                    // holding id "-1" turns up, and each attempt is saved. found is reset
                    // afterwards so the next placement searches again.
                    rand = (int)PlayerPrefs.GetFloat(appid+" RANDOM_"+n);
                    if (rand == -1) {

                        while (!found) {
                            rand = (int)UnityEngine.Random.Range(0f, 39f);
                            PlayerPrefs.SetFloat(appid + " RANDOM_" + n, rand);
                            if (user[rand].id == "-1") {
                                found = true;
                            }
                        }
                    }
                    
					user[rand].id = temp_str_new[n];
					string[] temp = temp_str_new[n].Split(Char.Parse("b"));
					StartCoroutine(get_bot_info(int.Parse(temp[1]),rand));
					found = false;
				}
				if(temp_str_new[n][0] == Char.Parse("u")){ 
					// The player's own id is skipped so their ship never occupies a grid slot.
					if(temp_str_new[n].Split(Char.Parse("u"))[1] != PlayerPrefs.GetInt(appid+" ID").ToString()){
                        rand = (int)PlayerPrefs.GetFloat(appid + " RANDOM_" + n);
                        if (rand == -1) {

                            while (!found) {
                                rand = (int)UnityEngine.Random.Range(0f, 39f);
                                PlayerPrefs.SetFloat(appid + " RANDOM_" + n, rand);
                                if (user[rand].id == "-1") {
                                    found = true;
                                }
                            }
                        }
                        
						user[rand].id = temp_str_new[n];
						print("User ID "+user[rand].id);
						string[] temp = temp_str_new[n].Split(Char.Parse("u"));
						StartCoroutine(get_enemy_info(int.Parse(temp[1]),rand));
						found = false;
					}
				}		
							
				// The old id is looked up among the screen slots. Its sprite is removed, an
				// engagement on it is cancelled and the info panel is restored to the player's own
				// ship. Its selection is dropped and its mapping and id are reset so the slot
				// counts as free.
				if(temp_str_new[n]== "-1"){
					for (int i = 0; i < 39; i++) {
						if (user[i].id == temp_str_old[n]) {
							print(i + "" + n);
							StartCoroutine(remove_ship_or_asteroid(i));
							if(user[i].engage>0){
								user[i].engage=-1;
								engage=0;
								temp_str = PlayerPrefs.GetString(appid+" SLOT_"+PlayerPrefs.GetInt(appid+" SHIPSELECT")).Split(char.Parse(","));
								ship_static = Resources.Load("static/"+temp_str[0]+"_"+temp_str[1]) as Texture2D;
								ship_name = PlayerPrefs.GetString(appid+" CLASS_"+temp_str[0])+" "+PlayerPrefs.GetString(appid+" TYPE_"+temp_str[1]);
			
								user_name = PlayerPrefs.GetString(appid+" USERNAME");
								guild_name = PlayerPrefs.GetString(appid+" GUILDNAME");
								exp_name = ""+PlayerPrefs.GetInt(appid+" EXP");
								hull_name =""+PlayerPrefs.GetInt(appid+" HULL")+"/"+ship_str[4];
								money_name = ""+PlayerPrefs.GetInt(appid+" MONEY");
								hull_enemy_fill=0;
							}
							if(selected>-1 && user[selected].id == temp_str_old[n]){
								selected=-1;
							}
                            PlayerPrefs.SetFloat(appid + " RANDOM_" + n, -1);
							user[i].id = "-1";
						}
					}
				}
			}
		}
        
		// Saving the new list makes it the baseline for the next SectorMSG comparison.
		PlayerPrefs.SetString(appid + " SECTORUSERS", new_str);
        yield return null;
    }

	/// <summary>
	/// Loads a player's ship picture for the grid. Fields 0 and 1 of the hangar reply are class and
	/// type, and the picture variant is 1 to 4 in practice.
	/// </summary>
	IEnumerator get_user_ship_id_info(string name, int id, int pod) {
		int rand = (int)UnityEngine.Random.Range(1f, 5f);
		var form = new WWWForm();
		form.AddField("slot", "slot_"+id);
		form.AddField("user_name",name);
		var webRequest = new WWW(db_url + "user_hanger_info.php",form);
		yield return webRequest;
		if (webRequest.error != null) {
			
		} else {
			string[] temp_str  = webRequest.text.Split(char.Parse(","));
			user[pod].ship_class = int.Parse(temp_str[0]);
			user[pod].ship_type  = int.Parse(temp_str[1]);
			shipimg[pod] = Resources.Load("inSpace/"+temp_str[0]+"_"+temp_str[1]+"_"+rand, typeof(Texture2D)) as Texture2D;
		}
	}
	

	/// <summary>
	/// Caches the raw reply under USERID_USERNAME plus the id, where check_for_select reads fields
	/// 0 (name), 1 (guild) and 2 (hangar slot). Fields 0 and 2 are then passed on to fetch the ship
	/// picture.
	/// </summary>
	IEnumerator get_enemy_info(int id, int pod) {
		var form = new WWWForm();
		form.AddField("user_id",id);
		var webRequest = new WWW(db_url + "id_to_enemy_info.php",form);
		yield return webRequest;
			if (webRequest.error != null) {

			} else {
				string[] temp_str  = webRequest.text.Split(char.Parse(","));
				PlayerPrefs.SetString(appid+" USERID_USERNAME"+id,webRequest.text);
				StartCoroutine(get_user_ship_id_info(temp_str[0],int.Parse( temp_str[2]),pod));

			}
	}

	/// <summary>
	/// Fields 2 and 3 of the bot reply are class and type. Class 9 is drawn as an animated asteroid
	/// and every other class as a ship sprite.
	/// </summary>
	IEnumerator get_bot_info(int id, int pod) {
		int rand = (int)UnityEngine.Random.Range(1f, 5f);
		var form = new WWWForm();
		form.AddField("bot_id",id);
		var webRequest = new WWW(db_url + "id_to_bot_info.php",form);
		yield return webRequest;
		if (webRequest.error != null) {
			
		} else {
			string[] temp_str  = webRequest.text.Split(char.Parse(","));
			print(temp_str[2]+"_"+temp_str[3]);
			user[pod].ship_class = int.Parse(temp_str[2]);
			user[pod].ship_type = int.Parse(temp_str[3]);
			if(user[pod].ship_class != 9){
				StartCoroutine(add_ship_img(user[pod].ship_class,user[pod].ship_type,pod));
			}else{
				StartCoroutine(add_asteroid_anime(user[pod].ship_type,pod));
			}
		}
	}
	/// <summary>
	/// For slot 0 at a planet, the landing request (3) is sent once; planet_press blocks the
	/// repeats a held RepeatButton would cause. Otherwise a player or bot slot becomes selected and
	/// the info panel is filled from the server. The loop matches at least the selected slot
	/// itself.
	/// </summary>
	IEnumerator check_for_select(int sel) {
		if (at_planet == 1 && sel ==0) {
			if(!planet_press){
					networkView.RPC ("ToServerMSG", uLink.RPCMode.Server, "" + client_id + ","+3+"," +PlayerPrefs.GetInt(appid+" SECTOR"));	
					planet_press = true;
			}
		}else{
			if (user[sel].id[0].ToString () == "u") {
				selected = sel;
				temp_str = PlayerPrefs.GetString (appid + " USERID_USERNAME" + user[sel].id.Split (char.Parse ("u"))[1]).Split (char.Parse (","));
				print (user[sel].id);
				for (int n = 0; n < 39; n++) {
					if (user[sel].id == user[n].id) {
						StartCoroutine (get_user_ships_static_id_info (temp_str [0], temp_str[1], int.Parse (temp_str [2])));
					}
				}
			}
			if (user[sel].id[0].ToString () == "b") {
				selected = sel;
				temp_str = PlayerPrefs.GetString (appid + " USERID_USERNAME" + user[sel].id.Split (char.Parse ("b"))[1]).Split (char.Parse (","));
				for (int n = 0; n < 39; n++) {
					if (user[sel].id == user[n].id) {
						StartCoroutine (get_bot_ships_static_id_info (int.Parse (user[sel].id.Split (char.Parse ("b"))[1])));
					}
				}
			}
		}
		yield return null;
		
	}
	/// <summary>
	/// Shows another player's ship in the info panel. Experience, hull and money are masked with
	/// "???".
	/// </summary>
	IEnumerator get_user_ships_static_id_info(string name, string guild, int id) {
		var form = new WWWForm();
		form.AddField("slot", "slot_"+id);
		form.AddField("user_name",name);
		var webRequest = new WWW(db_url + "user_hanger_info.php",form);
		yield return webRequest;
		if (webRequest.error != null) {
			
		} else {
			string[] temp_str = webRequest.text.Split(char.Parse(","));
			ship_static = Resources.Load("static/"+temp_str[0]+"_"+temp_str[1]) as Texture2D;
			ship_name = PlayerPrefs.GetString(appid+" CLASS_"+temp_str[0])+" "+PlayerPrefs.GetString(appid+" TYPE_"+temp_str[1]);
			guild_name = guild;
			user_name = name;
			exp_name = "???";
			hull_name = "???";
			money_name = "???";
		}
	}

	
	/// <summary>
	/// Bot reply fields used here: 1 is the name, 2 the guild key, and 3 and 4 the class and type.
	/// </summary>
	IEnumerator get_bot_ships_static_id_info(int id) {
		var form = new WWWForm();
		form.AddField("bot_id", id);
		var webRequest = new WWW(db_url + "bot_info.php",form);
		yield return webRequest;
		if (webRequest.error != null) {
			
		} else {
			string[] temp_str = webRequest.text.Split(char.Parse(","));
			ship_static = Resources.Load("static/"+temp_str[3]+"_"+temp_str[4]) as Texture2D;
			ship_name = PlayerPrefs.GetString(appid+" CLASS_"+temp_str[3])+" "+PlayerPrefs.GetString(appid+" TYPE_"+temp_str[4]);
			guild_name = PlayerPrefs.GetString(appid+" GUILD_"+temp_str[2]);
			user_name = temp_str[1];
			exp_name = "???";
			hull_name = "???";
			money_name = "???";
		}
	}
	
	/// <summary>
	/// Reads the cached "name,guild" for a user id. The fields are assigned after one frame because
	/// of the yield.
	/// </summary>
	IEnumerator add_to_sector(int pod, int id) {
		string[] temp_str = PlayerPrefs.GetString(appid+" USERID_"+id).Split(char.Parse (","));
		yield return temp_str;
		user[pod].username = temp_str[0];
		user[pod].guildname = temp_str[1];
	}
	
	/// <summary>
	/// Reports the player's last planet to the server. The reply is not read.
	/// </summary>
	IEnumerator update_last_planet(string name,int id) {
		var form = new WWWForm();
		form.AddField("user_name",name);
		form.AddField("last_planet",id);
		var webRequest = new WWW(db_url + "update_last_planet.php",form);
		yield return webRequest;
		if (webRequest.error != null) {
			
		}
	}


	/// <summary>
	/// Stores the sector's zone, then records as ZONESTART the first n from 1 to 299 whose
	/// SECTOR&lt;zone&gt;_n entry has a non-empty first field.
	/// </summary>
	IEnumerator get_sector_zone(int sector_id) {
		var form = new WWWForm();
		form.AddField("sector_id",sector_id);
		var webRequest = new WWW(db_url+"sector_zone.php",form);
		yield return webRequest;
		if (webRequest.error != null) {
		} else {
			print(webRequest.text);
			PlayerPrefs.SetInt(appid+" ZONE",int.Parse(webRequest.text));
			for (int n=1;n<300;n++){
				string[] temp_str = PlayerPrefs.GetString(appid+" SECTOR"+PlayerPrefs.GetInt(appid+" ZONE")+"_"+n).Split(Char.Parse(","));
				if(temp_str[0]!=String.Empty){
					PlayerPrefs.SetInt(appid+" ZONESTART",n);
					break;
				}
			}
		}			
	}
	
	/// <summary>
	/// The planet id is stored first. For a planet above 0, this waits for get_planet_info so
	/// is_gate is known before the planet sprite is chosen. A reply of 0 leaves at_planet unchanged
	/// and sets is_gate to -1. When a landing was confirmed (planet_press set by ProtocolMSG case
	/// 3), scene 1 is loaded.
	/// </summary>
	IEnumerator get_sector_planet(int id) {
		var form = new WWWForm();
		form.AddField("sector_id",id);
		var webRequest = new WWW(db_url + "sector_planet.php",form);
		yield return webRequest;
		if (webRequest.error != null) {
		
		} else {
			PlayerPrefs.SetInt(appid+" LASTPLANET",int.Parse(webRequest.text));
			if(PlayerPrefs.GetInt(appid+" LASTPLANET")>0){
				yield return StartCoroutine(get_planet_info(PlayerPrefs.GetInt(appid+" LASTPLANET")));
			}else{
				is_gate=-1;
			}
            if (PlayerPrefs.GetInt(appid + " LASTPLANET") > 0) {
                at_planet = 1;
            }
			StartCoroutine(update_last_planet(PlayerPrefs.GetString(appid+" USERNAME"),int.Parse(webRequest.text)));
			if(!planet_press && PlayerPrefs.GetInt (appid+" LASTPLANET") > 0  && is_gate<1){
				GameObject planet_sprite = new GameObject();
				SpriteRenderer renderer = planet_sprite.AddComponent<SpriteRenderer>();
				Animator animate = planet_sprite.AddComponent<Animator>();
				animate.runtimeAnimatorController = Resources.Load("Planet Space/"+PlayerPrefs.GetInt (appid+" LASTPLANET")+"/image1_0",typeof (RuntimeAnimatorController)) as RuntimeAnimatorController;
				renderer.sprite = Resources.Load("Planet Space/"+PlayerPrefs.GetInt (appid+" LASTPLANET")+"/image1",typeof(Sprite)) as Sprite;
				renderer.sortingOrder =1;
				planet_sprite.transform.localScale = new Vector3(2*1,2*1,1);
				planet_sprite.transform.localPosition = new Vector3(-7.08f,3.63f,0);
			}
			if(planet_press){
				print("Land");
				Application.LoadLevel (1);
			}
		}
	}
	
	/// <summary>
	/// Field 2 of the planet reply is the gate's target sector. A positive value shows the gate
	/// sprite at a fixed spot, and the gate button in OnGUI jumps to that sector.
	/// </summary>
	IEnumerator get_planet_info(int planet_id) {
		var form = new WWWForm();
		form.AddField("planet_id", planet_id);
		var webRequest = new WWW(db_url + "planet_info.php",form);
		yield return webRequest;
		if (webRequest.error != null) {
			
		} else {
			string[] temp_str = webRequest.text.Split (char.Parse (","));
			is_gate = int.Parse (temp_str [2]);
            if (is_gate > 0) {
                GameObject planet_sprite = new GameObject();
                SpriteRenderer renderer = planet_sprite.AddComponent<SpriteRenderer>();
                Animator animate = planet_sprite.AddComponent<Animator>();
                animate.runtimeAnimatorController = Resources.Load("Planet Space/4/image1_0", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
                renderer.sprite = Resources.Load("Planet Space/4/image1", typeof(Sprite)) as Sprite;
                renderer.sortingOrder = 1;
                planet_sprite.transform.localScale = new Vector3(2 * 1, 2 * 1, 1);
                planet_sprite.transform.localPosition = new Vector3(1.14f, 2.63f, 0f);
            }
			
		}
	}
	
	/// <summary>
	/// The explosion sits at the slot's world position with the same mapping as ship sprites, which
	/// for slot 0 gives about (-7.565, 3.871). It is destroyed after 2 seconds.
	/// </summary>
	IEnumerator user_die(int user_pod) {
		GameObject explosion_sprite = new GameObject();
		SpriteRenderer renderer_explosion = explosion_sprite.AddComponent<SpriteRenderer>();
		Animator animate_explosion = explosion_sprite.AddComponent<Animator>();
		animate_explosion.runtimeAnimatorController = Resources.Load("explosion1_0",typeof (RuntimeAnimatorController)) as RuntimeAnimatorController;
		renderer_explosion.sprite = Resources.Load("explosion1",typeof(Sprite)) as Sprite;
		renderer_explosion.sortingOrder =2;
		explosion_sprite.transform.localScale = new Vector3(2*1,2*1,1);
		explosion_sprite.transform.localPosition = new Vector3 ((user[user_pod].x*1.07f),(user[user_pod].y+0.30f)*0.98f,0);
		Destroy(explosion_sprite, 2);
		yield return 0;
	}

	/// <summary>
	/// The sprite is named User_&lt;slot&gt; so remove_ship_or_asteroid can find it again by name.
	/// </summary>
	IEnumerator add_ship_img(int class_id,int type_id, int user_pod) {
		int rand = (int)UnityEngine.Random.Range(1f, 5f);
		GameObject ship_sprite = new GameObject();
		SpriteRenderer renderer_ship = ship_sprite.AddComponent<SpriteRenderer>();
		ship_sprite.name = "User_"+user_pod;
		renderer_ship.sprite = Resources.Load("inSpace/"+class_id+"_"+type_id+"_"+rand,typeof(Sprite)) as Sprite;
		renderer_ship.sortingOrder =2;
		ship_sprite.transform.localScale = new Vector3(2*1,2*1,1);
		ship_sprite.transform.localPosition = new Vector3 ((user[user_pod].x*1.07f),(user[user_pod].y+0.30f)*0.98f,0);
		yield return 0;
	}
	IEnumerator add_asteroid_anime(int type_id, int user_pod) {
		GameObject asteroid_sprite = new GameObject();
		SpriteRenderer renderer_asteroid = asteroid_sprite.AddComponent<SpriteRenderer>();
		Animator animate_asteroid = asteroid_sprite.AddComponent<Animator>();
		asteroid_sprite.name = "Asteroid_"+user_pod;
		animate_asteroid.runtimeAnimatorController = Resources.Load("Asterid/"+type_id+"/image1_0",typeof (RuntimeAnimatorController)) as RuntimeAnimatorController;
		renderer_asteroid.sprite = Resources.Load("Asterid/"+type_id+"/image1",typeof(Sprite)) as Sprite;
		renderer_asteroid.sortingOrder =2;
		asteroid_sprite.transform.localScale = new Vector3(2*1,2*1,1);
		asteroid_sprite.transform.localPosition = new Vector3 ((user[user_pod].x*1.07f),(user[user_pod].y+0.30f)*0.98f,0);
		yield return 0;
	}

	/// <summary>
	/// Destroys whichever of the ship or asteroid sprite exists for the slot.
	/// </summary>
	IEnumerator remove_ship_or_asteroid(int user_pod) {
		Destroy(GameObject.Find ("User_"+user_pod));
		Destroy(GameObject.Find ("Asteroid_"+user_pod));
		yield return 0;
	}


	/// <summary>
	/// Switches an engaged player's grid picture to variant 3 of its ship class and type.
	/// </summary>
	IEnumerator user_engage(int pod) {
		shipimg[pod] = Resources.Load("inSpace/"+(user[pod].ship_class)+"_"+(user[pod].ship_type)+"_"+3, typeof(Texture2D)) as Texture2D;
		print (user [pod].ship_class+"_"+user [pod].ship_type);
		yield return 0;
	}
	
	/// <summary>
	/// Server messages are "ticket,client,..." and are acted on only when client equals this
	/// client_id.
	/// </summary>
	[RPC]
	void ProtocolMSG(string msg) {
		print("srv-rcv: " + msg);
		
		string[] temp_str = msg.Split(char.Parse(","));
		int ticket = int.Parse(temp_str[0]);
		int client_msg = int.Parse(temp_str[1]);
		
		if (client_id == client_msg)  {
			switch(ticket) {
				case 4:
				break;
				
				// Landing confirmed: with planet_press set, re-running get_sector_planet ends by
				// loading scene 1.
				case 3:
					planet_press=true;
					StartCoroutine(get_sector_planet(PlayerPrefs.GetInt(appid+" SECTOR")));
					// landing
					break;
				case 5:
				break;
				case 13:
                    for(int n=0;n<39;n++){
						if(user[n].id == temp_str[2]){
							StartCoroutine(user_engage(n));
						}
					}
				break;
                // Enemy hull as "current,max" scaled to 123 units. 600 of 1200 gives (int)61.5 =
                // 61. The bar is cleared when not engaging. A positive result shows the current
                // hull in the panel, and zero restores the player's own details.
                case 14:
                    print(temp_str[2] + " " + temp_str[3]);
					hull_enemy_fill=(int)(123.0f * int.Parse(temp_str[2]) / int.Parse(temp_str[3]));
					if(engage==0){
						hull_enemy_fill = 0;
					}
					if(hull_enemy_fill>0){
						hull_name = temp_str[2];
					}else{
						temp_str = PlayerPrefs.GetString(appid+" SLOT_"+PlayerPrefs.GetInt(appid+" SHIPSELECT")).Split(char.Parse(","));
						ship_static = Resources.Load("static/"+temp_str[0]+"_"+temp_str[1]) as Texture2D;
						ship_name = PlayerPrefs.GetString(appid+" CLASS_"+temp_str[0])+" "+PlayerPrefs.GetString(appid+" TYPE_"+temp_str[1]);
						
						user_name = PlayerPrefs.GetString(appid+" USERNAME");
						guild_name = PlayerPrefs.GetString(appid+" GUILDNAME");
						exp_name = ""+PlayerPrefs.GetInt(appid+" EXP");
						hull_name =""+PlayerPrefs.GetInt(appid+" HULL")+"/"+ship_str[4];
						money_name = ""+PlayerPrefs.GetInt(appid+" MONEY");
					}
                    break;
				// A destroyed bot: the new experience is saved and the panel is restored. The slot
				// is located with a fresh split of msg because temp_str was reused for the hangar
				// slot.
				case 15:
					if(temp_str[2][0].ToString() == "b"){
						PlayerPrefs.SetInt(appid+" EXP",int.Parse(temp_str[3]));
						temp_str = PlayerPrefs.GetString(appid+" SLOT_"+PlayerPrefs.GetInt(appid+" SHIPSELECT")).Split(char.Parse(","));
						ship_static = Resources.Load("static/"+temp_str[0]+"_"+temp_str[1]) as Texture2D;
						ship_name = PlayerPrefs.GetString(appid+" CLASS_"+temp_str[0])+" "+PlayerPrefs.GetString(appid+" TYPE_"+temp_str[1]);
						
						user_name = PlayerPrefs.GetString(appid+" USERNAME");
						guild_name = PlayerPrefs.GetString(appid+" GUILDNAME");
						exp_name = ""+PlayerPrefs.GetInt(appid+" EXP");
						hull_name =""+PlayerPrefs.GetInt(appid+" HULL")+"/"+ship_str[4];
						money_name = ""+PlayerPrefs.GetInt(appid+" MONEY");
						for (int n =0;n<39;n++){
							if(user[n].id == msg.Split(char.Parse(","))[2]){
								user[n].engage =-1;
							}
						}
						hull_enemy_fill=0;
						engage=0;
					}
					
                break;
				// Adds the signed amount in field 3 to the stored count for goods type field 2.
				case 16:
					PlayerPrefs.SetInt(appid+" GOODS"+int.Parse (temp_str[2]), PlayerPrefs.GetInt(appid+" GOODS"+int.Parse (temp_str[2]))+int.Parse (temp_str[3]));
				break;
			}
		}
		
	}

	/// <summary>
	/// Sector broadcasts are "ticket,sector,..." and only the player's current sector is handled.
	/// </summary>
	[RPC]
	void SectorMSG(string msg) {
		string[] temp_str = msg.Split(char.Parse(","));
		int ticket = int.Parse(temp_str[0]);
		int sector_id = int.Parse(temp_str[1]);
		
		if (PlayerPrefs.GetInt(appid+" SECTOR") == sector_id) {
			switch(ticket) {
				case 1:
					// Only the part after ":" is the 39-entry occupant list. It is diffed against
					// the stored list before the stored list is replaced.
					string[] temp = msg.Split (char.Parse (":"));
					StartCoroutine(update_sector(PlayerPrefs.GetString (appid+" SECTORUSERS"),temp[1]));
					PlayerPrefs.SetString(appid+" SECTORUSERS", temp[1]);
				break;
				// A bot that left the sector gets its engagement cleared and an explosion at its
				// slot. Removing its sprite is left to the next occupant list.
				case 2:
					if(temp_str[2][0].ToString () =="b"){
						for(int s=0;s<39;s++){
							if(user[s].id == temp_str[2]){
								user[s].engage =-1;
								StartCoroutine(user_die(s));
							}
						}
					}
				break;
				case 3: // Goods update the space resoiurces
					space1 = temp_str[2];
					space2 = temp_str[3];
					space3 = temp_str[4];
					space4 = temp_str[5];
					space5 = temp_str[6];
					space6 = temp_str[7];
				break;			
			}
		}
	}	

	/// <summary>
	/// The client calls the server under this RPC name. The local body does nothing.
	/// </summary>
	[RPC]
	void ToServerMSG(string msg) {
		
	}
	
	/// <summary>
	/// Chat ticket 1 for the current sector replaces chat_area with field 2. Any comma in the text
	/// would cut it short at that point.
	/// </summary>
	[RPC]
	void ChatMSG(string msg) {
		string[] temp_str = msg.Split(char.Parse(","));
		int ticket = int.Parse(temp_str[0]);
		int sector_id = int.Parse(temp_str[1]);
		if (PlayerPrefs.GetInt(appid+" SECTOR") == sector_id) {
			switch(ticket) {
				case 1:
					chat_area = temp_str[2];
				break;
			}
		}
		
	}
	
}
