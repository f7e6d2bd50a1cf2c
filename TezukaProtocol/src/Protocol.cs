/*
 * Turns a typed message into a byte-keyed dictionary and back, and encodes payloads as JSON
 * compressed into a one-entry zip archive. A static constructor numbers every non-enum type in
 * this assembly. Serialize writes that number next to the origin, user ID, message ID and encoded
 * payload. Deserialize maps the number back to a Type and leaves the payload compressed, so a
 * caller then passes it to DeserializeData<T>, as Request<T>.HandleResponse does. Both ends must
 * number the same set of types, or an index will name a different type or none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using System.IO;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

using UType = System.Int32;

namespace TezukaProtocol
{
    public struct SerializeResult
    {
        public Dictionary<byte, object> dictionary { get; private set; }
        public bool isSuccessful { get; private set; }
        public string errorMessage { get; private set; }

        public SerializeResult(Dictionary<byte, object> dic, bool isSuccessful, string errorMessage)
             : this()
        {
            this.dictionary = dic;
            this.isSuccessful = isSuccessful;
            this.errorMessage = errorMessage;
        }
    }

    /// <summary>
    /// Holds the header fields read back by Protocol.Deserialize, with data still compressed. When
    /// the type index is unknown, isSuccessful is false, type is null and errorMessage is set, but
    /// the other fields are still filled.
    /// </summary>
    public struct DeserializeResult
    {

        public TezukaProtocol.Common.TezukaEvents.EventOrigin evOrigin { get; private set; }
        public long id { get; private set; }
        public Type type { get; private set; }
        public object data { get; private set; }
        public string userID { get; private set; }

        public bool isSuccessful { get; private set; }
        public string errorMessage { get; private set; }

        public DeserializeResult
        (
            TezukaProtocol.Common.TezukaEvents.EventOrigin origin,
            long id,
            bool isSuccessful,
            string userId,
            Type type,
            object data,
            string errorMessage
            )
            : this()
        {
            this.evOrigin = origin;
            this.id = id;
            this.isSuccessful = isSuccessful;
            this.userID = userId;
            this.type = type;
            this.data = data;
            this.errorMessage = errorMessage;
        }
    }

    /// <summary>
    /// Byte keys of the message dictionary; Serialize and Deserialize must agree on all five.
    /// </summary>
    enum KeyID
	{
		Origin = 0xF2,
		UserID = 0xF3,
		ID = 0xF4,
		TypeIndex = 0xF5,
		Data = 0xF6
	}

    public enum RequestCode : int
    {
        Default = 0
    }

    public enum ReturnCode : int
    {
        Successful = 1,
        Error = -1
    }

    public static class Protocol
    {
        /// <summary>
        /// Two-way map between a type's index and its Type, filled once by the static constructor
        /// and not changed after.
        /// </summary>
        private static Dictionary<UType, Type> dicIntType;
        private static Dictionary<Type, UType> dicTypeInt;

        static Protocol()
        {
            Assembly protocol = typeof(Serializer).Assembly;
            dicIntType = new Dictionary<UType, Type>();
            dicTypeInt = new Dictionary<Type, UType>();

            //ordenate alphabetically
            SortedDictionary<string, Type> ordSortedTypes = new SortedDictionary<string, Type>();


            // Enums are skipped, so they get no index and cannot be the top-level payload; the
            // nested enums of TezukaEvents are skipped, but the TezukaEvents class itself is
            // numbered.
            foreach(Type type in protocol.GetTypes())
            {
                if (type.IsEnum)
                    continue;
                // Keys are full type names, so a nested type appears with its enclosing type, as
                // in TezukaProtocol.Request.Attack+Response.
                ordSortedTypes.Add(type.ToString(), type);
            }


            //type index using asc order
            int count = 0;
            // Indices follow name order from 0 with no gaps, so a new type whose name sorts
            // earlier, such as TezukaProtocol.Request.AddCard, raises the index of Attack and
            // every later type by one.
            foreach (KeyValuePair<string, Type> type in ordSortedTypes)
            {
                dicIntType.Add(count, type.Value);
                dicTypeInt.Add(type.Value, count);

                ++count;
            }
        }

        private static bool TypeToInt(Type type, out int typeIndex)
        {
            return dicTypeInt.TryGetValue(type, out typeIndex);
        }

        private static bool IntToType(int typeIndex, out Type type)
        {
            return dicIntType.TryGetValue(typeIndex, out type);
        }

        /// <summary>
        /// Requires data to be non-null and of a non-enum type from this assembly, because its
        /// index is read with the indexer, which throws KeyNotFoundException for a type with no
        /// index. The payload is stored as the byte array from Serializer.Serialize.
        /// </summary>
        public static SerializeResult Serialize
        (
            TezukaProtocol.Common.TezukaEvents.EventOrigin origin,
            int ID,
            string userID,
            object data
        )
        {
            //Specifing types
            Dictionary<byte, object> dic = new Dictionary<byte, object>();
            dic.Add((byte)KeyID.Origin, origin);
            dic.Add((byte)KeyID.UserID, userID);
            dic.Add((byte)KeyID.ID, ID);
            dic.Add((byte)KeyID.TypeIndex, dicTypeInt[data.GetType()]);
            dic.Add((byte)KeyID.Data, Protocol.Serializer.Serialize(data));

            return new SerializeResult(dic, true, null);
        }

        /// <summary>
        /// Every key must be present, and ID and TypeIndex must hold boxed ints, because each value
        /// is read by direct index and cast; the int ID widens to the long in the result.
        /// </summary>
        public static DeserializeResult Deserialize(Dictionary<byte, object> dic)
        {
            var origin = (TezukaProtocol.Common.TezukaEvents.EventOrigin)dic[(byte)KeyID.Origin];
            int id = (int)dic[(byte)KeyID.ID];
            int typeIndex = (int)dic[(byte)KeyID.TypeIndex];
            string userID = (string)dic[(byte)KeyID.UserID];
            Type type;

            // An unknown index is the only failure the result reports; the payload passes through
            // untouched either way.
            bool isOk = IntToType(typeIndex, out type);

            object data = dic[(byte)KeyID.Data];

            string errorMessage = null;
            if (!isOk)
            {
                errorMessage = "Index - Type error";
            }

            return new DeserializeResult(origin, id, isOk, userID, type, data, errorMessage);
        }


        /// <summary>
        /// Takes the payload from a DeserializeResult, which must be the byte array Serialize
        /// produced, and unzips it and maps it from JSON into T.
        /// </summary>
        public static T DeserializeData<T>(object data)
        {
            return Serializer.Deserialize<T>(data);
        }

        public static class Serializer
        {
            //////// SERIALIZE  ////////

            public static object Serialize(object obj)
            {
                return ZipString(JsonMapper.ToJson(obj));
            }

            public static T Deserialize<T>(object request)
            {
                return JsonMapper.ToObject<T>(UnZipString((byte[])request));
            }

            public static byte[] ZipString(string text)
            {
                // Raw UTF-16 code units at two bytes per char, so "ab" becomes 4 bytes before
                // compression.
                byte[] data = GetBytes(text);
                using (MemoryStream ms = new MemoryStream())
                {
                    ZipOutputStream s = new ZipOutputStream(ms);
                    s.SetLevel(5); // 0-9, 9 being the highest compression

                    ZipEntry entry = new ZipEntry("root");
                    entry.DateTime = DateTime.Now;
                    entry.Size = data.Length;

                    s.PutNextEntry(entry);
                    s.Write(data, 0, data.Length);
                    s.CloseEntry();

                    // Close writes the rest of the archive into ms, so it must run before ToArray;
                    // with IsStreamOwner false it leaves ms itself open for the using block.
                    s.IsStreamOwner = false;
                    s.Close();

                    byte[] result = ms.ToArray();
                    ms.Close();

                    return result;
                }
            }

            public static string UnZipString(byte[] zipByteArray)
            {

                using (MemoryStream ms = new MemoryStream(zipByteArray))
                {
                    ZipInputStream s = new ZipInputStream(ms);

                    // An archive with no entry is rejected with InvalidDataException; entries
                    // after the first are ignored.
                    ZipEntry entry = s.GetNextEntry();
                    if (entry == null)
                    {
                        throw new InvalidDataException("Zip archive contains no entry");
                    }

                    byte[] data;
                    using (MemoryStream output = new MemoryStream())
                    {
                        byte[] buffer = new byte[4096];
                        int read;
                        while ((read = s.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                        }
                        data = output.ToArray();
                    }

                    s.IsStreamOwner = false;
                    s.Close();
                    ms.Close();

                    return GetString(data);
                }
            }


            private static byte[] GetBytes(string str)
            {
                byte[] bytes = new byte[str.Length * sizeof(char)];
                System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
                return bytes;
            }

            private static string GetString(byte[] bytes)
            {
                // Halves the byte count back into chars, reversing GetBytes, so 4 bytes give 2
                // chars.
                char[] chars = new char[bytes.Length / sizeof(char)];
                System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
                return new string(chars);
            }
        }



        /// <summary>
        /// Plain JSON without compression, unlike the zipped form that Serializer.Serialize
        /// produces.
        /// </summary>
        public static string ObjectToString(object obj)
        {
            return LitJson.JsonMapper.ToJson(obj);
        }

        /// <summary>
        /// Writes one line per table entry as a running count, a colon and the type name; the count
        /// follows enumeration order, not the stored index.
        /// </summary>
        public static string DebugTypeIndex()
        {
            StringBuilder builder = new StringBuilder();

            int i = 0;
            foreach (KeyValuePair<UType, Type> entry in dicIntType)
            {
                builder.AppendLine(i + " : " + entry.Value.ToString());
                ++i;
            }

            return builder.ToString();
        }


    }
}
