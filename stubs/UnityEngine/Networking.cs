// Stand-in for the engine's legacy networking (UNET is not rebuilt): the client runs in one
// process, so a [Command] and a [ClientRpc] are plain method calls.
using System;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Identifies a networked object.
    /// </summary>
    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        private readonly uint value;

        public NetworkInstanceId(uint value)
        {
            this.value = value;
        }

        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);

        public bool Equals(NetworkInstanceId other) { return value == other.value; }
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.value == b.value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.value != b.value; }
        public override bool Equals(object other) { return other is NetworkInstanceId id && Equals(id); }
        public override int GetHashCode() { return (int)value; }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>
    /// A script on a networked object. The host sets which copy is the local player's and whether
    /// this process is the server.
    /// </summary>
    public class NetworkBehaviour : MonoBehaviour
    {
        private static uint nextId;

        public bool isLocalPlayer { get; set; }
        public bool isServer { get; set; }
        public NetworkInstanceId netId { get; set; } = new NetworkInstanceId(++nextId);
    }

    /// <summary>Marks a method the client asks the server to run.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
    }

    /// <summary>Marks a method the server runs on every client.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute
    {
    }
}
