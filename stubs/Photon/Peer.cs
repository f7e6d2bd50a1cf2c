// Stand-in for the Photon client library's peer-level types: the messages a client receives
// (operation responses, events, status changes) and the enums the LoadBalancing client takes.
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp = 0
    }

    public enum DebugLevel : byte
    {
        ERROR = 1,
        WARNING = 2
    }

    /// <summary>Connection status changes a client reports through OnStatusChanged.</summary>
    public enum StatusCode
    {
        Connect = 1024,
        Disconnect = 1025
    }

    /// <summary>The answer to an operation: ReturnCode 0 means success, anything else is an error code.</summary>
    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public string ToStringFull()
        {
            StringBuilder text = new StringBuilder();
            text.Append("OperationResponse ").Append(OperationCode).Append(": ReturnCode: ").Append(ReturnCode);
            text.Append(" (").Append(DebugMessage).Append("). Parameters: {");
            bool first = true;
            foreach (KeyValuePair<byte, object> item in Parameters)
            {
                text.Append(first ? "" : ", ").Append(item.Key).Append('=');
                byte[] bytes = item.Value as byte[];
                text.Append(bytes != null ? "byte[" + bytes.Length + "]" : item.Value == null ? "null" : item.Value.ToString());
                first = false;
            }
            return text.Append('}').ToString();
        }
    }

    /// <summary>An event of the room: its code, its parameters and the actor number of the sender (0: the room's server side).</summary>
    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
        public int Sender;
    }
}
