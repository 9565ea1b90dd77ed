// Stand-in for Photon networking (PUN classic): no network; RPCs go into an outbox the host and tests read.
using System.Collections.Generic;

public enum PhotonTargets { Others }

public static class PhotonNetwork
{
	public static bool isMasterClient = true;
	public static readonly List<SentRpc> Outbox = new List<SentRpc>();

	public class SentRpc
	{
		public string Method;
		public object[] Args;
	}
}
