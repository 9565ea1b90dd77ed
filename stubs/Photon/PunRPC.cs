// Stand-in for Photon's PunRPC attribute: marks the methods a PhotonView may receive.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }
