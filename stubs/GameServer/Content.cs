// Stand-in for the game's backend (not rebuilt; answers the calls the client makes): the game's
// content, read once from the JSON files of the data folder, and the asset bundles made from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// The data folder's files as plain objects: a JSON object is a Dictionary&lt;string, object&gt;,
    /// an array a List&lt;object&gt;, a string a string, a number a long or double.
    /// </summary>
    internal class Content
    {
        private static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public readonly List<Dictionary<string, object>> Cards;
        public readonly List<Dictionary<string, object>> Skills;
        public readonly List<Dictionary<string, object>> Locations;
        public readonly List<Dictionary<string, object>> Stages;
        public readonly List<Dictionary<string, object>> Conversations;
        public readonly List<Dictionary<string, object>> Ai;
        public readonly List<Dictionary<string, object>> News;
        public readonly List<Dictionary<string, object>> Versions;
        public readonly List<Dictionary<string, object>> Shop;
        public readonly List<Dictionary<string, object>> Ranks;
        public readonly List<Dictionary<string, object>> Advertisers;
        public readonly List<Dictionary<string, object>> Bundles;

        /// <summary>New-account defaults: coins, avatar, tutorial flag, starter collection and deck.</summary>
        public readonly Dictionary<string, object> NewAccount;

        public Content(string dataFolder)
        {
            if (!Directory.Exists(dataFolder))
            {
                throw new DirectoryNotFoundException("GameServer data folder not found: " + dataFolder);
            }
            Cards = ReadList(dataFolder, "cards.json");
            Skills = ReadList(dataFolder, "skills.json");
            Locations = ReadList(dataFolder, "locations.json");
            Stages = ReadList(dataFolder, "stages.json");
            Conversations = ReadList(dataFolder, "conversations.json");
            Ai = ReadList(dataFolder, "ai.json");
            News = ReadList(dataFolder, "news.json");
            Versions = ReadList(dataFolder, "versions.json");
            Shop = ReadList(dataFolder, "shop.json");
            Ranks = ReadList(dataFolder, "ranks.json");
            Advertisers = ReadList(dataFolder, "advertisers.json");
            Bundles = ReadList(dataFolder, "bundles.json");
            NewAccount = (Dictionary<string, object>)Read(dataFolder, "account.json");
        }

        #region Reading and writing

        private static object Read(string folder, string file)
        {
            return Parse(File.ReadAllText(Path.Combine(folder, file)));
        }

        /// <summary>JSON text as plain objects.</summary>
        public static object Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return Plain(document.RootElement);
            }
        }

        private static List<Dictionary<string, object>> ReadList(string folder, string file)
        {
            return ((List<object>)Read(folder, file)).Cast<Dictionary<string, object>>().ToList();
        }

        private static object Plain(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> table = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        table[property.Name] = Plain(property.Value);
                    }
                    return table;
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(Plain).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long integer;
                    return element.TryGetInt64(out integer) ? integer : (object)element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>JSON text of plain objects, on one line.</summary>
        public static string Json(object value)
        {
            return JsonSerializer.Serialize(value, WriteOptions);
        }

        /// <summary>A field as text ("" when missing or null).</summary>
        public static string Text(Dictionary<string, object> record, string key)
        {
            object value;
            if (record == null || !record.TryGetValue(key, out value) || value == null)
            {
                return "";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>A field as a number (fallback when missing or not a number).</summary>
        public static int Int(Dictionary<string, object> record, string key, int fallback = 0)
        {
            int number;
            return int.TryParse(Text(record, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : fallback;
        }

        #endregion

        #region Lookups

        public Dictionary<string, object> Card(string cardId)
        {
            return Cards.FirstOrDefault(c => Text(c, "card_id") == cardId);
        }

        public Dictionary<string, object> Stage(int stageId)
        {
            return Stages.FirstOrDefault(s => Int(s, "stageID", -1) == stageId);
        }

        public Dictionary<string, object> ShopItem(string itemId)
        {
            return Shop.FirstOrDefault(i => Text(i, "item_id") == itemId);
        }

        /// <summary>The rank reached with these points: the last rank whose points_needed they meet.</summary>
        public int RankOf(int points)
        {
            int rank = 0;
            List<int> needed = Ranks.Select(r => Int(r, "points_needed")).OrderBy(n => n).ToList();
            for (int i = 0; i < needed.Count; i++)
            {
                if (points >= needed[i])
                {
                    rank = i;
                }
            }
            return rank;
        }

        /// <summary>
        /// One row per phrase, as the client reads them: the conversation's fields (link ids that
        /// are not given are "-1", no link) with the phrase's fields and its 1-based order.
        /// </summary>
        public List<Dictionary<string, object>> ConversationRows()
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> conversation in Conversations)
            {
                List<object> phrases = conversation.TryGetValue("phrases", out object list) ? (List<object>)list : new List<object>();
                for (int i = 0; i < phrases.Count; i++)
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    foreach (string key in new[] { "conversation_id", "subject", "bg_id" })
                    {
                        row[key] = Text(conversation, key);
                    }
                    foreach (string key in new[] { "next_conv_id", "option1_conv_id", "option2_conv_id", "option3_conv_id", "option4_conv_id" })
                    {
                        row[key] = conversation.ContainsKey(key) ? Text(conversation, key) : "-1";
                    }
                    foreach (KeyValuePair<string, object> field in (Dictionary<string, object>)phrases[i])
                    {
                        row[field.Key] = field.Value;
                    }
                    row["order_conversation"] = (i + 1).ToString(CultureInfo.InvariantCulture);
                    rows.Add(row);
                }
            }
            return rows;
        }

        #endregion

        #region Asset bundles

        public Dictionary<string, object> Bundle(string name)
        {
            return Bundles.FirstOrDefault(b => Text(b, "assetBundleName") == name);
        }

        /// <summary>
        /// The bundle's asset lines, "&lt;TypeName&gt; &lt;assetName&gt;", each once. A line of
        /// bundles.json expands its brace groups: "{a,b}" gives a and b, "{0..9}" the numbers 0 to 9,
        /// and "{cards}", "{characters}" or "{backgrounds}" the card ids, the character sprite names
        /// ("char&lt;id&gt;_&lt;mood&gt;_&lt;side&gt;") or the background ids of the content.
        /// </summary>
        public List<string> BundleAssets(Dictionary<string, object> bundle)
        {
            List<string> lines = new List<string>();
            HashSet<string> seen = new HashSet<string>();
            foreach (object pattern in (List<object>)bundle["assets"])
            {
                foreach (string line in Expand((string)pattern))
                {
                    if (seen.Add(line))
                    {
                        lines.Add(line);
                    }
                }
            }
            return lines;
        }

        /// <summary>A zip holding one file named like the bundle, in the engine stand-in's plain format.</summary>
        public byte[] BundleZip(Dictionary<string, object> bundle)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    ZipArchiveEntry entry = zip.CreateEntry(Text(bundle, "assetBundleName"));
                    using (StreamWriter writer = new StreamWriter(entry.Open(), new UTF8Encoding(false)))
                    {
                        writer.Write(string.Join("\n", BundleAssets(bundle)) + "\n");
                    }
                }
                return stream.ToArray();
            }
        }

        private IEnumerable<string> Expand(string pattern)
        {
            int open = pattern.IndexOf('{');
            int close = open < 0 ? -1 : pattern.IndexOf('}', open);
            if (close < 0)
            {
                return new[] { pattern };
            }
            string head = pattern.Substring(0, open);
            string rest = pattern.Substring(close + 1);
            return Choices(pattern.Substring(open + 1, close - open - 1)).SelectMany(choice => Expand(head + choice + rest));
        }

        private IEnumerable<string> Choices(string group)
        {
            string[] range = group.Split(new[] { ".." }, StringSplitOptions.None);
            int from;
            int to;
            if (range.Length == 2 && int.TryParse(range[0], out from) && int.TryParse(range[1], out to))
            {
                return Enumerable.Range(from, to - from + 1).Select(n => n.ToString(CultureInfo.InvariantCulture));
            }
            switch (group)
            {
                case "cards":
                    return Cards.Select(c => Text(c, "card_id"));
                case "characters":
                    return Phrases().SelectMany(p => new[]
                    {
                        "char" + Text(p, "charId0") + "_" + Text(p, "mood0") + "_0",
                        "char" + Text(p, "charId1") + "_" + Text(p, "mood1") + "_1"
                    });
                case "backgrounds":
                    return Conversations.Select(c => Text(c, "bg_id"));
                default:
                    return group.Split(',');
            }
        }

        private IEnumerable<Dictionary<string, object>> Phrases()
        {
            return Conversations.Where(c => c.ContainsKey("phrases")).SelectMany(c => ((List<object>)c["phrases"]).Cast<Dictionary<string, object>>());
        }

        #endregion
    }
}
