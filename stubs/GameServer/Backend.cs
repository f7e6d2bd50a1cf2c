// Stand-in for the game's backend (the PHP scripts, not rebuilt; answers the calls the client
// makes): one method per call, each answering in the shape the client's code parses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    /// <summary>One posted call: the .php file, the form fields and the address the call came to.</summary>
    internal class Request
    {
        public string File;
        public Dictionary<string, string> Form;

        /// <summary>The address up to the .php file, e.g. "http://127.0.0.1:8080/nogrid/".</summary>
        public string BaseUrl;

        public string Field(string name)
        {
            string value;
            return Form.TryGetValue(name, out value) ? value : "";
        }
    }

    /// <summary>
    /// The calls and the records they create. Not thread-safe: the Server takes one call at a time.
    /// </summary>
    internal class Backend
    {
        /// <summary>Copies of one card allowed in a deck (deck_DeckBuilderController.cardLimit).</summary>
        private const int MaxCopiesInDeck = 3;

        /// <summary>Cards in a deck (deck_DeckBuilderController.deckcardLimit; SplitDeck reads that many).</summary>
        private const int DeckSize = 25;

        /// <summary>Deck numbers 0 to 9 (deck_CardInfoController.subDeck).</summary>
        private const int DeckSlots = 10;

        private readonly Content content;
        private readonly Random random = new Random();
        private readonly Dictionary<string, Func<Request, string>> calls;

        private readonly List<Account> accounts = new List<Account>();
        private readonly List<FriendRequest> friendRequests = new List<FriendRequest>();
        private readonly List<Ticket> tickets = new List<Ticket>();
        private readonly List<string> newsletter = new List<string>();
        private readonly List<Room> rooms = new List<Room>();
        private readonly List<MatchSession> sessions = new List<MatchSession>();

        public Backend(Content content)
        {
            this.content = content;
            calls = new Dictionary<string, Func<Request, string>>(StringComparer.OrdinalIgnoreCase)
            {
                { "registerUser.php", RegisterUser },
                { "demoMailRegister.php", Subscribe },
                { "demoMailRegisterjp.php", Subscribe },
                { "UserController.php/loginUser", LoginUser },
                { "UserController.php/getUserInfo", GetUserInfo },
                { "UserController.php/deleteAccount", DeleteAccount },
                { "UserController.php/resetStats", ResetStats },
                { "UserController.php/changeUsername", ChangeUsername },
                { "UserController.php/updateTutorialFlag", UpdateTutorialFlag },
                { "UserController.php/setAvatar", SetAvatar },
                { "UserController.php/setLastStageId", SetLastStageId },
                { "UserController.php/getUsersCards", GetUsersCards },
                { "UserController.php/getReward", GetReward },
                { "DataController.php/getAssetBundleInfo", GetAssetBundleInfo },
                { "DataController.php/getLocations", r => Content.Json(content.Locations) },
                { "DataController.php/getStages", r => Content.Json(content.Stages) },
                { "DataController.php/getConversations", r => Content.Json(content.ConversationRows()) },
                { "DataController.php/getUserLocationInfo", GetUserLocationInfo },
                { "DataController.php/getUserStageInfo", GetUserStageInfo },
                { "DataController.php/setUserStageInfo", SetUserStageInfo },
                { "DataController.php/getEnemyAi", r => Content.Json(content.Ai) },
                { "DataController.php/getCardLibrary", r => Content.Json(content.Cards) },
                { "DataController.php/getCardInfo", GetCardInfo },
                { "DataController.php/getAllNews", r => Content.Json(content.News) },
                { "DataController.php/getAllSkills", r => Content.Json(content.Skills) },
                { "DataController.php/getLeaderBoardData", GetLeaderBoardData },
                { "DataController.php/getTime", r => Stamp(DateTime.Now) },
                { "DataController.php/getVersions", r => Content.Json(content.Versions) },
                { "DataController.php/getRankInfo", r => Content.Json(content.Ranks) },
                { "DataController.php/getAllAdvertisers", GetAllAdvertisers },
                { "DeckController.php/getUsersDecks", GetUsersDecks },
                { "DeckController.php/uploadDeck", UploadDeck },
                { "FriendController.php/sendFriendshipRequest", SendFriendshipRequest },
                { "FriendController.php/acceptFriendshipRequest", AcceptFriendshipRequest },
                { "FriendController.php/cancelFriendshipRequest", CancelFriendshipRequest },
                { "FriendController.php/checkFriendRequest", CheckFriendRequest },
                { "FriendController.php/blockUser", BlockUser },
                { "SupportController.php/insertTicket", InsertTicket },
                { "SupportController.php/getTickets", GetTickets },
                { "ShopController.php/getShopItems", r => Content.Json(ShopItems()) },
                { "ShopController.php/buyItem", BuyItem },
                { "ShopController.php/buyCoins", BuyCoins },
                { "MatchController.php/lookForOpponent", LookForOpponent },
                { "MatchController.php/registerServer", r => RegisterRoom(r, true) },
                { "MatchController.php/registerFriendMatch", r => RegisterRoom(r, false) },
                { "MatchController.php/dropServer", DropServer },
                { "MatchController.php/sessionStarted", SessionStarted },
                { "MatchController.php/setLastSkills", SetLastSkills },
                { "MatchController.php/sendStatistics", SendStatistics }
            };
        }

        /// <summary>
        /// The answer to a call, or null when there is no such call. registerUser.php and the
        /// newsletter scripts take no function field.
        /// </summary>
        public string Answer(Request request)
        {
            Func<Request, string> call;
            if (calls.TryGetValue(request.File + "/" + request.Field("function"), out call) || calls.TryGetValue(request.File, out call))
            {
                return call(request);
            }
            return null;
        }

        /// <summary>The zip of an asset bundle, or null when there is no such bundle.</summary>
        public byte[] BundleZip(string name)
        {
            Dictionary<string, object> bundle = content.Bundle(name);
            return bundle == null ? null : content.BundleZip(bundle);
        }

        /// <summary>True when an advertiser's picture has this file name.</summary>
        public bool IsImage(string fileName)
        {
            return content.Advertisers.Any(a => Content.Text(a, "imageURL").EndsWith("/" + fileName, StringComparison.Ordinal));
        }

        #region Helpers

        private static string S(int number)
        {
            return number.ToString(CultureInfo.InvariantCulture);
        }

        private static string Stamp(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static int? Number(string text)
        {
            int number;
            return int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : (int?)null;
        }

        public static string Md5(string text)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        /// <summary>The enabled account with this user id (from the user_id field by default).</summary>
        private Account Find(string userId)
        {
            return accounts.FirstOrDefault(a => a.Enabled && a.UserId == userId);
        }

        private Account Caller(Request request)
        {
            return Find(request.Field("user_id"));
        }

        /// <summary>An enabled account by user id or public id.</summary>
        private Account FindAny(string id)
        {
            return accounts.FirstOrDefault(a => a.Enabled && (a.UserId == id || Same(a.PublicId, id)));
        }

        /// <summary>The client sends the stored md5, or the typed password whose md5 it is.</summary>
        private static bool PasswordMatches(Account account, string password)
        {
            password = password.Trim();
            return password.ToLowerInvariant() == account.PasswordMd5 || Md5(password) == account.PasswordMd5;
        }

        private CardCopy NewCopy(string cardId)
        {
            return new CardCopy { SecId = Guid.NewGuid().ToString(), CardId = cardId };
        }

        private string NewPublicId()
        {
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            string id;
            do
            {
                id = new string(Enumerable.Range(0, 8).Select(i => letters[random.Next(letters.Length)]).ToArray());
            }
            while (accounts.Any(a => a.PublicId == id));
            return id;
        }

        /// <summary>Enabled accounts by points, then wins, then who came first.</summary>
        private List<Account> Leaderboard()
        {
            return accounts.Where(a => a.Enabled).OrderByDescending(a => a.Points).ThenByDescending(a => a.TotalWins).ThenBy(a => a.Order).ToList();
        }

        /// <summary>Opens a stage (status 0) if it is not open yet, and discovers its location.</summary>
        private void Unlock(Account account, int stageId)
        {
            Dictionary<string, object> stage = content.Stage(stageId);
            if (stage == null)
            {
                return;
            }
            if (!account.Stages.ContainsKey(stageId))
            {
                account.Stages[stageId] = 0;
            }
            string location = Content.Text(stage, "location_id");
            if (location != "" && !account.Locations.Contains(location))
            {
                account.Locations.Add(location);
            }
        }

        #endregion

        #region UserController and registration

        private string RegisterUser(Request request)
        {
            string username = request.Field("username").Trim();
            string password = request.Field("password").Trim().ToLowerInvariant();
            string email = request.Field("email").Trim();
            if (username == "" || password == "")
            {
                return "errorMissingFields";
            }
            if (accounts.Any(a => Same(a.Username, username)))
            {
                return "usernameExists";
            }
            if (email != "" && accounts.Any(a => Same(a.Email, email)))
            {
                return "emailExist";
            }
            CreateAccount(username, password, email);
            return "ok";
        }

        /// <summary>
        /// A new account with account.json's defaults: coins, avatar, tutorial flag, the starter
        /// collection (one copy per count, each with its own sec id), deck 0 built from those copies
        /// and active, and the first stage open.
        /// </summary>
        private Account CreateAccount(string username, string passwordMd5, string email)
        {
            Dictionary<string, object> defaults = content.NewAccount;
            Account account = new Account
            {
                UserId = Guid.NewGuid().ToString(),
                PublicId = NewPublicId(),
                Username = username,
                Email = email,
                PasswordMd5 = passwordMd5,
                Order = accounts.Count,
                Coins = Content.Int(defaults, "c_value"),
                AvatarId = Content.Text(defaults, "avatar_id"),
                TutorialFlag = Content.Int(defaults, "tutorial_flag"),
                LastStageId = Content.Int(defaults, "last_stage_id")
            };
            foreach (KeyValuePair<string, object> card in (Dictionary<string, object>)defaults["collection"])
            {
                for (int i = 0; i < Convert.ToInt32(card.Value, CultureInfo.InvariantCulture); i++)
                {
                    account.Cards.Add(NewCopy(card.Key));
                }
            }
            List<string> deck = new List<string>();
            foreach (KeyValuePair<string, object> card in (Dictionary<string, object>)defaults["deck"])
            {
                int copies = Convert.ToInt32(card.Value, CultureInfo.InvariantCulture);
                deck.AddRange(account.Cards.Where(c => c.CardId == card.Key).Take(copies).Select(c => c.ToString()));
            }
            account.Decks[0] = new Deck { Number = 0, Active = true, Cards = string.Join(",", deck) };
            if (content.Stages.Count > 0)
            {
                Unlock(account, content.Stages.Min(s => Content.Int(s, "stageID")));
            }
            accounts.Add(account);
            return account;
        }

        /// <summary>The user id, or -1 for an unknown name, -2 for a wrong password, userNotEnabled.</summary>
        private string LoginUser(Request request)
        {
            Account account = accounts.FirstOrDefault(a => Same(a.Username, request.Field("username").Trim()));
            if (account == null)
            {
                return "-1";
            }
            if (!account.Enabled)
            {
                return "userNotEnabled";
            }
            return PasswordMatches(account, request.Field("password")) ? account.UserId : "-2";
        }

        /// <summary>Read by NorriFen.Player.SetupPlayer and GetUserInfoRoutine; numbers as text, like the kiosk's data.</summary>
        private string GetUserInfo(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "error";
            }
            return Content.Json(new Dictionary<string, object>
            {
                { "user_id", account.UserId },
                { "username", account.Username },
                { "public_id", account.PublicId },
                { "rank", S(content.RankOf(account.Points)) },
                { "points", S(account.Points) },
                { "total_games", S(account.TotalGames) },
                { "total_wins", S(account.TotalWins) },
                { "disconnections", S(account.Disconnections) },
                { "c_value", S(account.Coins) },
                { "avatar_id", account.AvatarId },
                { "last_stage_id", S(account.LastStageId) },
                { "global_rank", S(Leaderboard().IndexOf(account) + 1) },
                { "tutorial_flag", S(account.TutorialFlag) },
                { "last_skills", account.LastSkills }
            });
        }

        /// <summary>Disables the account: its name and e-mail stay taken, its login answers userNotEnabled.</summary>
        private string DeleteAccount(Request request)
        {
            Account account = Caller(request);
            if (account == null || !PasswordMatches(account, request.Field("password")))
            {
                return "errorDeletingUser";
            }
            account.Enabled = false;
            rooms.RemoveAll(r => r.UserId == account.UserId);
            return "deletedUser";
        }

        private string ResetStats(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "error";
            }
            account.Points = 0;
            account.TotalGames = 0;
            account.TotalWins = 0;
            account.Disconnections = 0;
            return "statsReset";
        }

        private string ChangeUsername(Request request)
        {
            Account account = Caller(request);
            string username = request.Field("username").Trim();
            if (account == null || username == "" || accounts.Any(a => a != account && Same(a.Username, username)))
            {
                return "error";
            }
            account.Username = username;
            return "usernameChanged";
        }

        private string UpdateTutorialFlag(Request request)
        {
            Account account = Caller(request);
            int? flag = Number(request.Field("flag"));
            if (account == null || flag == null)
            {
                return "errorUpdatingFlag";
            }
            account.TutorialFlag = flag.Value;
            return "flagUpdated";
        }

        private string SetAvatar(Request request)
        {
            Account account = Caller(request);
            string avatar = request.Field("avatar_id").Trim();
            if (account == null || avatar == "")
            {
                return "errorChangingAvatar";
            }
            account.AvatarId = avatar;
            return "changedAvatar";
        }

        private string SetLastStageId(Request request)
        {
            Account account = Caller(request);
            int? stage = Number(request.Field("last_stage_id"));
            if (account == null || stage == null || content.Stage(stage.Value) == null)
            {
                return "errorUpdatingLastStageId";
            }
            account.LastStageId = stage.Value;
            return "lastStageIdUpdated";
        }

        /// <summary>"&lt;sec id&gt;&lt;card id&gt;," per owned copy; empty for an unknown user.</summary>
        private string GetUsersCards(Request request)
        {
            Account account = Caller(request);
            return account == null ? "" : string.Concat(account.Cards.Select(c => c + ","));
        }

        /// <summary>The daily reward once per calendar day, else noReward.</summary>
        private string GetReward(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "error";
            }
            if (account.LastReward.Date == DateTime.Now.Date)
            {
                return "noReward";
            }
            int reward = Content.Int(content.NewAccount, "daily_reward");
            account.LastReward = DateTime.Now;
            account.Coins += reward;
            return Content.Json(new Dictionary<string, object> { { "reward_coins", S(reward) }, { "c_value", S(account.Coins) } });
        }

        /// <summary>newsletter addresses, shared by the English and the Japanese script.</summary>
        private string Subscribe(Request request)
        {
            string email = request.Field("email").Trim();
            int at = email.IndexOf('@');
            if (at < 1 || email.IndexOf('.', at) < 0 || email.Any(char.IsWhiteSpace))
            {
                return "error";
            }
            if (newsletter.Any(e => Same(e, email)))
            {
                return "emailExists";
            }
            newsletter.Add(email);
            return "OK";
        }

        #endregion

        #region DataController

        /// <summary>Every bundle, with a link on this server that serves its zip.</summary>
        private string GetAssetBundleInfo(Request request)
        {
            string resolution = request.Field("resolution").Trim();
            if (resolution == "")
            {
                resolution = "SD";
            }
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            for (int i = 0; i < content.Bundles.Count; i++)
            {
                Dictionary<string, object> bundle = content.Bundles[i];
                string name = Content.Text(bundle, "assetBundleName");
                list.Add(new Dictionary<string, object>
                {
                    { "assetBundleName", name },
                    { "version", Content.Text(bundle, "version") },
                    { "link", request.BaseUrl + "assetbundles/" + Uri.EscapeDataString(resolution) + "/" + Uri.EscapeDataString(name) + ".zip" },
                    { "bundle_id", S(i + 1) },
                    { "bundleType", Content.Text(bundle, "bundleType") }
                });
            }
            return Content.Json(list);
        }

        private string GetUserLocationInfo(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "error";
            }
            return Content.Json(account.Locations.Select(l => new Dictionary<string, object> { { "location_id", l }, { "status", "0" } }).ToList());
        }

        /// <summary>Empty for an unknown user: the client only warns on an empty answer.</summary>
        private string GetUserStageInfo(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "";
            }
            return Content.Json(account.Stages.Select(s => new Dictionary<string, object> { { "stage_id", S(s.Key) }, { "status", S(s.Value) } }).ToList());
        }

        /// <summary>
        /// Clears an open stage and opens its unlockStageID list. Failures answer empty, which the
        /// client reports as a server error.
        /// </summary>
        private string SetUserStageInfo(Request request)
        {
            Account account = Caller(request);
            int? stageId = Number(request.Field("stage_id"));
            if (account == null || stageId == null || !account.Stages.ContainsKey(stageId.Value))
            {
                return "";
            }
            account.Stages[stageId.Value] = 1;
            string unlocks = Content.Text(content.Stage(stageId.Value), "unlockStageID");
            foreach (string part in unlocks.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int? next = Number(part);
                if (next != null)
                {
                    Unlock(account, next.Value);
                }
            }
            return "StageInfoUpdated";
        }

        /// <summary>A one-card list; empty when there is no such card.</summary>
        private string GetCardInfo(Request request)
        {
            Dictionary<string, object> card = content.Card(request.Field("card_id").Trim());
            return card == null ? "" : Content.Json(new List<object> { card });
        }

        /// <summary>"&lt;own position&gt;[{username, points, rank}...]", the best hundred; 0 for an unknown user.</summary>
        private string GetLeaderBoardData(Request request)
        {
            List<Account> board = Leaderboard();
            Account account = Caller(request);
            int own = account == null ? 0 : board.IndexOf(account) + 1;
            return S(own) + Content.Json(board.Take(100).Select(a => new Dictionary<string, object>
            {
                { "username", a.Username },
                { "points", S(a.Points) },
                { "rank", S(content.RankOf(a.Points)) }
            }).ToList());
        }

        /// <summary>The advertisers, with picture addresses made absolute on this server.</summary>
        private string GetAllAdvertisers(Request request)
        {
            return Content.Json(content.Advertisers.Select(a =>
            {
                Dictionary<string, object> copy = new Dictionary<string, object>(a);
                string image = Content.Text(a, "imageURL");
                if (image != "" && !image.Contains("://"))
                {
                    copy["imageURL"] = request.BaseUrl + image;
                }
                return copy;
            }).ToList());
        }

        #endregion

        #region DeckController

        private string GetUsersDecks(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "";
            }
            return Content.Json(account.Decks.Values.Select(d => new Dictionary<string, object>
            {
                { "active", d.Active ? "1" : "0" },
                { "deck_number", S(d.Number) },
                { "cards_in_deck", d.Cards },
                { "user_id", account.UserId }
            }).ToList());
        }

        /// <summary>
        /// Stores the deck as the active one when it has DeckSize entries, every entry is an owned
        /// copy, each copy once, and no card comes more than MaxCopiesInDeck times.
        /// </summary>
        private string UploadDeck(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "errorUnknownUser";
            }
            int? number = Number(request.Field("deck_number"));
            if (number == null || number.Value < 0 || number.Value >= DeckSlots)
            {
                return "errorDeckNumber";
            }
            string[] entries = request.Field("cards_in_deck").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (entries.Length != DeckSize)
            {
                return "errorDeckSize";
            }
            if (entries.GroupBy(e => e.Length > 6 ? e.Substring(e.Length - 6) : e).Any(g => g.Count() > MaxCopiesInDeck))
            {
                return "TooManyTimesSameCard";
            }
            HashSet<string> used = new HashSet<string>();
            foreach (string entry in entries)
            {
                if (entry.Length <= 6 || !used.Add(entry) || !account.Cards.Any(c => c.ToString() == entry))
                {
                    return "NotOwnedCards";
                }
            }
            foreach (Deck deck in account.Decks.Values)
            {
                deck.Active = false;
            }
            account.Decks[number.Value] = new Deck { Number = number.Value, Active = true, Cards = string.Join(",", entries) };
            return "deckUploaded";
        }

        #endregion

        #region FriendController

        private bool Blocks(Account a, Account b)
        {
            return a.Blocked.Contains(b.UserId) || b.Blocked.Contains(a.UserId);
        }

        /// <summary>Not sent by the client: lets a player ask another (friend_id: user id or public id).</summary>
        private string SendFriendshipRequest(Request request)
        {
            Account account = Caller(request);
            Account target = FindAny(request.Field("friend_id").Trim());
            if (account == null || target == null || target == account || Blocks(account, target)
                || friendRequests.Any(f => f.Status <= 1 && ((f.FromId == account.UserId && f.ToId == target.UserId) || (f.FromId == target.UserId && f.ToId == account.UserId))))
            {
                return "error";
            }
            friendRequests.Add(new FriendRequest { Id = friendRequests.Count + 1, FromId = account.UserId, ToId = target.UserId, Status = 0 });
            return "requestSent";
        }

        private FriendRequest Pending(Request request, Func<FriendRequest, bool> involves)
        {
            int? id = Number(request.Field("id"));
            return id == null ? null : friendRequests.FirstOrDefault(f => f.Id == id.Value && f.Status == 0 && involves(f));
        }

        private string AcceptFriendshipRequest(Request request)
        {
            Account account = Caller(request);
            FriendRequest pending = account == null ? null : Pending(request, f => f.ToId == account.UserId);
            if (pending == null)
            {
                return "error";
            }
            pending.Status = 1;
            return "accepted";
        }

        private string CancelFriendshipRequest(Request request)
        {
            Account account = Caller(request);
            FriendRequest pending = account == null ? null : Pending(request, f => f.ToId == account.UserId || f.FromId == account.UserId);
            if (pending == null)
            {
                return "error";
            }
            pending.Status = 2;
            return "canceled";
        }

        /// <summary>The requests waiting for this user: [{id, user_id, username, public_id, status}].</summary>
        private string CheckFriendRequest(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "error";
            }
            return Content.Json(friendRequests.Where(f => f.Status == 0 && f.ToId == account.UserId).Select(f =>
            {
                Account from = accounts.First(a => a.UserId == f.FromId);
                return new Dictionary<string, object>
                {
                    { "id", S(f.Id) },
                    { "user_id", from.UserId },
                    { "username", from.Username },
                    { "public_id", from.PublicId },
                    { "status", S(f.Status) }
                };
            }).ToList());
        }

        private string BlockUser(Request request)
        {
            Account account = Caller(request);
            Account target = FindAny(request.Field("blocked_id").Trim());
            if (account == null || target == null || target == account)
            {
                return "error";
            }
            account.Blocked.Add(target.UserId);
            foreach (FriendRequest f in friendRequests.Where(f => (f.FromId == account.UserId && f.ToId == target.UserId) || (f.FromId == target.UserId && f.ToId == account.UserId)))
            {
                f.Status = 3;
            }
            return "blocked";
        }

        #endregion

        #region SupportController

        /// <summary>Kept even without a known user: the client also reports before login.</summary>
        private string InsertTicket(Request request)
        {
            tickets.Add(new Ticket
            {
                Id = tickets.Count + 1,
                UserId = request.Field("user_id"),
                Title = request.Field("title"),
                Category = request.Field("category"),
                Description = request.Field("description"),
                NotifyMail = request.Field("notify_mail"),
                Created = DateTime.Now
            });
            return "ticketInserted";
        }

        private string GetTickets(Request request)
        {
            string userId = request.Field("user_id");
            return Content.Json(tickets.Where(t => t.UserId == userId).Select(t => new Dictionary<string, object>
            {
                { "ticket_id", S(t.Id) },
                { "title", t.Title },
                { "category", t.Category },
                { "description", t.Description },
                { "notify_mail", t.NotifyMail },
                { "status", t.Status },
                { "created", Stamp(t.Created) }
            }).ToList());
        }

        #endregion

        #region ShopController

        /// <summary>
        /// shop.json's items; a single card also carries the card's fields, and every item the end
        /// of the current day as end_time, when the shop changes.
        /// </summary>
        private List<Dictionary<string, object>> ShopItems()
        {
            string endTime = Stamp(DateTime.Today.AddDays(1));
            List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> item in content.Shop)
            {
                Dictionary<string, object> card = content.Card(Content.Text(item, "card_id"));
                Dictionary<string, object> row = card == null ? new Dictionary<string, object>() : new Dictionary<string, object>(card);
                foreach (KeyValuePair<string, object> field in item)
                {
                    row[field.Key] = field.Value;
                }
                row["end_time"] = endTime;
                items.Add(row);
            }
            return items;
        }

        /// <summary>
        /// Pays with coins: a single card already owned answers cardLimit; otherwise the copies
        /// bought ("&lt;sec id&gt;&lt;card id&gt;," each: one for a card, "cards" random cards for
        /// a pack or box).
        /// </summary>
        private string BuyItem(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "errorUnknownUser";
            }
            Dictionary<string, object> item = content.ShopItem(request.Field("item_id").Trim());
            if (item == null || Content.Int(item, "enabled", 1) == 0 || Content.Int(item, "box") == 2)
            {
                return "errorUnknownItem";
            }
            List<string> bought = new List<string>();
            string cardId = Content.Text(item, "card_id");
            if (cardId != "")
            {
                if (content.Card(cardId) == null)
                {
                    return "errorUnknownItem";
                }
                if (account.Cards.Any(c => c.CardId == cardId))
                {
                    return "cardLimit";
                }
                bought.Add(cardId);
            }
            else
            {
                List<Dictionary<string, object>> pool = content.Cards.Where(c => Content.Int(c, "enabled", 1) != 0).ToList();
                for (int i = 0; i < Content.Int(item, "cards", 5); i++)
                {
                    bought.Add(Content.Text(pool[random.Next(pool.Count)], "card_id"));
                }
            }
            int price = Content.Int(item, "price");
            if (account.Coins < price)
            {
                return "errorNotEnoughCoins";
            }
            account.Coins -= price;
            List<CardCopy> copies = bought.Select(NewCopy).ToList();
            account.Cards.AddRange(copies);
            return string.Concat(copies.Select(c => c + ","));
        }

        /// <summary>Adds coins paid in the store; the amount must be one of the coin items'.</summary>
        private string BuyCoins(Request request)
        {
            Account account = Caller(request);
            int? coins = Number(request.Field("coins"));
            if (account == null)
            {
                return "errorUnknownUser";
            }
            if (coins == null || !content.Shop.Any(i => Content.Int(i, "box") == 2 && Content.Int(i, "coins") == coins.Value))
            {
                return "errorInvalidAmount";
            }
            account.Coins += coins.Value;
            return "coinsAdded";
        }

        #endregion

        #region MatchController

        /// <summary>[{room_name, user_id}]: the ranked rooms other players registered, oldest first.</summary>
        private string LookForOpponent(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "errorUnknownUser";
            }
            return Content.Json(rooms.Where(r => r.Ranked && r.UserId != account.UserId && Find(r.UserId) is Account owner && !Blocks(account, owner))
                .Select(r => new Dictionary<string, object> { { "room_name", r.Name }, { "user_id", r.UserId } }).ToList());
        }

        /// <summary>One room per player: a new one replaces the player's earlier room.</summary>
        private string RegisterRoom(Request request, bool ranked)
        {
            Account account = Caller(request);
            string name = request.Field("room_name").Trim();
            if (account == null)
            {
                return "errorUnknownUser";
            }
            if (name == "")
            {
                return "errorNoRoomName";
            }
            rooms.RemoveAll(r => r.UserId == account.UserId || r.Name == name);
            rooms.Add(new Room { Name = name, UserId = account.UserId, Ranked = ranked });
            return ranked ? "serverRegistered" : "friendMatchRegistered";
        }

        private string DropServer(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "errorUnknownUser";
            }
            string name = request.Field("room_name").Trim();
            int dropped = rooms.RemoveAll(r => r.UserId == account.UserId && (name == "" || r.Name == name));
            return dropped > 0 ? "serverDropped" : "noServer";
        }

        /// <summary>
        /// The session id of the room's match (both players get the same one); the room is no longer
        /// offered to others.
        /// </summary>
        private string SessionStarted(Request request)
        {
            Account account = Caller(request);
            string name = request.Field("room_name").Trim();
            if (account == null)
            {
                return "errorUnknownUser";
            }
            if (name == "")
            {
                return "errorNoRoomName";
            }
            MatchSession session = sessions.FirstOrDefault(s => s.RoomName == name && !s.Counted);
            if (session == null)
            {
                session = new MatchSession { Id = sessions.Count + 1, RoomName = name };
                sessions.Add(session);
            }
            if (!session.UserIds.Contains(account.UserId))
            {
                session.UserIds.Add(account.UserId);
            }
            rooms.RemoveAll(r => r.Name == name);
            return S(session.Id);
        }

        private string SetLastSkills(Request request)
        {
            Account account = Caller(request);
            if (account == null)
            {
                return "errorUnknownUser";
            }
            account.LastSkills = request.Field("skills");
            return "skillsSaved";
        }

        /// <summary>
        /// Counts the game for both players that have accounts and the win (with win_points) for the
        /// winner ("Player 1" or "Player 2"); a lost "disconnect" condition counts a disconnection.
        /// A started session is counted once, whoever reports it; session 0 (single player) each time.
        /// </summary>
        private string SendStatistics(Request request)
        {
            if (Caller(request) == null)
            {
                return "errorUnknownUser";
            }
            int sessionId = Number(request.Field("session_id")) ?? 0;
            MatchSession session = sessionId > 0 ? sessions.FirstOrDefault(s => s.Id == sessionId) : null;
            if (sessionId > 0 && session == null)
            {
                return "errorUnknownSession";
            }
            if (session != null && session.Counted)
            {
                return "statisticsAlreadySaved";
            }
            string player1 = request.Field("player1_id");
            string player2 = request.Field("player2_id");
            string winner = request.Field("winner").Trim();
            string winnerId = winner == "Player 1" ? player1 : winner == "Player 2" ? player2 : "";
            bool disconnected = request.Field("winning_condition").IndexOf("disconnect", StringComparison.OrdinalIgnoreCase) >= 0;
            foreach (string id in new[] { player1, player2 }.Where(i => i != "").Distinct())
            {
                Account player = Find(id);
                if (player == null)
                {
                    continue;
                }
                player.TotalGames++;
                if (id == winnerId)
                {
                    player.TotalWins++;
                    player.Points += Content.Int(content.NewAccount, "win_points");
                }
                else if (disconnected)
                {
                    player.Disconnections++;
                }
            }
            if (session != null)
            {
                session.Counted = true;
            }
            return "statisticsSaved";
        }

        #endregion
    }
}
