/// <summary>
/// Plain data holder for one user's id, names, position, button coordinates and ship values, with
/// -1 or empty defaults.
/// </summary>
public class user_on_sector
{
	public UnityEngine.GameObject instance = null;
	public UnityEngine.GameObject ship = null;
	public string id = "-1";
	public string username = string.Empty;
	public string guildname = string.Empty;
	public float x = -1.0f;
	public float y = -1.0f;
	public float but_x = -1.0f;
	public float but_y = -1.0f;
	public int engage = -1;
	public int ship_class = -1;
	public int ship_type = -1;
}
