/*
 * A Unity trading screen that keeps six goods slots in step with a server over uLink. Start loads
 * this instance's state from PlayerPrefs, where every key is prefixed by appid. OnGUI draws the
 * slots on each call and sends order 15 and 16 requests through ToServerMSG. Replies come back
 * through two RPC handlers: ProtocolMSG updates this client's money and cargo, and SectorMSG
 * updates the current sector's prices and quantities. Both handlers write the string fields that
 * OnGUI reads.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class Store : uLink.MonoBehaviour {
	
	public GUIStyle myTextFieldStyle;
	public GUIStyle myButtonStyle;
	
    public Texture aTexture;
	/// <summary>
	/// Read from PlayerPrefs under the bare appid key; ProtocolMSG acts only on messages whose
	/// receiver field equals it.
	/// </summary>
	int client_id;
	/// <summary>
	/// Countdown in OnGUI calls: a left-button press sets it to 20, and hover is refreshed only
	/// once it has dropped below zero.
	/// </summary>
	int mousedown;
	public Texture2D cursorArrow;
	public Texture2D cursorHand;
	public Texture2D cursorText;
	/// <summary>
	/// The selected slot record, split on commas; its first two entries name the ship record, so
	/// the record needs at least one comma.
	/// </summary>
	string[] temp_str;
	/// <summary>
	/// The ship record, split on commas; OnGUI parses entry 12 as cargo capacity, so the record
	/// needs at least 13 entries.
	/// </summary>
	string[] ship_str;
	/// <summary>
	/// Process id followed by the millisecond part of the process start time, e.g. id 4321 started
	/// at ms 57 gives "432157"; it prefixes every PlayerPrefs key.
	/// </summary>
	string appid;
	/// <summary>
	/// Cargo held per slot, as the text of the GOODS ints; OnGUI parses these for the free cargo
	/// sum and the order 16 checks.
	/// </summary>
	string ship1="0";
    string ship2="0";
    string ship3="0";
	string ship4="0";
    string ship5="0";
    string ship6="0";
	/// <summary>
	/// Amount typed per slot; OnGUI strips it to digits and sends it as the amount of order 15 and
	/// order 16.
	/// </summary>
	string good1="0";
    string good2="0";
    string good3="0";
	string good4="0";
    string good5="0";
    string good6="0";
	/// <summary>
	/// Per-slot buy values, set by Start and later by SectorMSG order 4; they are displayed as text
	/// and never parsed.
	/// </summary>
	string buy1="0";
    string buy2="0";
    string buy3="0";
	string buy4="0";
    string buy5="0";
    string buy6="0";
	/// <summary>
	/// Per-slot sell values, filled the same way as the buy values.
	/// </summary>
	string sell1="0";
    string sell2="0";
    string sell3="0";
	string sell4="0";
    string sell5="0";
    string sell6="0";
	string quantity1="0";
    string quantity2="0";
    string quantity3="0";
	string quantity4="0";
    string quantity5="0";
    string quantity6="0";
	/// <summary>
	/// Last tooltip captured by OnGUI; every button carries the tooltip "1", so this holds "1"
	/// while the pointer is over a button.
	/// </summary>
	string hover = string.Empty;
	
	void Start () {
		appid=System.Diagnostics.Process.GetCurrentProcess().Id.ToString()+System.Diagnostics.Process.GetCurrentProcess().StartTime.Millisecond.ToString();
		client_id=PlayerPrefs.GetInt(appid);
		temp_str=PlayerPrefs.GetString(appid+" SLOT_"+PlayerPrefs.GetInt(appid+" SHIPSELECT")).Split(char.Parse(","));
		// The key is appid+"SHIP_" followed by the first two slot entries joined with a comma,
		// e.g. entries a and b give appid+"SHIP_a,b".
		ship_str=PlayerPrefs.GetString(appid+"SHIP_"+temp_str[0]+","+temp_str[1]).Split(char.Parse(","));
		// PlayerPrefs.GetInt returns 0 for a missing key, so a slot that was never written starts
		// with cargo "0".
		ship1=string.Empty+PlayerPrefs.GetInt(appid+" GOODS1");
	    ship2=string.Empty+PlayerPrefs.GetInt(appid+" GOODS2");
	    ship3=string.Empty+PlayerPrefs.GetInt(appid+" GOODS3");
		ship4=string.Empty+PlayerPrefs.GetInt(appid+" GOODS4");
	    ship5=string.Empty+PlayerPrefs.GetInt(appid+" GOODS5");
	    ship6=string.Empty+PlayerPrefs.GetInt(appid+" GOODS6");
		buy1=PlayerPrefs.GetString(appid+" BUY_GOODS1");
	    buy2=PlayerPrefs.GetString(appid+" BUY_GOODS2");
	    buy3=PlayerPrefs.GetString(appid+" BUY_GOODS3");
		buy4=PlayerPrefs.GetString(appid+" BUY_GOODS4");
	    buy5=PlayerPrefs.GetString(appid+" BUY_GOODS5");
	    buy6=PlayerPrefs.GetString(appid+" BUY_GOODS6");
		sell1=PlayerPrefs.GetString(appid+" SELL_GOODS1");
	    sell2=PlayerPrefs.GetString(appid+" SELL_GOODS2");
	    sell3=PlayerPrefs.GetString(appid+" SELL_GOODS3");
		sell4=PlayerPrefs.GetString(appid+" SELL_GOODS4");
	    sell5=PlayerPrefs.GetString(appid+" SELL_GOODS5");
	    sell6=PlayerPrefs.GetString(appid+" SELL_GOODS6");
		quantity1=PlayerPrefs.GetString(appid+" QUANTITY_GOODS1", "0");
		quantity2=PlayerPrefs.GetString(appid+" QUANTITY_GOODS2", "0");
		quantity3=PlayerPrefs.GetString(appid+" QUANTITY_GOODS3", "0");
		quantity4=PlayerPrefs.GetString(appid+" QUANTITY_GOODS4", "0");
		quantity5=PlayerPrefs.GetString(appid+" QUANTITY_GOODS5", "0");
		quantity6=PlayerPrefs.GetString(appid+" QUANTITY_GOODS6", "0");
	}
	
	void OnGUI () {
		// Lower depth draws on top, so this screen sits under any GUI script with depth 0 or less.
		GUI.depth=1;
		float wc,hc;
		// Scale factors from a 740 by 430 layout: at 1480 by 860 both are 2, so x 283 lands at
		// 566; label and button sizes stay unscaled, while text fields scale both position and
		// size.
		wc=Screen.width/740f;
		hc=Screen.height/430f;
        GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), 
            aTexture, ScaleMode.StretchToFill, true, 1.33f);
		
		GUI.skin.settings.cursorColor=Color.black;
		GUI.skin.label.alignment=TextAnchor.MiddleCenter;
		// Rows start at y 98 in steps of 36 and list the slots in the order 1, 4, 2, 5, 3, 6; the
		// columns are quantity at x 147, buy 205, sell 244, cargo 283, input 345, order 15 at 400
		// and order 16 at 438.
		GUI.Label(new Rect(283*wc,98*hc,56,20),ship1);
		GUI.Label(new Rect(283*wc,134*hc,56,20),ship4);
		GUI.Label(new Rect(283*wc,170*hc,56,20),ship2);
		GUI.Label(new Rect(283*wc,206*hc,56,20),ship5);
		GUI.Label(new Rect(283*wc,242*hc,56,20),ship3);
		GUI.Label(new Rect(283*wc,278*hc,56,20),ship6);
		
		GUI.Label(new Rect(205*wc,98*hc,37,20),buy1);
		GUI.Label(new Rect(205*wc,134*hc,37,20),buy4);
		GUI.Label(new Rect(205*wc,170*hc,37,20),buy2);
		GUI.Label(new Rect(205*wc,206*hc,37,20),buy5);
		GUI.Label(new Rect(205*wc,242*hc,37,20),buy3);
		GUI.Label(new Rect(205*wc,278*hc,37,20),buy6);
		
		GUI.Label(new Rect(244*wc,98*hc,37,20),sell1);
		GUI.Label(new Rect(244*wc,134*hc,37,20),sell4);
		GUI.Label(new Rect(244*wc,170*hc,37,20),sell2);
		GUI.Label(new Rect(244*wc,206*hc,37,20),sell5);
		GUI.Label(new Rect(244*wc,242*hc,37,20),sell3);
		GUI.Label(new Rect(244*wc,278*hc,37,20),sell6);
		
		// The quantity strings must hold integers, or int.Parse throws; Start reads them as 0 until
		// the sector's market has been heard. The "#,###" format prints zero as an empty string.
		GUI.Label(new Rect(147*wc,98*hc,56,25),string.Format("{0:#,###}",int.Parse(quantity1)));
		GUI.Label(new Rect(147*wc,134*hc,56,20),string.Format("{0:#,###}",int.Parse(quantity4)));
		GUI.Label(new Rect(147*wc,170*hc,56,20),string.Format("{0:#,###}",int.Parse(quantity2)));
		GUI.Label(new Rect(147*wc,206*hc,56,20),string.Format("{0:#,###}",int.Parse(quantity5)));
		GUI.Label(new Rect(147*wc,242*hc,56,20),string.Format("{0:#,###}",int.Parse(quantity3)));
		GUI.Label(new Rect(147*wc,278*hc,56,20),string.Format("{0:#,###}",int.Parse(quantity6)));
		
		// Free cargo is entry 12 of the ship record minus the six cargo values, e.g. capacity 100
		// with cargo 10, 0, 5, 0, 0, 0 shows 85.
		GUI.Label (new Rect (6*wc, 307*hc, 300,20), "Your money: "+string.Format("{0:#,###}",PlayerPrefs.GetInt(appid+" MONEY"))+" Your Avalible cargo : "+(int.Parse(ship_str[12])-((int.Parse(ship1))+(int.Parse(ship2))+(int.Parse(ship3))+(int.Parse(ship4))+(int.Parse(ship5))+(int.Parse(ship6)))));
		
		// The field accepts at most four characters, and the following line drops every non-digit
		// on each call, so the value is empty or up to four digits.
		good1 = GUI.TextField(new Rect(345*wc, 98*hc, 45*wc, 20*hc),string.Empty+good1, 4, myTextFieldStyle);
		good1= Regex.Replace(good1, @"[^0-9]", "");
		good4 = GUI.TextField(new Rect(345*wc, 134*hc, 45*wc, 20*hc),string.Empty+good4, 4, myTextFieldStyle);
		good4= Regex.Replace(good4, @"[^0-9]", "");
		good2 = GUI.TextField(new Rect(345*wc, 170*hc, 45*wc, 20*hc),string.Empty+good2, 4, myTextFieldStyle);
		good2= Regex.Replace(good2, @"[^0-9]", "");
		good5 = GUI.TextField(new Rect(345*wc, 206*hc, 45*wc, 20*hc),string.Empty+good5, 4, myTextFieldStyle);
		good5= Regex.Replace(good5, @"[^0-9]", "");
		good3 = GUI.TextField(new Rect(345*wc, 242*hc, 45*wc, 20*hc),string.Empty+good3, 4, myTextFieldStyle);
		good3= Regex.Replace(good3, @"[^0-9]", "");
		good6 = GUI.TextField(new Rect(345*wc, 278*hc, 45*wc, 20*hc),string.Empty+good6, 4, myTextFieldStyle);
		good6= Regex.Replace(good6, @"[^0-9]", "");

		// Each order 15 button sends "client,15,sector,slot,amount," with a trailing comma, e.g.
		// client 7 in sector 3 who typed 25 in slot 1 sends "7,15,3,1,25,".
		if(GUI.Button(new Rect(400*wc,98*hc,28,19), new GUIContent(string.Empty, "1"))){
			networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",15,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+1+","+good1+",");	
		}
		if(GUI.Button(new Rect(400*wc,134*hc,28,19), new GUIContent(string.Empty, "1"))){
			networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",15,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+4+","+good4+",");	
		}
		if(GUI.Button(new Rect(400*wc,170*hc,28,19), new GUIContent(string.Empty, "1"))){
			networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",15,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+2+","+good2+",");	
		}
		if(GUI.Button(new Rect(400*wc,206*hc,28,19), new GUIContent(string.Empty, "1"))){
			networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",15,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+5+","+good5+",");	
		}
		if(GUI.Button(new Rect(400*wc,242*hc,28,19), new GUIContent(string.Empty, "1"))){
			networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",15,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+3+","+good3+",");	
		}
		if(GUI.Button(new Rect(400*wc,278*hc,28,19), new GUIContent(string.Empty, "1"))){
			networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",15,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+6+","+good6+",");	
		}
		// Order 16 is sent only when the slot holds cargo; the typed amount is sent as it is,
		// without being limited to that cargo.
		if(GUI.Button(new Rect(438*wc,98*hc,27,19), new GUIContent(string.Empty, "1"))){
			if(int.Parse(ship1)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+1+","+good1+",");	
			}
		}
		if(GUI.Button(new Rect(438*wc,134*hc,27,19), new GUIContent(string.Empty, "1"))){
			if(int.Parse(ship4)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+4+","+good4+",");	
			}
		}
		if(GUI.Button(new Rect(438*wc,170*hc,27,19), new GUIContent(string.Empty, "1"))){
			if(int.Parse(ship2)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+2+","+good2+",");	
			}
		}
		if(GUI.Button(new Rect(438*wc,206*hc,27,19), new GUIContent(string.Empty, "1"))){
			if(int.Parse(ship5)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+5+","+good5+",");	
			}
		}
		if(GUI.Button(new Rect(438*wc,242*hc,27,19), new GUIContent(string.Empty, "1"))){
			if(int.Parse(ship3)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+3+","+good3+",");	
			}
		}
		if(GUI.Button(new Rect(438*wc,278*hc,27,19), new GUIContent(string.Empty, "1"))){
			if(int.Parse(ship6)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+6+","+good6+",");	
			}
		}
		// A single click sends an order 16 for each non-empty slot, with that slot's whole cargo
		// as the amount and in display order, so up to six RPCs go out at once.
		if(GUI.Button(new Rect(345*wc,309*hc,45,19), new GUIContent(string.Empty, "1"))){
			if(int.Parse(ship1)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+1+","+ship1+",");
			}
			if(int.Parse(ship4)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+4+","+ship4+",");	
			}
			if(int.Parse(ship2)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+2+","+ship2+",");	
			}
			if(int.Parse(ship5)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+5+","+ship5+",");	
			}
			if(int.Parse(ship3)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+3+","+ship3+",");	
			}
			if(int.Parse(ship6)>0){
				networkView.RPC("ToServerMSG",uLink.RPCMode.Server,string.Empty+client_id+",16,"+PlayerPrefs.GetInt(appid+" SECTOR")+","+6+","+ship6+",");	
			}
		}
		
		// GUI.skin is shared, so the centred label alignment is reset here and set again at the
		// top of the next call.
		GUI.skin.label.alignment=TextAnchor.UpperLeft;
		// Both buttons load build scene index 1.
		if(GUI.Button(new Rect(543*wc, 32*hc, 171, 25), new GUIContent("Back to entrance", "1"), myButtonStyle)){
			Application.LoadLevel(1);
		}
		if(GUI.Button(new Rect(543*wc, 57*hc, 171, 25), new GUIContent("Show trade table", "1"), myButtonStyle)){
			Application.LoadLevel(1);
		}
		// mousedown starts at 0, so hover is first taken on the second call; after a press, hover
		// is taken again only after 21 further calls with no new press.
		if (Input.GetMouseButtonDown(0)) {
			mousedown=20;
		}
		if (mousedown<0) {
				hover=GUI.tooltip;
		}
		mousedown--;
	}
	
	void Update () {
	}
	
	/// <summary>
	/// Called through uLink with "order,receiver,money,slot,amount"; it logs the message, then
	/// applies it only when receiver equals client_id, and only for orders 17 and 18.
	/// </summary>
	[RPC]
	void ProtocolMSG(string msg){
		string[] answ=msg.Split(char.Parse(","));
		int order_id=int.Parse(answ[0]);
		print("srv-rcv ::"+msg);
		// Both fields are parsed before the receiver check, so a non-numeric order or receiver
		// throws even when the message is meant for another client.
		int receiver=int.Parse(answ[1]);
		if(client_id==receiver){
			switch(order_id){
				// Order 17 sets money to field 2 and adds field 4 to the GOODS key of the slot in
				// field 3, e.g. "17,7,500,2,10" for client 7 sets money to 500 and raises GOODS2
				// by 10; a slot outside 1 to 6 changes only the money.
				case 17 :
					PlayerPrefs.SetInt(appid+" MONEY",int.Parse(answ[2]));
					for(int i=1;i<7;i++){
						if(int.Parse(answ[3])==i){
							PlayerPrefs.SetInt(appid+" GOODS"+i,PlayerPrefs.GetInt(appid+" GOODS"+i)+int.Parse(answ[4]));
						}
					}
					// Rebuilt from PlayerPrefs so that the next OnGUI call shows the new cargo and
					// uses it in the free cargo sum.
					ship1=string.Empty+PlayerPrefs.GetInt(appid+" GOODS1");
				    ship2=string.Empty+PlayerPrefs.GetInt(appid+" GOODS2");
				    ship3=string.Empty+PlayerPrefs.GetInt(appid+" GOODS3");
					ship4=string.Empty+PlayerPrefs.GetInt(appid+" GOODS4");
				    ship5=string.Empty+PlayerPrefs.GetInt(appid+" GOODS5");
				    ship6=string.Empty+PlayerPrefs.GetInt(appid+" GOODS6");
				break;
				// Order 18 works like 17 but subtracts field 4 from the slot's cargo.
				case 18 :
					PlayerPrefs.SetInt(appid+" MONEY",int.Parse(answ[2]));
					for(int i=1;i<7;i++){
						if(int.Parse(answ[3])==i){
							PlayerPrefs.SetInt(appid+" GOODS"+i,PlayerPrefs.GetInt(appid+" GOODS"+i)-int.Parse(answ[4]));
						}
					}
					ship1=string.Empty+PlayerPrefs.GetInt(appid+" GOODS1");
				    ship2=string.Empty+PlayerPrefs.GetInt(appid+" GOODS2");
				    ship3=string.Empty+PlayerPrefs.GetInt(appid+" GOODS3");
					ship4=string.Empty+PlayerPrefs.GetInt(appid+" GOODS4");
				    ship5=string.Empty+PlayerPrefs.GetInt(appid+" GOODS5");
				    ship6=string.Empty+PlayerPrefs.GetInt(appid+" GOODS6");
				break;
			}
		}
	}

	
	/// <summary>
	/// Called through uLink with "order,sector,..."; it acts only when sector equals the saved
	/// SECTOR, and orders 1 to 3, like any others, do nothing.
	/// </summary>
	[RPC]
	void SectorMSG(string msg){
		string[] answ=msg.Split(char.Parse(","));
		int order_id=int.Parse(answ[0]);
		int sector=int.Parse(answ[1]);
		if(PlayerPrefs.GetInt(appid+" SECTOR")==sector){
			switch(order_id){
				case 1 :
					break;
				case 2 :
					break;
				case 3 :
					break;
				// Order 4 needs at least 20 fields: fields 2 to 7 are buy values for slots 1 to 6,
				// fields 8 to 13 are sell values and fields 14 to 19 are quantities, all stored as
				// received text.
				case 4 :
						print("here");
						buy1=answ[2];
			    		buy2=answ[3];
			    		buy3=answ[4];
						buy4=answ[5];
			    		buy5=answ[6];
			    		buy6=answ[7];
						sell1=answ[8];
			    		sell2=answ[9];
			    		sell3=answ[10];
						sell4=answ[11];
			    		sell5=answ[12];
			    		sell6=answ[13];
						quantity1=answ[14];
			    		quantity2=answ[15];
			    		quantity3=answ[16];
						quantity4=answ[17];
			    		quantity5=answ[18];
			    		quantity6=answ[19];
					break;
			}
		}
	}
}
