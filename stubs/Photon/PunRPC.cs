// Stand-in for the Photon networking attribute that marks a method callable from the network;
// the scripts only tag methods with it, no remote call is made.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
