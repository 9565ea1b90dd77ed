// Stand-in for Photon's PhotonView: RPC appends to PhotonNetwork.Outbox; Receive delivers an incoming call.
using System;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.Outbox.Add(new PhotonNetwork.SentRpc { Method = methodName, Args = parameters });
	}

	/// <summary>Stand-in only: invokes the [PunRPC] method of that name on the components of this object.</summary>
	public void Receive(string method, params object[] args)
	{
		foreach (MonoBehaviour c in GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != method || m.GetCustomAttribute<PunRPC>() == null || ps.Length != args.Length) continue;
				object[] values = new object[args.Length];
				for (int i = 0; i < args.Length; i++)
					values[i] = args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType);
				m.Invoke(c, values);
				return;
			}
		}
		Debug.Log("PhotonView: no [PunRPC] " + method + " with " + args.Length + " arguments on " + name);
	}
}
