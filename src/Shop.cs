/*
 * Draws a two-tab shop screen with Unity's immediate-mode GUI and reads every figure it shows from
 * PlayerPrefs keys that start with a per-process prefix. Start must run before the first OnGUI,
 * because it sets that prefix, the stored tab, the slot's ship numbers and the comma-separated
 * ship, gun and extension records that OnGUI indexes into. OnGUI redraws the whole screen on each
 * call. Its dropdowns write the chosen indices into the shared fields sc, st and combo1, then
 * reload the matching record and picture. Gun and extension choices call sprite_gun or sprite_ext,
 * which replace a single scene object named "gun" or "ext". OnGUI also records the tooltip under
 * the mouse, and Update turns it into an arrow or hand cursor.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Needs items1 to items4 to hold at least one entry each and items5 at least two, because Start
/// reads items5[1] and the extension list skips index 0.
/// </summary>
public class Shop : MonoBehaviour
{
	public GUIStyle myButtonStyle;
	public GUIStyle myComboStyle;
	public GUIStyle myComboStyle2;
	public GUIStyle myComboStyle3;
	public GUIStyle myComboStyle4;
	/// <summary>
	/// Entries for the five dropdowns. items1 and items2 are indexed by sc and st in the ship
	/// panels, so they must reach every number stored in the slot's first two fields, minus one.
	/// </summary>
	public string[] items1;
	public string[] items2;
	public string[] items3;
	public string[] items4;
	public string[] items5;
	/// <summary>
	/// Prefix for every PlayerPrefs key read here. The exact key text matters: some keys add a
	/// space after it (" MONEY", " TAB") and others do not ("SHIP_", "GUN_", "EXT_").
	/// </summary>
	private string appid;
	/// <summary>
	/// Fields of the selected slot record. Fields 0 and 1 are 1-based numbers that pick the ship
	/// record and the picture.
	/// </summary>
	private string[] select_str;
	/// <summary>
	/// Each editing flag is true while its dropdown list is open. The list is drawn only on OnGUI
	/// calls where the flag holds, and clicking the header button or a row clears it.
	/// </summary>
	private bool editing1;
	private bool editing2;
	/// <summary>
	/// Open state of the tab 2 item dropdown, whose choice sets combo1.
	/// </summary>
	private bool first_combo_ship_edit;
	private bool editing4;
	private bool editing5;
	/// <summary>
	/// Index chosen in the tab 2 item dropdown. It picks the panel to draw: 0 for the ship
	/// comparison, 1 for guns, 2 for extensions.
	/// </summary>
	private int combo1;
	private int combo2;
	public Texture2D cursorArrow;
	public Texture2D cursorHand;
	public Texture2D infobar;
	public Texture2D ilabel;
	public Texture2D combo_arrow;
	public Texture2D comboline_tex;
	public string[] ship_str;
	public string[] ship_sel_str;
	private string[] edit_ship_str;
	private string[] buy_ship_str;
	/// <summary>
	/// Tooltip text last captured by OnGUI. Update shows the hand cursor whenever it is non-empty.
	/// </summary>
	private string hover = string.Empty;
	/// <summary>
	/// Countdown of OnGUI calls after a left click. The hover text is frozen while it is 0 or
	/// above.
	/// </summary>
	private int mousedown;
	/// <summary>
	/// Replaced in Start by the stored tab. GetInt returns 0 for a missing key, and then neither
	/// tab block runs, so only the backdrop and info bar are drawn.
	/// </summary>
	private int shop_tab = 2;
	public string slectedItem1 = "Class";
	public string slectedItem2 = "Type";
	public string slectedItem3 = "Current";
	public string slectedItem4 = "Guns";
	public string slectedItem5 = "Ext";
	/// <summary>
	/// In tab 1, sc and st index items1 and items2 and build the "SHIP_" key with 1 added to each.
	/// In tab 2, st is reused as the gun or extension record index.
	/// </summary>
	private int sc;
	private int st;
	/// <summary>
	/// Only indices 1 to 15 are filled by Start, and index 0 stays null. Any st used to read these
	/// arrays must therefore lie in 1..15.
	/// </summary>
	public string[][] gun_str = new string[16][];
	public string[][] extension_str = new string[16][];
	public Texture aTexture;
	public Texture shop_ship;
	public Texture shop_edit_ship;
	
	
	/// <summary>
	/// Builds a solid-colour texture by filling a width*height array with one colour. Apply uploads
	/// the pixels, so a 2x2 call writes 4 pixels. Stretched to fill a rect, it draws as a flat line
	/// or box.
	/// </summary>
	private Texture2D MakeTex( int width, int height, Color col ) { 
	    Color[] pix = new Color[width * height];
	    for(int i = 0; i < pix.Length; ++i)
	    {
	        pix[i] = col;
	    }
	    Texture2D result = new Texture2D(width, height);
	    result.SetPixels(pix);
	    result.Apply();
	    return result;
	}	
	// Use this for initialization
	void Start()
	{
		// Concatenates the process id with the millisecond part of the process start time. For
		// example, id 4120 and millisecond 37 give "412037", so the lookups find only values
		// stored under that same string.
		appid = System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + System.Diagnostics.Process.GetCurrentProcess().StartTime.Millisecond.ToString();
		shop_tab = PlayerPrefs.GetInt(appid+" TAB");
		// One-pixel-high divider drawn under each open dropdown list.
		comboline_tex = MakeTex(2,2, new Color(0.03529f,0.04705f,0.03529f));
		slectedItem1 = items1[0];
		slectedItem2 = items2[0];
		slectedItem3 = items3[0];
		slectedItem4 = items4[0];
		// items5[0] never appears in the extension list, so the default label starts at index 1.
		slectedItem5 = items5[1];
		// The slot number comes from " SHIPSELECT", which reads as 0 when missing. A missing slot
		// string splits to one empty field, and then select_str[1] throws.
		select_str = (PlayerPrefs.GetString(appid+" SLOT_"+PlayerPrefs.GetInt(appid+" SHIPSELECT"))).Split(char.Parse(","));	
		// Tab 1 starts on record "SHIP_1,1" and picture "1_1", which matches the initial sc = st =
		// 0.
		shop_ship = Resources.Load("Shop/ships/"+1+"_"+1, typeof(Texture2D)) as Texture2D;
		shop_edit_ship = Resources.Load("Shop/ships/"+select_str[0]+"_"+select_str[1], typeof(Texture2D)) as Texture2D;
		ship_str = PlayerPrefs.GetString(appid + "SHIP_"+ 1 +","+1).Split(char.Parse (","));		
		ship_sel_str = PlayerPrefs.GetString(appid + "SHIP_"+ select_str[0] +","+select_str[1]).Split(char.Parse (","));		
		edit_ship_str = (PlayerPrefs.GetString(appid+" SLOT_"+PlayerPrefs.GetInt(appid+" SHIPSELECT"))).Split(char.Parse(","));		
		buy_ship_str = (PlayerPrefs.GetString(appid+" SLOT_"+PlayerPrefs.GetInt(appid+" SHIPSELECT"))).Split(char.Parse(","));
		
		// Both loops start at 1, so record i is stored under "GUN_i" or "EXT_i" at array index i.
		for(int i = 1;i<gun_str.Length;i++)
		{
			gun_str[i] = PlayerPrefs.GetString(appid + "GUN_"+ i).Split(char.Parse (","));
		}
		for(int i = 1;i<extension_str.Length;i++)
		{
			extension_str[i] = PlayerPrefs.GetString(appid + "EXT_"+ i).Split(char.Parse (","));
		}

			
	}
	void OnGUI()
	{
		GUI.depth = 1;
		int i = 0;
		int j = 0;
		float width;
		float height;
		// Scale factors for a 740x430 layout grid. On a 1480x860 screen both are 2.0, so a rect at
		// x=25 lands at 50 pixels.
		width = Screen.width/740.0f;
		height = Screen.height/430.0f;
		
		//bg shop
		GUI.DrawTexture(new Rect(0*width ,0*height,Screen.width,Screen.height), aTexture,ScaleMode.StretchToFill, true,1.33f);
		//inform
		GUI.DrawTexture(new Rect(25*width,24*height,430*width ,29*height), infobar,ScaleMode.StretchToFill, true,1.33f);
		
			if(shop_tab == 1)
			{
				// Fixed pixel rect, not multiplied by width or height.
				GUI.DrawTexture(new Rect(885-420,195-85,250,210), shop_ship,ScaleMode.StretchToFill, true,1.33f);
				// Draws 14 row strips 22 units apart, one behind each label row at offsets 0 to
				// 286.
				for(int px=0;px<14;px++)
				{
					GUI.DrawTexture(new Rect(25*width,(61+22*px)*height,430*width ,21*height), ilabel,ScaleMode.StretchToFill, true,1.33f);
				}
				GUI.color = Color.green;
				GUI.Label (new Rect(35*width,28*height,800,50), "shipclass :                                       shiptype :");
				// GUI.skin.label alignment and font style are shared skin state that persists
				// across calls, so every label group sets them again before drawing.
				GUI.skin.label.alignment = TextAnchor.UpperRight;
				GUI.Label (new Rect(26*width,(59+0)*height,140,24), "Your Money");
				GUI.Label (new Rect(26*width,(59+22)*height,140,24), "Current Experience");
				GUI.color = Color.white;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.skin.label.fontStyle = FontStyle.Bold;
				GUI.Label (new Rect(170*width,(59+44)*height,140,24), "Selected Ship");
				GUI.skin.label.fontStyle = FontStyle.Normal;
				GUI.skin.label.alignment = TextAnchor.UpperRight;
				GUI.color = Color.green;
				GUI.Label (new Rect(26*width,(59+66)*height,140,24), "Shipname");
				GUI.Label (new Rect(26*width,(59+88)*height,140,24), "Cost");
				GUI.Label (new Rect(26*width,(59+110)*height,140,24), "Needed Experience");
				GUI.Label (new Rect(26*width,(59+132)*height,140,24), "Base Hull");
				GUI.Label (new Rect(26*width,(59+154)*height,140,24), "Base Shields");
				GUI.Label (new Rect(26*width,(59+176)*height,140,24), "Jump Range");
				GUI.Label (new Rect(26*width,(59+198)*height,140,24), "Base Jump Reload Speed");
				GUI.Label (new Rect(26*width,(59+220)*height,140,24), "Base Evasion");
				GUI.Label (new Rect(26*width,(59+242)*height,140,24), "Base Cargo");
				GUI.Label (new Rect(26*width,(59+264)*height,140,24), "Maximal Gunports");
				GUI.Label (new Rect(26*width,(59+286)*height,140,24), "Maximal Extensionports");
				
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.color = Color.white;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				// The "#,###" format groups thousands with the current culture's separator, so
				// 1234567 shows as "1,234,567". Zero formats as an empty string.
				GUI.Label (new Rect(170*width,(59+0)*height,140,24), string.Format("{0:#,###}", PlayerPrefs.GetInt(appid + " MONEY")));
				GUI.Label (new Rect(170*width,(59+22)*height,140,24),""+PlayerPrefs.GetInt(appid + " EXP"));
				GUI.Label (new Rect(170*width,(59+66)*height,140,24),items1[sc]+" "+items2[st]);
				// Ship records need at least 13 comma-separated fields, and field 2 must parse as
				// an integer. Otherwise Int32.Parse or the indexing throws while drawing.
				GUI.Label (new Rect(170*width,(59+88)*height,140,24), string.Format("{0:#,###}", (Int32.Parse(ship_str [2]))));
				GUI.Label (new Rect(170*width,(59+110)*height,140,24), ship_str[3]);
				GUI.Label (new Rect(170*width,(59+132)*height,140,24), ship_str[4]);
				GUI.Label (new Rect(170*width,(59+154)*height,140,24), ship_str[5]);
				GUI.Label (new Rect(170*width,(59+176)*height,140,24), ship_str[6]);
				GUI.Label (new Rect(170*width,(59+198)*height,140,24), ship_str[7]+"-"+ship_str[8]);
				GUI.Label (new Rect(170*width,(59+220)*height,140,24), ship_str[9]);
				GUI.Label (new Rect(170*width,(59+242)*height,140,24), ship_str[12]);
				GUI.Label (new Rect(170*width,(59+264)*height,140,24), ship_str[10]);
				GUI.Label (new Rect(170*width,(59+286)*height,140,24), ship_str[11]);
				
				GUI.skin.label.fontStyle = FontStyle.Normal;
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				// Every button in this screen loads scene index 5.
				if(GUI.Button (new Rect (528*width, 34*height,186, 28), new GUIContent("Buy selected ship", ""+0), myButtonStyle)){
					Application.LoadLevel(5);
				}

				if(GUI.Button (new Rect (528*width,58*height,186,28), new GUIContent("Back to entrance", ""+0), myButtonStyle)){
					Application.LoadLevel(5);
				}

				// The open list redraws the header button so a second click on it closes the list.
				if(editing1)
				{
					if(GUI.Button (new Rect (95*width,30*height,88,17), slectedItem1, myComboStyle)) {
						editing1 = false;
					}
					for(i = 0; i < items1.Length; i++)
					{
						// Only the row offset 13*i is scaled by height. With height 1, row i=2 is
						// drawn at y=73.
						if(GUI.Button (new Rect (95*width,47+13*i*height,88,13), items1[i], myComboStyle2)) {
							slectedItem1 = items1[i];
							sc = i;
							// Picking index 2 while st is 0 reads key appid+"SHIP_3,1" and loads
							// picture "Shop/ships/3_1".
							ship_str = PlayerPrefs.GetString(appid + "SHIP_"+ (sc+1) +","+(st+1)).Split(char.Parse (","));
							shop_ship = Resources.Load("Shop/ships/"+(sc+1)+"_"+(st+1), typeof(Texture2D)) as Texture2D;
							editing1 = false;
						}
					
					}
				// Draws the divider at 47 + (13*count - 1)*height. With 3 rows and height 1 that
				// is y=85, just above the last row's bottom at 86.
				GUI.DrawTexture(new Rect(95*width ,47+(13*items1.Length-1)*height,88*width ,1*height), comboline_tex,ScaleMode.StretchToFill, true,1.33f);
				}
				if(editing2)
				{
					if(GUI.Button (new Rect (265*width,30*height,88,17), slectedItem2, myComboStyle)) {
						editing2 = false;
					}
					for(j = 0; j < items2.Length; j++)
					{
						if (GUI.Button (new Rect (265*width,47+13*j*height,88,13), items2[j], myComboStyle2)) {
							slectedItem2 = items2[j];
							st = j;
							ship_str = PlayerPrefs.GetString(appid + "SHIP_"+ (sc+1) +","+(st+1)).Split(char.Parse (","));
							shop_ship = Resources.Load("Shop/ships/"+(sc+1)+"_"+(st+1), typeof(Texture2D)) as Texture2D;
							editing2 = false;
						}
					}
				GUI.DrawTexture(new Rect(265*width ,47+(13*items2.Length-1)*height,88*width ,1*height), comboline_tex,ScaleMode.StretchToFill, true,1.33f);
				}
			
			// The header buttons are drawn on every call. Opening one list closes the other, so at
			// most one of editing1 and editing2 is true.
			if (GUI.Button (new Rect (95*width,30*height,88*width,17*height), slectedItem1, myComboStyle)) {
				editing1 = true;
				editing2 = false;
				
			}
			if (GUI.Button (new Rect (265*width,30*height,88*width,17*height), slectedItem2, myComboStyle)) {
				editing2 = true;
				editing1 = false;
				
			}
			GUI.DrawTexture(new Rect((95+70)*width,(30+1)*height ,17*width ,15*height), combo_arrow,ScaleMode.StretchToFill, true,1.33f);
			GUI.DrawTexture(new Rect((95+240)*width,(30+1)*height ,17*width ,15*height), combo_arrow,ScaleMode.StretchToFill, true,1.33f);
		}
		
		if(shop_tab == 2)
		{
			if(combo1 == 0)
			{
				// Recomputed from the slot record on every call, so a gun or extension index left
				// in st is overwritten whenever this panel shows.
				sc = int.Parse(select_str[0])-1;
				st = int.Parse(select_str[1])-1;
				GUI.DrawTexture(new Rect(885-420 ,195-85,250 ,210), shop_edit_ship,ScaleMode.StretchToFill, true,1.33f);
				for(int px =0 ;px<14;px++)
				{
					GUI.DrawTexture(new Rect(25*width,(61+22*px)*height,430*width ,21*height), ilabel,ScaleMode.StretchToFill, true,1.33f);
				}
				GUI.color = Color.green;
				GUI.Label (new Rect(60*width,28*height,800,50), "item :");
				GUI.skin.label.alignment = TextAnchor.UpperRight;
				GUI.Label (new Rect(26*width,(59+0)*height,140,24), "Your Money");
				GUI.Label (new Rect(26*width,(59+22)*height,140,24), "Current Experience");
				GUI.color = Color.white;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.skin.label.fontStyle = FontStyle.Bold;
				GUI.Label (new Rect(170*width,(59+44)*height,140,24), "Selected Ship");
				GUI.Label (new Rect(310*width,(59+44)*height,140,24), "Current Ship");
				GUI.skin.label.fontStyle = FontStyle.Normal;
				GUI.skin.label.alignment = TextAnchor.UpperRight;
				GUI.color = Color.green;
				GUI.Label (new Rect(26*width,(59+66)*height,140,24), "Shipname");
				GUI.Label (new Rect(26*width,(59+88)*height,140,24), "Cost");
				GUI.Label (new Rect(26*width,(59+110)*height,140,24), "Needed Experience");
				GUI.Label (new Rect(26*width,(59+132)*height,140,24), "Base Hull");
				GUI.Label (new Rect(26*width,(59+154)*height,140,24), "Base Shields");
				GUI.Label (new Rect(26*width,(59+176)*height,140,24), "Jump Range");
				GUI.Label (new Rect(26*width,(59+198)*height,140,24), "Base Jump Reload Speed");
				GUI.Label (new Rect(26*width,(59+220)*height,140,24), "Base Evasion");
				GUI.Label (new Rect(26*width,(59+242)*height,140,24), "Base Cargo");
				GUI.Label (new Rect(26*width,(59+264)*height,140,24), "Maximal Gunports");
				GUI.Label (new Rect(26*width,(59+286)*height,140,24), "Maximal Extensionports");
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.color = Color.white;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label (new Rect(170*width,(59+0)*height,140,24), string.Format("{0:#,###}", PlayerPrefs.GetInt(appid + " MONEY")));
				GUI.Label (new Rect(170*width,(59+22)*height,140,24), ""+PlayerPrefs.GetInt(appid + " EXP"));
				GUI.Label (new Rect(170*width,(59+66)*height,140,24), items1[sc]+" "+items2[st]);
				// Both the "Selected Ship" and "Current Ship" columns read ship_sel_str, which
				// Start loaded from the slot's own numbers.
				GUI.Label (new Rect(170*width,(59+88)*height,140,24), string.Format("{0:#,###}", (Int32.Parse(ship_sel_str [2]))));
				GUI.Label (new Rect(170*width,(59+110)*height,140,24), ship_sel_str[3]);
				GUI.Label (new Rect(170*width,(59+132)*height,140,24), ship_sel_str[4]);
				GUI.Label (new Rect(170*width,(59+154)*height,140,24), ship_sel_str[5]);
				GUI.Label (new Rect(170*width,(59+176)*height,140,24), ship_sel_str[6]);
				GUI.Label (new Rect(170*width,(59+198)*height,140,24), ship_sel_str[7]+"-"+ship_sel_str[8]);
				GUI.Label (new Rect(170*width,(59+220)*height,140,24), ship_sel_str[9]);
				GUI.Label (new Rect(170*width,(59+242)*height,140,24), ship_sel_str[12]);
				GUI.Label (new Rect(170*width,(59+264)*height,140,24), ship_sel_str[10]);
				GUI.Label (new Rect(170*width,(59+286)*height,140,24), ship_sel_str[11]);
				GUI.Label (new Rect(310*width,(59+66)*height,140,24), items1[sc]+" "+items2[st]);
				GUI.Label (new Rect(310*width,(59+88)*height,140,24), string.Format("{0:#,###}", (Int32.Parse(ship_sel_str [2]))));
				GUI.Label (new Rect(310*width,(59+110)*height,140,24), ship_sel_str[3]);
				GUI.Label (new Rect(310*width,(59+132)*height,140,24), ship_sel_str[4]);
				GUI.Label (new Rect(310*width,(59+154)*height,140,24), ship_sel_str[5]);
				GUI.Label (new Rect(310*width,(59+176)*height,140,24), ship_sel_str[6]);
				GUI.Label (new Rect(310*width,(59+198)*height,140,24), ship_sel_str[7]+"-"+ship_sel_str[8]);
				GUI.Label (new Rect(310*width,(59+220)*height,140,24), ship_sel_str[9]);
				GUI.Label (new Rect(310*width,(59+242)*height,140,24), ship_sel_str[12]);
				GUI.Label (new Rect(310*width,(59+264)*height,140,24), ship_sel_str[10]);
				GUI.Label (new Rect(310*width,(59+286)*height,140,24), ship_sel_str[11]);
				GUI.skin.label.fontStyle = FontStyle.Normal;
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				if(GUI.Button (new Rect (528*width, 34*height,186*width,28*height), new GUIContent("Sell selected ship", ""+0), myButtonStyle)){
				Application.LoadLevel(5);
				}

				if(GUI.Button (new Rect (528*width,58*height,186*width,28*height), new GUIContent("Back to entrance", ""+0), myButtonStyle)){
					Application.LoadLevel(5);
				}
			}
			
			if(combo1 == 1)
			{
				// Eleven strips back the label rows at offsets 0 to 220.
				for(int px =0 ;px<11;px++)
				{
					GUI.DrawTexture(new Rect(25*width,(61+22*px)*height,430*width ,21*height), ilabel,ScaleMode.StretchToFill, true,1.33f);
				}
				GUI.color = Color.green;
				GUI.skin.label.fontStyle = FontStyle.Normal;
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.Label (new Rect(60*width,28*height,800,50), "item :                                    guns :");
				GUI.skin.label.alignment = TextAnchor.UpperRight;
				GUI.Label (new Rect(26*width,(59+0)*height,140,24), "Your Money");
				GUI.Label (new Rect(26*width,(59+22)*height,140,24), "Current Free Ports");
				GUI.Label (new Rect(26*width,(59+44)*height,140,24), "Current Experience");
				GUI.Label (new Rect(26*width,(59+88)*height,140,24), "Name");
				GUI.Label (new Rect(26*width,(59+110)*height,140,24), "Needed Experience");
				GUI.Label (new Rect(26*width,(59+132)*height,140,24), "Cost");
				GUI.Label (new Rect(26*width,(59+154)*height,140,24), "Accuracy");
				GUI.Label (new Rect(26*width,(59+176)*height,140,24), "Firerate");
				GUI.Label (new Rect(26*width,(59+198)*height,140,24), "Damage");
				GUI.Label (new Rect(26*width,(59+220)*height,140,24), "Your current ammount of");
				GUI.color = Color.white;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label (new Rect(170*width,(59+0)*height,140,24), string.Format("{0:#,###}", PlayerPrefs.GetInt(appid + " MONEY")));
				GUI.Label (new Rect(170*width,(59+22)*height,140,24), "0");
				GUI.Label (new Rect(170*width,(59+44)*height,140,24), ""+PlayerPrefs.GetInt(appid + " EXP"));
				// Gun record fields used: 1 name, 6 needed experience, 2 cost, 3 accuracy, 4
				// firerate, 5 damage. Each record needs at least 7 fields.
				GUI.Label (new Rect(170*width,(59+88)*height,140,24), gun_str[st][1]);
				GUI.Label (new Rect(170*width,(59+110)*height,140,24), gun_str[st][6]);
				GUI.Label (new Rect(170*width,(59+132)*height,140,24), gun_str[st][2]);
				GUI.Label (new Rect(170*width,(59+154)*height,140,24), gun_str[st][3]);
				GUI.Label (new Rect(170*width,(59+176)*height,140,24), gun_str[st][4]);
				GUI.Label (new Rect(170*width,(59+198)*height,140,24), gun_str[st][5]);
				GUI.Label (new Rect(170*width,(59+220)*height,140,24), "0");
				if(GUI.Button (new Rect (528*width, 34*height,186*width,28*height), new GUIContent("Buy selected gun", ""+0), myButtonStyle)){
					Application.LoadLevel(5);
				}

				if(GUI.Button (new Rect (528*width,58*height,186*width,28*height), new GUIContent("Sell selected gun", ""+0), myButtonStyle)){
					Application.LoadLevel(5);
				}
				if(GUI.Button (new Rect (528*width, 82*height,186*width,28*height), new GUIContent("Back to entrance", ""+0), myButtonStyle)){
					Application.LoadLevel(5);
				}
				if(editing4)
				{

					for(j = 0; j < items4.Length; j++)
					{
						// Each row is drawn from item index j, but the list starts below the
						// header at y=47.
						if (GUI.Button (new Rect (265*width,47+13*j*height,151*width,13*height), items4[j], myComboStyle3)) {
							slectedItem4 = items4[j];
							// Gun rows map to 1-based records. items4[0] gives st=1, which reads
							// gun_str[1] and loads the folder "Shop/guns/1/".
							st = j+1;
							StartCoroutine(sprite_gun(st));
							editing4 = false;
						}
					}
				// Uses the same divider formula as the ship dropdowns, with the wider 151-unit
				// list.
				GUI.DrawTexture(new Rect(265*width ,47+(13*items4.Length-1)*height,151*width ,1*height), comboline_tex,ScaleMode.StretchToFill, true,1.33f);
				if(GUI.Button (new Rect (265*width,30*height,151*width,17*height), slectedItem4, myComboStyle)) {
						editing4 = false;
					}
				}
				if (GUI.Button (new Rect (265*width,30*height,151*width,17*height), slectedItem4, myComboStyle)) {
					editing4 = true;
				}
			GUI.DrawTexture(new Rect(398*width,31*height ,17*width ,15*height), combo_arrow,ScaleMode.StretchToFill, true,1.33f);
			}
			
			if(combo1 == 2)
			{
				// Nine strips back the label rows at offsets 0 to 176.
				for(int px =0 ;px<9;px++)
				{
					GUI.DrawTexture(new Rect(25*width,(61+22*px)*height,430*width ,21*height), ilabel,ScaleMode.StretchToFill, true,1.33f);
				}
				GUI.color = Color.green;
				GUI.skin.label.fontStyle = FontStyle.Normal;
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.Label (new Rect(60*width,28*height,800,50), "item :                                    extensions :");
				GUI.skin.label.alignment = TextAnchor.UpperRight;
				GUI.Label (new Rect(26*width,(59+0)*height,140,24), "Your Money");
				GUI.Label (new Rect(26*width,(59+22)*height,140,24), "Current Free Ports");
				GUI.Label (new Rect(26*width,(59+44)*height,140,24), "Current Experience");
				GUI.Label (new Rect(26*width,(59+88)*height,140,24), "Name");
				GUI.Label (new Rect(26*width,(59+110)*height,140,24), "Needed Experience");
				GUI.Label (new Rect(26*width,(59+132)*height,140,24), "Cost");
				GUI.Label (new Rect(26*width,(59+154)*height,140,24), "Type Of Extension");
				GUI.Label (new Rect(26*width,(59+176)*height,140,24), "Your current ammount of");
				GUI.color = Color.white;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label (new Rect(170*width,(59+0)*height,140,24), string.Format("{0:#,###}", PlayerPrefs.GetInt(appid + " MONEY")));
				GUI.Label (new Rect(170*width,(59+22)*height,140,24), "0");
				GUI.Label (new Rect(170*width,(59+44)*height,140,24), ""+PlayerPrefs.GetInt(appid + " EXP"));
				// Extension record fields used: 1 name, 3 needed experience, 2 cost. Each record
				// needs at least 4 fields.
				GUI.Label (new Rect(170*width,(59+88)*height,140,24), extension_str[st][1]);
				GUI.Label (new Rect(170*width,(59+110)*height,140,24), extension_str[st][3]);
				GUI.Label (new Rect(170*width,(59+132)*height,140,24), extension_str[st][2]);
				GUI.Label (new Rect(170*width,(59+176)*height,140,24), "0");
				if(GUI.Button (new Rect (528*width, 34*height,186*width,28*height), new GUIContent("Buy selected extension", ""+0), myButtonStyle)){
					Application.LoadLevel(5);
				}

				if(GUI.Button (new Rect (528*width, 58*height,186*width,28*height), new GUIContent("Sell selected extension", ""+0), myButtonStyle)){
					Application.LoadLevel(5);
				}
				if(GUI.Button (new Rect (528*width, 82*height,186*width,28*height), new GUIContent("Back to entrance", ""+0), myButtonStyle)){
					Application.LoadLevel(5);
				}
				if(editing5)
				{

					// Starts at 1, so items5[j] appears in row j-1.
					for(j = 1; j < items5.Length; j++)
					{
						if (GUI.Button (new Rect (265*width,47+13*(j-1)*height,151*width,13*height), items5[j], myComboStyle3)) {
							slectedItem5 = items5[j];
							// The record index is 1-based but the picture folder is 0-based.
							// items5[2] gives st=2, which reads extension_str[2] and loads
							// "Shop/ext/1/".
							st = j;
							StartCoroutine(sprite_ext(st-1));
							editing5 = false;
						}
					}
					// This divider uses 13*(count-1). With 4 entries and height 1, the 3 listed
					// rows end at y=86 and the line sits there too.
					GUI.DrawTexture(new Rect(265*width ,47+13*(items5.Length-1)*height,151*width ,1*height), comboline_tex,ScaleMode.StretchToFill, true,1.33f);
					if(GUI.Button (new Rect (265*width,30*height,151*width,17*height), slectedItem5, myComboStyle)) {
						editing5 = false;
					}
				}
				if (GUI.Button (new Rect (265*width,30*height,151*width,17*height), slectedItem5, myComboStyle)) {
					editing5 = true;
				}
			GUI.DrawTexture(new Rect(398*width,31*height ,17*width ,15*height), combo_arrow,ScaleMode.StretchToFill, true,1.33f);
			}
			
		
			// The item dropdown is handled after the panels, so a choice made here takes effect in
			// the panel on the next OnGUI call.
			if(first_combo_ship_edit)
			{
				for(i = 0; i < items3.Length; i++)
				{
					if (GUI.Button (new Rect (95*width,47+13*i*height,88*width,13*height), items3[i], myComboStyle2)) {
						slectedItem3 = items3[i];
						combo1 = i;
						// Reads the ship key with st's current value, before the branches below
						// reassign st.
						ship_str = PlayerPrefs.GetString(appid + "SHIP_"+ (sc+1) +","+(st+1)).Split(char.Parse (","));
						if(combo1 == 0)
						{
							// Returning to the ship panel removes any gun or extension sprite left
							// in the scene.
							Destroy(GameObject.Find("ext"));
							Destroy(GameObject.Find("gun"));
						}		
						
						if(combo1 == 1)
						{
							// st now means a gun index instead of a ship type. This selects the
							// first gun to match sprite_gun(1), and the header names it.
							st = 1;
							slectedItem4 = items4[0];
							StartCoroutine(sprite_gun(1));
						}
						if(combo1 == 2)
						{
							// st=1 reads extension_str[1], and sprite_ext(0) loads that same
							// entry's 0-based folder. This keeps the header, the figures and the
							// picture in step.
							st = 1;
							slectedItem5 = items5[1];
							StartCoroutine(sprite_ext(0));
						}
						first_combo_ship_edit = false;
					}
				}
				GUI.DrawTexture(new Rect(95*width ,47+(13*items3.Length-1)*height,88*width ,1*height), comboline_tex,ScaleMode.StretchToFill, true,1.33f);
				if (GUI.Button (new Rect (95*width,30*height,88*width,17*height), slectedItem3, myComboStyle)) {
					first_combo_ship_edit = false;
				}
				GUI.DrawTexture(new Rect((95+70)*width,(30+1)*height ,17*width ,15*height), combo_arrow,ScaleMode.StretchToFill, true,1.33f);
			}
			// Opening the item list also closes the gun list.
			if (GUI.Button (new Rect (95*width,30*height,88*width,17*height), slectedItem3, myComboStyle)) {
				first_combo_ship_edit = true;		
				editing4 = false;		
			}
			GUI.DrawTexture(new Rect((95+70)*width,(30+1)*height ,17*width ,15*height), combo_arrow,ScaleMode.StretchToFill, true,1.33f);
		}
		
		// A click freezes the hover text for 21 OnGUI calls. The counter is set to 20 and hover is
		// read again only once it drops below 0. OnGUI runs several times per frame, so this
		// counts calls rather than frames.
		if(Input.GetMouseButtonDown(0))
		{
			mousedown = 20;
			
		}
		if(mousedown<0)
		{
			// GUI.tooltip holds the tooltip of the control under the mouse among those drawn so
			// far. Every button here carries "0", so hovering a button gives a non-empty string.
			hover = GUI.tooltip;
		}
		mousedown--;
	}
	/// <summary>
	/// StartCoroutine runs this body up to the yield straight away, so the new sprite exists before
	/// the click handler returns.
	/// </summary>
	IEnumerator sprite_gun(int gun_id)
	{
		// Removes both named objects first, so at most one of "gun" and "ext" is created per call.
		Destroy(GameObject.Find("ext"));
		Destroy(GameObject.Find("gun"));
		GameObject gun_sprite = new GameObject();
		SpriteRenderer renderer = gun_sprite.AddComponent<SpriteRenderer>();
		Animator animate = gun_sprite.AddComponent<Animator>();
		// The name is what later GameObject.Find("gun") calls use to remove this object.
		gun_sprite.name = "gun";
		// Loads the animator controller and the sprite from the same folder, named after gun_id.
		animate.runtimeAnimatorController = Resources.Load("Shop/guns/"+gun_id+"/image1_0", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
		renderer.sprite = Resources.Load("Shop/guns/"+gun_id+"/image1", typeof(Sprite)) as Sprite;
		renderer.sortingOrder = 1;
		gun_sprite.transform.localScale = new Vector3 (2.74f, 2.74f , 1);
		// Both sprite methods use the same scale and position, so a gun and an extension picture
		// occupy the same spot.
		gun_sprite.transform.localPosition = new Vector3(5.9f, 1.03f , 0);
		yield return 0;
	}
	/// <summary>
	/// Same steps as sprite_gun but named "ext" and loaded from "Shop/ext/", with a 0-based id.
	/// </summary>
	IEnumerator sprite_ext(int ext_id)
	{
		Destroy(GameObject.Find("gun"));
		Destroy(GameObject.Find("ext"));
		GameObject ext_sprite = new GameObject();
		SpriteRenderer renderer = ext_sprite.AddComponent<SpriteRenderer>();
		Animator animate = ext_sprite.AddComponent<Animator>();
		ext_sprite.name = "ext";
		animate.runtimeAnimatorController = Resources.Load("Shop/ext/"+ext_id+"/image1_0", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
		renderer.sprite = Resources.Load("Shop/ext/"+ext_id+"/image1", typeof(Sprite)) as Sprite;
		renderer.sortingOrder = 1;
		ext_sprite.transform.localScale = new Vector3 (2.74f, 2.74f , 1);
		ext_sprite.transform.localPosition = new Vector3(5.9f, 1.03f , 0);
		yield return 0;
	}
	
	// Update is called once per frame
	void Update()
	{
		// An empty hover means no button was under the mouse when it was last captured, which
		// gives the arrow cursor. Otherwise the hand cursor is shown with its hotspot 4 pixels in
		// from the left edge.
		if(string.Compare(hover, string.Empty) == 0)
		{
			Cursor.SetCursor(cursorArrow, Vector2.zero, CursorMode.Auto);
		}
		else
		{
			Cursor.SetCursor(cursorHand, new Vector2(4, 0), CursorMode.Auto);
		}
	}
	
	/// <summary>
	/// Marks the method as callable through Unity's legacy networking RPC calls.
	/// </summary>
	[RPC]
	void SectorMSG(string msg)
	{
		// The message must start with two comma-separated integers. int.Parse throws on anything
		// else, and a message with one field throws on fields[1].
		string[] fields = msg.Split(char.Parse(","));
		int part = int.Parse(fields[0]);
		int sector = int.Parse(fields[1]);
		// Acts only when the sector number matches the stored " SECTOR" value, which reads as 0
		// when the key is missing.
		if(PlayerPrefs.GetInt(appid + " SECTOR") == sector)
		{
			switch(part)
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
