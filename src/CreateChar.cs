/*
 * Draws a sign-up screen scaled from a 740 by 430 layout, checks that name, nickname and email are
 * filled and that the email contains "@", then posts them in a coroutine to Register.php with a
 * generated eight-character password. The coroutine's reply sets done, which switches OnGUI from
 * the form to a full-screen bTexture, while intro_msg carries status text to the label. Start
 * replaces db_url with a PlayerPrefs value keyed on this process, so that value must be stored
 * before this component starts.
 */
using UnityEngine;
using System.Collections;

public class CreateChar : MonoBehaviour
{
	public GUIStyle myTextFieldStyle;
	public GUIStyle myButtonStyle;
	public Texture aTexture,bTexture;
	
	private string intro_msg = string.Empty;
	private string login_name = string.Empty;
	private string nick_name = string.Empty;
	private string user_email = string.Empty;
	private string user_password = string.Empty;
	/// <summary>
	/// Pool of 62 characters that the password is drawn from.
	/// </summary>
	private string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
	
	private string db_url = "http://192.168.0.101/unitymysql/";
	
	private int is_email =0;
	private int done = 0;
	
	void OnGUI(){
		
		
		float width;
		float height;	
	
		// Scale factors against the 740x430 reference, e.g. on 1480x860 both are 2, so the text
		// field font becomes (2*2)*15 = 60.
		width = Screen.width/740f;
		height = Screen.height/430f;
		
		if(done==0){	
			GUI.skin.settings.selectionColor = new Color32(47,141,234,255);
			GUI.skin.textField.fontSize = (int)((width * height)*15);
			GUI.skin.settings.cursorFlashSpeed = 1;
			GUI.skin.textField.alignment = TextAnchor.MiddleCenter;
			GUI.skin.button.fontSize = (int)((width * height)*12);
			GUI.skin.settings.cursorColor = Color.black;
		
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), aTexture, ScaleMode.StretchToFill, true, 1.33f);
		
			// Maximum lengths are 20, 20 and 254 characters for the three fields.
			login_name = GUI.TextField(new Rect(377*width,206*height,143*width,20*height),string.Empty+login_name,20,myTextFieldStyle);
			nick_name = GUI.TextField(new Rect(377*width,232*height,143*width,20*height),string.Empty+nick_name,20,myTextFieldStyle);
			user_email = GUI.TextField(new Rect(377*width,258*height,143*width,20*height),string.Empty+user_email,254,myTextFieldStyle);
			
			GUI.Label(new Rect(260*width,325*height,800,50),intro_msg);
			
			if(GUI.Button(new Rect(378*width,284*height,141*width,21*height),"register this char",myButtonStyle)){
			
				if(string.CompareOrdinal(login_name,string.Empty)==0){
				
					intro_msg = "Username is empty.";
					return;
				
				}
				
				if(string.CompareOrdinal(nick_name,string.Empty)==0){
				
					intro_msg = "Nickname is empty.";
					return;
				
				}
				
				if(string.CompareOrdinal(user_email,string.Empty)==0){
				
					intro_msg = "Email is empty.";
					return;
				
				}
				// Stops at the first "@"; the invalid message is set only when the last index is
				// reached without one, e.g. "ab" fails at i=1.
				for(int i=0;i<user_email.Length;i++){
					
					if(string.CompareOrdinal(user_email[i].ToString(),"@")==0){
						StartCoroutine(Register());
						intro_msg = "Accont registered.";
						break;
					
					}else{
					
						if(user_email.Length-1==i){
							intro_msg = "Email Adress is not valid.";
						}
						
					}
					
				}
				
			}
			
		}
		
		if(done==1){
		
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height),bTexture , ScaleMode.StretchToFill, true, 1.33f);
		}
		
		is_email = 0;
		
	}

	
	IEnumerator Register(){
	
		WWWForm form = new WWWForm();
		form.AddField("login_name",login_name);
		form.AddField("nick_name",nick_name);
		form.AddField("user_email",user_email);
		
		// Each of eight rounds reads four random bytes as a uint and maps it into the pool by
		// remainder.
		using(System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider()){
			byte[] buffer = new byte[4];
			for(int i=0;i<8;i++){
				rng.GetBytes(buffer);
				user_password += characters[(int)(System.BitConverter.ToUInt32(buffer,0) % (uint)characters.Length)];
			}
		}
		
		form.AddField("user_password",user_password);
		
		WWW webRequest = new WWW(db_url+"Register.php",form);
		yield return webRequest;
		
		if(webRequest.error!=null){
			Debug.Log(webRequest.error);
			intro_msg = webRequest.error;
		}else{
			Debug.Log(webRequest.text);
			
			// Requires an exact ordinal match including the trailing space and newline; any other
			// non-error reply sets done to 1.
			if(string.CompareOrdinal("login exist. \n",webRequest.text)==0){
				done = 0;
				intro_msg = "Username already token.";
			}else if(string.CompareOrdinal("nickname exist. \n",webRequest.text)==0){
				done = 0;
				intro_msg = "Nickname already token.";
			}else{
				done = 1;
			}
		}
		
		// Cleared because the loop appends, so the next call would otherwise start from the old
		// password.
		user_password = string.Empty;
		
	}
	// Use this for initialization
	void Start () {
		// The key joins the process id with the millisecond part of the process start time.
		string appid = System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + System.Diagnostics.Process.GetCurrentProcess().StartTime.Millisecond.ToString();
		db_url = PlayerPrefs.GetString(appid + " DB_URL");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
