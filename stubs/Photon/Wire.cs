// Stand-in for the Photon wire protocol between a LoadBalancing client and the room server (the
// Photon cloud, not rebuilt): plain TCP frames, each an int length and one message. Compiled into
// the client and into the room server (stubs/GameServer/RoomServer.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// One message: an operation a client sends, the server's response to it, or an event of a
    /// room. Parameters hold the values the protocol's dictionaries carry: null, int (an enum goes
    /// as its int), string, bool, byte[], int[] and nested Dictionary&lt;byte, object&gt;.
    /// </summary>
    internal sealed class WireMessage
    {
        public const byte Operation = 0;
        public const byte Response = 1;
        public const byte Event = 2;

        // Codes of the LoadBalancing protocol used by the stand-in.
        public const byte OpJoinLobby = 229;
        public const byte OpCreateGame = 227;
        public const byte OpJoinGame = 226;
        public const byte OpRaiseEvent = 253;
        public const byte OpLeave = 254;
        public const byte EventJoin = 255;
        public const short ErrorGameIdAlreadyExists = 32766;
        public const short ErrorGameFull = 32765;
        public const short ErrorGameClosed = 32764;
        public const short ErrorGameDoesNotExist = 32758;
        public const byte ParamUserId = 225;
        public const byte ParamCode = 244;
        public const byte ParamData = 245;
        public const byte ParamReceivers = 246;
        public const byte ParamMaxPlayers = 248;
        public const byte ParamIsOpen = 249;
        public const byte ParamActorList = 252;
        public const byte ParamActorNr = 254;
        public const byte ParamRoomName = 255;

        public byte Kind;
        public byte Code;
        public short ReturnCode;
        public int Sender;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        /// <summary>Writes the message as one frame.</summary>
        public void WriteTo(Stream stream)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(body, Encoding.UTF8);
            writer.Write(Kind);
            writer.Write(Code);
            writer.Write(ReturnCode);
            writer.Write(Sender);
            WriteValue(writer, DebugMessage);
            WriteValue(writer, Parameters);
            byte[] length = BitConverter.GetBytes((int)body.Length);
            stream.Write(length, 0, 4);
            stream.Write(body.GetBuffer(), 0, (int)body.Length);
            stream.Flush();
        }

        /// <summary>The next frame's message, or null once the other side has closed the stream.</summary>
        public static WireMessage ReadFrom(Stream stream)
        {
            byte[] length = ReadExactly(stream, 4);
            byte[] body = length == null ? null : ReadExactly(stream, BitConverter.ToInt32(length, 0));
            if (body == null)
            {
                return null;
            }
            BinaryReader reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
            WireMessage message = new WireMessage();
            message.Kind = reader.ReadByte();
            message.Code = reader.ReadByte();
            message.ReturnCode = reader.ReadInt16();
            message.Sender = reader.ReadInt32();
            message.DebugMessage = (string)ReadValue(reader);
            message.Parameters = (Dictionary<byte, object>)ReadValue(reader);
            return message;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int got = stream.Read(buffer, read, count - read);
                if (got <= 0)
                {
                    return null;
                }
                read += got;
            }
            return buffer;
        }

        private static void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write((byte)0);
            }
            else if (value is int || value is Enum)
            {
                writer.Write((byte)1);
                writer.Write(Convert.ToInt32(value));
            }
            else if (value is string)
            {
                writer.Write((byte)2);
                writer.Write((string)value);
            }
            else if (value is bool)
            {
                writer.Write((byte)3);
                writer.Write((bool)value);
            }
            else if (value is byte[])
            {
                writer.Write((byte)4);
                writer.Write(((byte[])value).Length);
                writer.Write((byte[])value);
            }
            else if (value is int[])
            {
                writer.Write((byte)5);
                writer.Write(((int[])value).Length);
                foreach (int item in (int[])value)
                {
                    writer.Write(item);
                }
            }
            else if (value is Dictionary<byte, object>)
            {
                writer.Write((byte)6);
                writer.Write(((Dictionary<byte, object>)value).Count);
                foreach (KeyValuePair<byte, object> item in (Dictionary<byte, object>)value)
                {
                    writer.Write(item.Key);
                    WriteValue(writer, item.Value);
                }
            }
            else
            {
                // Photon's serializer also takes byte, short, long, float, double, other arrays
                // and Hashtable values, which this stub rejects with an exception.
                throw new ArgumentException("Photon cannot send a " + value.GetType().Name + ".");
            }
        }

        private static object ReadValue(BinaryReader reader)
        {
            switch (reader.ReadByte())
            {
                case 1:
                    return reader.ReadInt32();
                case 2:
                    return reader.ReadString();
                case 3:
                    return reader.ReadBoolean();
                case 4:
                    return reader.ReadBytes(reader.ReadInt32());
                case 5:
                    int[] items = new int[reader.ReadInt32()];
                    for (int i = 0; i < items.Length; i++)
                    {
                        items[i] = reader.ReadInt32();
                    }
                    return items;
                case 6:
                    Dictionary<byte, object> dictionary = new Dictionary<byte, object>();
                    for (int count = reader.ReadInt32(); count > 0; count--)
                    {
                        byte key = reader.ReadByte();
                        dictionary[key] = ReadValue(reader);
                    }
                    return dictionary;
                default:
                    return null;
            }
        }
    }
}
