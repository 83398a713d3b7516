/// <summary>
/// One sector of the galaxy map, as galaxy_info.php describes it. s_con holds the linked sectors
/// at indexes 1 to 5 (0 for no link); isgate is the sector a gate leads to, 0 for a planet.
/// </summary>
public class sector_class
{
	public int id;
	public int x;
	public int y;
	public int planet;
	public int safe_field;
	public int zone;
	public int isgate;
	public int[] s_con = new int[6];
}
