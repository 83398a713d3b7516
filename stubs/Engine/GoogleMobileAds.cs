// Stand-in for the Google Mobile Ads plugin: the types the game's ad interfaces name (nothing
// calls them) and the demo script's message field that the purchase handler sets. No ads and no
// billing run here: nothing hands the handler a purchase; only a test's own call does.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
	}

	public class AdRequest
	{
	}
}

public class GoogleMobileAdsDemoScript : UnityEngine.MonoBehaviour
{
	public static string OutputMessage;
}
