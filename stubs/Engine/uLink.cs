// Stand-in for the uLink network library: a script's networkView sends RPCs to the game server,
// which is not rebuilt here; each message is printed and kept in Host.sent. Messages from the
// server are delivered by Host.rpc to the [RPC] methods of the level's scripts.
using EngineStandIn;

namespace uLink
{
	public enum RPCMode { Server }

	public class NetworkView
	{
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Host.sent_to_server(name, args);
		}
	}

	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		NetworkView view = new NetworkView();

		public NetworkView networkView
		{
			get { return view; }
		}
	}
}
