/*
 * Drives the game client from its start screen through boot, registration, login, account changes,
 * support requests and connection failures. It checks each outcome in client state and also by
 * asking the backend directly through Game.Post. Each test boots with Game.BootUpToDate or
 * Game.Boot, issues commands as text through Game.Type, then waits on Game.Until for scenes, flags
 * or cached files before asserting. NewName gives each test its own account name, and UserInfo
 * reads back the logged-in player's stored record so server-side changes can be confirmed.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// J1 boot and content check, J2 account, J3 support, terms and newsletter: from the start
    /// screen, as the start joins the boot scene, against the backend stand-in.
    /// </summary>
    public class StartAndAccountTests
    {
        /// <summary>
        /// Builds an account name from a fresh GUID. The "N" format gives 32 hex digits with no
        /// hyphens, and the first ten follow a leading "p", so a name reads like p3f9a0c1b2d. A new
        /// name per call keeps a repeated run from being refused as a username already in use.
        /// </summary>
        private static string NewName()
        {
            return "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// Asks the backend for the current local player's record through getUserInfo and returns
        /// one field as text. MiniJSON parses the answer into a dictionary, so an absent field
        /// throws KeyNotFoundException, and an answer that is not a JSON object fails the cast.
        /// </summary>
        private static string UserInfo(string field)
        {
            string info = Game.Post("UserController.php", "function", "getUserInfo", "user_id", all_PlayerController.localPlayer.GetUserID());
            return ((System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(info))[field].ToString();
        }

        [Fact]
        public void BootFetchesBundlesAndContentAndCachesThem()
        {
            Game.BootUpToDate();
            string data = Application.persistentDataPath;
            string[] cached = { "AI.agm", "LocationData.agm", "Stage.agm", "Dialogues.agm", "News.agm" };
            // Waits on one combined condition because the content files, the card library and the
            // skills flag can arrive at different times. All of them must hold together before the
            // checks below read them.
            Assert.True(Game.Until(() => Array.TrueForAll(cached, f => File.Exists(Path.Combine(data, f)))
                && all_CardManager.Cardmanager.GetCardInformation("FE0001").Count > 0 && PlayerPrefs.GetString("skills") == "1"));

            // The numbers sprite bundle lies in a nested Downloads folder, apart from the content
            // files. The sprite lookup then shows that the bundle is usable, not only written to
            // disk.
            Assert.True(File.Exists(Path.Combine(data, "Downloads", "numbers", "numbers")));
            Assert.NotNull(all_SpriteLoader.SpriteLoader.GetSprite("numbers", "RedS_1"));
            Assert.Equal("1", PlayerPrefs.GetString("cards"));
            Assert.Equal("Card 0001", all_CardManager.Cardmanager.GetCardInformation("FE0001")["name"]);
            Assert.NotNull(all_SkillController.Skillcontroller.GetSkill(0));
            Assert.NotEmpty(all_GameSaveController.LoadAIData());
            Assert.NotEmpty(all_GameSaveController.GameSavemanager.GetStageData());

            // A device that writes decimals with a comma keeps the backend's dotted version.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // German culture writes decimals with a comma, so a version parsed or printed with the
            // current culture would come out as "10,5". The stored app version must still read
            // "10.5".
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // Game.ServeData rewrites versions.json for as long as the using block holds it,
                // turning the version "10" into "10.5" for the second boot.
                using (Game.ServeData("versions.json", versions => versions.Replace("\"10\"", "\"10.5\"")))
                {
                    Game.BootUpToDate();
                    Assert.Equal("10.5", PlayerPrefs.GetString("app"));
                }
            }
            finally
            {
                // Restores the previous culture even when an assertion above fails, so later tests
                // on this thread do not run with German formatting.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ANewAccountRegistersLogsInAndReachesItsTutorialWithItsCards()
        {
            Game.BootUpToDate();
            string name = NewName();
            Game.Register(name);

            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "Tutorial_Map"));
            Assert.Equal(name, all_PlayerController.localPlayer.GetUsername());
            Assert.Equal(0, all_ConnectionController.Connectioncontroller.tutorialFlag);
            // The starter set of ten cards and its single deck load after the scene change, hence
            // a second wait rather than a direct assertion.
            Assert.True(Game.Until(() => all_CardManager.Cardmanager.GetPlayersCardSet().Count == 10 && all_CardManager.Cardmanager.GetDeckInfo().Count == 1));
            // The username persisted here is what DeleteAccount is later expected to remove.
            Assert.Equal(name, PlayerPrefs.GetString("Username"));
        }

        [Fact]
        public void AnAccountSwitchesChangesAndIsDeleted()
        {
            string other = NewName();
            Game.BootUpToDate();
            Game.Register(other);
            Game.Boot();
            // Login commands are typed only once upToDate holds, so they run after the version
            // check has finished.
            Game.Until(() => all_ConnectionController.Connectioncontroller.upToDate);
            Game.Type("StartSceneManager.SetUsername " + other);
            Game.Type("StartSceneManager.SetPassword secret");
            Game.Type("StartSceneManager.SwitchLogin");
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "Tutorial_Map"));
            Assert.Equal(other, all_PlayerController.localPlayer.GetUsername());

            string renamed = NewName();
            Game.Type("all_ConnectionController.ChangeUsername " + renamed);
            Game.Type("all_ConnectionController.UpdateAvatar 7");
            Game.Type("all_ConnectionController.UpdateTutorialFlag MapTutorial1");
            Game.Type("all_ConnectionController.ResetStats");
            // These values are read from the server through UserInfo, so they show what the
            // backend stored, not what the client shows. For example, the flag name MapTutorial1
            // is stored as 2.
            Assert.Equal(renamed, UserInfo("username"));
            Assert.Equal("7", UserInfo("avatar_id"));
            Assert.Equal("2", UserInfo("tutorial_flag"));
            // ResetStats runs last and must leave the loading panel hidden.
            Assert.False(all_ConnectionController.Connectioncontroller.LoadingPanel.activeSelf);

            // No name is typed after the restart, so this login relies on what the client kept
            // from the earlier session. The tutorial flag set above makes it resume at
            // Tutorial_GameScene2 instead of the map.
            Menu.Restart();
            Game.Type("StartSceneManager.Login");
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "Tutorial_GameScene2"));
            Assert.Equal(renamed, all_PlayerController.localPlayer.GetUsername());

            // After deletion the stored username is gone, and the server answers the renamed login
            // with userNotEnabled rather than a password error.
            Game.Type("all_ConnectionController.DeleteAccount");
            Assert.False(PlayerPrefs.HasKey("Username"));
            Assert.Equal("userNotEnabled", Game.Post("UserController.php", "function", "loginUser", "username", renamed, "password", "secret"));
        }

        [Fact]
        public void SupportTicketTermsNewsletterAndErrorReportReachTheBackend()
        {
            Game.BootUpToDate();
            Game.Register(NewName());
            Game.Until(() => SceneManager.GetActiveScene().name == "Tutorial_Map");
            // The expected terms text comes from the English localization file. The support
            // command must leave the terms panel holding that exact text.
            string terms = File.ReadAllText(Path.Combine(Resources.Folder, "Localization", "en", "Terms_en.txt"));

            // Title and description are assigned directly and the category is set before the send.
            // The server's ticket list later shows that title and category.
            Game.Type("StartSceneManager.enteredTitle = Cards vanish");
            Game.Type("StartSceneManager.enteredDescription = My hand was empty after a draw.");
            Game.Type("StartSceneManager.SetCategory Gameplay");
            Game.Type("StartSceneManager.SendCustomerSuppButton");
            Assert.Equal(terms, UnityEngine.Object.FindObjectOfType<StartSceneManager>().terms_conditions.text);

            string mail = NewName() + "@example.org";
            Game.Type("all_ConnectionController.SubscribeRequest " + mail);
            // Posting the subscribed address again must answer emailExists, which shows the
            // subscription was stored.
            Assert.Equal("emailExists", Game.Post("demoMailRegister.php", "email", mail));

            // Two errors are shown together. The report sends them joined by " / " as one ticket
            // titled Error report in category Error.
            all_ConnectionController.Connectioncontroller.ShowError("Error 99: Unknown", "Error 211: Card library");
            Game.Type("Prompt.SendErrorReport");
            string tickets = Game.Post("SupportController.php", "function", "getTickets", "user_id", all_PlayerController.localPlayer.GetUserID());
            // Tickets are matched as raw JSON substrings, so these asserts also depend on the key
            // order title, category, description in the server's answer.
            Assert.Contains("\"title\":\"Cards vanish\",\"category\":\"Gameplay\"", tickets);
            Assert.Contains("\"title\":\"Error report\",\"category\":\"Error\",\"description\":\"Error 99: Unknown / Error 211: Card library", tickets);
        }

        [Fact]
        public void RegistrationAndLoginRefuseWhatTheyMust()
        {
            string taken = NewName();
            Game.BootUpToDate();
            Game.Type("StartSceneManager.Login");
            Game.Type("Registration.RegisterButton");
            // With no field filled, registration stops at the username prompt.
            Assert.Equal("Please enter a username.", Game.Prompt());

            Game.Register(taken);
            Game.Boot();
            Game.Until(() => all_ConnectionController.Connectioncontroller.upToDate);
            // The already registered name comes with a new password and a fresh address, so only
            // the duplicate username can cause the refusal.
            Game.Type("Registration.enteredUsername = " + taken);
            Game.Type("Registration.enteredPassword = other");
            Game.Type("Registration.enteredEmailAddress = " + NewName() + "@example.org");
            Game.Type("Registration.RegisterButton");
            Assert.Equal("Registration not successfully.\nUsername already in use.", Game.Prompt());

            Game.Type("StartSceneManager.SetUsername " + taken);
            Game.Type("StartSceneManager.SetPassword wrong");
            Game.Type("StartSceneManager.SwitchLogin");
            Assert.Equal("Wrong password.", Game.Prompt());
            // A wrong password keeps the client on StartScene.
            Assert.Equal("StartScene", SceneManager.GetActiveScene().name);

            // No server is started on this port here, so the boot fails. upToDate stays false and
            // the prompt starts with Error 150.
            Game.Boot("http://127.0.0.1:" + GameServer.Server.FreePort() + "/nogrid/");
            Game.Settle();
            Assert.False(all_ConnectionController.Connectioncontroller.upToDate);
            Assert.StartsWith("Error 150", Game.Prompt());

            // A backend that takes the calls and never answers: each call that times out shows
            // its time-out and no second error over it.
            System.Net.Sockets.TcpListener silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free loopback port. The listener takes connections but
            // never accepts, reads or replies, so each request waits until the client gives up.
            silent.Start();
            Game.Boot("http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/nogrid/");
            Assert.True(Game.Until(() => Game.Prompt() != null, 700));
            foreach (string call in new[] { "GetTickets", "DeleteAccount" })
            {
                BriteVel.Start.Commands.Run("all_ConnectionController." + call);
                // The expected prompt is the time-out text, then " / ", then the call's own error.
                // StartsWith also checks that the time-out comes first and that nothing replaces
                // it.
                string timedOut = WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut) + " / " + WelriBex.Errors.GetError(call == "GetTickets" ? WelriBex.ErrorCodes.ErrorTicket : WelriBex.ErrorCodes.ErrorDeleteAcc);
                Assert.True(Game.Until(() => (Game.Prompt() ?? "").StartsWith(timedOut), 700), Game.Prompt());
            }
            // Stops the silent listener before the next scenario starts its own server.
            silent.Stop();

            // A backend whose script ends its answer with a line break still refuses the login.
            using (System.Net.HttpListener answering = new System.Net.HttpListener())
            {
                // Every request to this listener is answered with -2 followed by a line break. The
                // login must still be read as a wrong password despite that trailing break.
                string url = "http://127.0.0.1:" + GameServer.Server.FreePort() + "/nogrid/";
                answering.Prefixes.Add(url);
                answering.Start();
                System.Threading.Tasks.Task.Run(async () =>
                {
                    // Serves one request after another until the listener stops at the end of the
                    // using block.
                    while (answering.IsListening)
                    {
                        System.Net.HttpListenerContext call = await answering.GetContextAsync();
                        call.Response.OutputStream.Write(System.Text.Encoding.ASCII.GetBytes("-2\n"));
                        call.Response.Close();
                    }
                });
                Game.Boot(url);
                Game.Settle();
                Game.Type("StartSceneManager.SetUsername " + taken);
                Game.Type("StartSceneManager.SetPassword wrong");
                Game.Type("StartSceneManager.SwitchLogin");
                Assert.True(Game.Until(() => Game.Prompt() == "Wrong password.", 700), Game.Prompt());
            }
        }
    }
}
