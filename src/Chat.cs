/*
 * Draws two bottom-screen buttons that toggle a private and a public chat panel. When Return is
 * pressed, it sends the public panel's text to the server as an RPC. SectorChatMSG shows the
 * sector chat lines the server sends back. The player id and current sector come from PlayerPrefs
 * keys prefixed with a per-process appid, the same value Planet computes, so both classes read one
 * set of keys.
 */
using UnityEngine;
using System.Diagnostics;

public class Chat : uLink.MonoBehaviour {
	
	public GUIStyle myTextFieldChatStyle;
	private float w;
	private float h;
	
	private string appid;
	
	private int client_id;
	
	private bool private_chat;
	private bool public_chat;
	private string pri;
	private string pub;
	private string text;
	
	private Texture2D chat_bg;
	
	private bool press = true;
	
	
	
	private void Start(){
		// Process id followed by the millisecond part of the process start time, e.g. 4120 and 37
		// give "412037"; the value stays fixed for the life of the process.
		appid = System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + System.Diagnostics.Process.GetCurrentProcess().StartTime.Millisecond.ToString();
		client_id = PlayerPrefs.GetInt(appid);
		
		chat_bg = Resources.Load("chat_bg", typeof(Texture2D)) as Texture2D;
		
		private_chat = false;
		public_chat = false;
		
	}
	
	
	private void Button_Style(Texture2D texture){
		
		GUI.skin.button.normal.background = texture;
		GUI.skin.button.hover.background = texture;
		GUI.skin.button.active.background = texture;
		GUI.skin.button.focused.background = texture;

		
		
	
	}
	
	
	private void OnGUI(){
		
		GUI.depth = 0;
		
		Event e = Event.current;
		
		// Layout is authored for 730 by 430; at 1460 by 860, w and h are both 2 and the two
		// buttons sit at y 798.
		w = Screen.width / 730f;
		h = Screen.height / 430f;
		
		GUI.skin.textField.normal.textColor = Color.white;
		GUI.skin.textField.clipping = TextClipping.Clip;
		GUI.skin.settings.cursorColor = Color.white;
		
		// With null backgrounds and empty content, the two buttons below are invisible click areas
		// over the bottom strip.
		Button_Style(null);
		
		if(GUI.Button(new Rect(0 * w, 399 * h, 371 * w, 31 * h), new GUIContent(string.Empty, "1"))){
			if(private_chat){
				private_chat = false;
				
			}else{
			
				private_chat = true;
			
			}
		}
		
		if(GUI.Button(new Rect(369 * w, 399 * h, 371 * w, 31 * h), new GUIContent(string.Empty, "1"))){
			if(public_chat){
				public_chat = false;
				
			}else{
			
				public_chat = true;
			
			}
		}
		
		
		if(private_chat){
			GUI.DrawTexture(new Rect(82 * w, 305 * h, 287 * w, 125 * h), chat_bg, ScaleMode.StretchToFill, true, 1.33f);
			// Prefixing string.Empty turns a null field into an empty string; input is capped at
			// 400 characters.
			pri = GUI.TextField(new Rect(96 * w, 316 * h, 263 * w, 16 * h), string.Empty + pri, 400, myTextFieldChatStyle);
		
		}
		if(public_chat){
			GUI.DrawTexture(new Rect(443 * w, 305 * h, 287 * w, 125 * h), chat_bg, ScaleMode.StretchToFill, true, 1.33f);
			pub = GUI.TextField(new Rect(457 * w, 316 * h, 258 * w, 16 * h), string.Empty + pub, 400, myTextFieldChatStyle);
			GUI.Label(new Rect( 464 * w, 339 * h, 290, 20), text);
		}
		
		// The latch sends once per Return press and is rearmed by any key release; only text typed in
		// the open public chat is sent. Format "client_id,17,sector,text", so commas in the text
		// become extra fields.
		if(e.keyCode == KeyCode.Return){
			if(press && public_chat && string.Empty + pub != string.Empty){
			
				print("press");
				
				networkView.RPC("ToServerMSG", uLink.RPCMode.Server, string.Empty + client_id + ",17," + PlayerPrefs.GetInt(appid + " SECTOR") + "," + pub);
				pub = string.Empty;
				press = false;
				
			
			}
		}
		if(Event.current.type == EventType.KeyUp){
			press = true;
		}
		
	}
	
	private void Update(){
		
	}
	
	[RPC] private void SectorChatMSG(string msg){
		
		// Splits into at most three parts, so "5,12,hi, all" yields 5, 12 and "hi, all"; a
		// non-numeric first or second field makes int.Parse throw.
		string[] temp_str = msg.Split(","[0], 3);
		
		print(msg);
		
		int id = int.Parse(temp_str[0]);
		
		int sec = int.Parse(temp_str[1]);
		
		// Lines for any other sector are dropped.
		if(PlayerPrefs.GetInt(appid + " SECTOR") == sec){
		
		switch(id){
			
			case 1:
			
				temp_str = msg.Split(":"[0]);
			
			break;
			
			case 5:
			
				// The third field is the rest of the message, commas included.
				print(temp_str[2]);
			
				text = temp_str[2];
			
			break;
			
		
			}
		}
		
	}

}
