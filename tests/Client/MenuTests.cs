/*
 * Drives the menu scene end to end against the backend. The static Menu helpers create a fresh
 * account, take it past the tutorial and log in; MenuTests then checks the profile, avatar,
 * leaderboard, events, daily reward, friends, settings, localization and the shop countdown.
 * Commands go in through Game.Type, checks read the controllers' singletons and scene objects, and
 * backend state is read back with Game.Post and MiniJSON. Every test begins with Menu.Enter, since
 * its assertions need the menu scene loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriteVel.Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// The way into the menu scene that the menu's job tests share: a new account whose tutorial
    /// is done, logged in through the start screen as the start joins it.
    /// </summary>
    public static class Menu
    {
        public static string NewName()
        {
            // "N" formats the Guid as 32 hex digits without hyphens. The first 10 of them behind
            // "m" make an 11-character name such as "m3f9a0c12be", so every call gets an account
            // of its own.
            return "m" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>Registers a new account, marks its tutorial done and logs in again: the menu loads.</summary>
        public static string Enter()
        {
            string name = NewName();
            Game.BootUpToDate();
            Game.Register(name);
            // Registration lands the new account in the tutorial scene. The flag is set only once
            // it is there, and the login that follows is what loads the menu.
            Game.Until(() => SceneManager.GetActiveScene().name == "Tutorial_Map");
            Game.Type("all_ConnectionController.UpdateTutorialFlag MenuTutorial");
            LogIn(name);
            return name;
        }

        public static void LogIn(string name)
        {
            // Fills the start screen's fields and switches it to login, waits until MenuScene is
            // active, then calls Game.Settle before handing back.
            Game.Type("StartSceneManager.SetUsername " + name);
            Game.Type("StartSceneManager.SetPassword secret");
            Game.Type("StartSceneManager.SwitchLogin");
            Game.Until(() => SceneManager.GetActiveScene().name == "MenuScene");
            Game.Settle();
        }

        /// <summary>The app started again on the same device: its saved data stays.</summary>
        public static void Restart()
        {
            // persistentDataPath is read before Engine.Reset and set back after it, so the booted
            // app reads the saved files of the run before. Restart returns once the connection
            // controller reports upToDate, without logging in; callers do that themselves.
            string data = Application.persistentDataPath;
            Engine.Reset();
            Application.persistentDataPath = data;
            Scenes.Boot();
            Game.Until(() => all_ConnectionController.Connectioncontroller.upToDate);
            Game.Settle();
        }

        /// <summary>One field of the account as the backend holds it.</summary>
        public static string Account(string field)
        {
            // Asks the backend for the local player's info and indexes the JSON object by field. A
            // field the answer lacks throws KeyNotFoundException, so a misspelt field fails the
            // test rather than returning empty. After the avatar is set, Account("avatar_id")
            // gives "3".
            string info = Game.Post("UserController.php", "function", "getUserInfo", "user_id", all_PlayerController.localPlayer.GetUserID());
            return ((Dictionary<string, object>)MiniJSON.Json.Deserialize(info))[field].ToString();
        }

        /// <summary>A new account made by another device; its user id.</summary>
        public static string OtherAccount()
        {
            // Registers and logs in straight through the backend, not through the client, so the
            // local player's singletons stay untouched. The loginUser answer is returned as the
            // id, and the friend tests send requests with it as user_id.
            string name = NewName();
            Game.Post("registerUser.php", "username", name, "password", "secret", "email", name + "@example.org");
            return Game.Post("UserController.php", "function", "loginUser", "username", name, "password", "secret");
        }

        /// <summary>The texts of the active message boxes a script instantiated with Shop_LoadMessage or a panel.</summary>
        public static string[] Shown()
        {
            // FindObjectsOfType skips inactive objects, so only texts on active objects are
            // collected.
            return UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();
        }
    }

    /// <summary>
    /// J4 main menu, J11 friends, J12 settings, sound and localization, J13 the new-cards
    /// notification: from the menu scene, as the start joins it, against the backend stand-in.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void TheMenuShowsProfileSavesAvatarListsRanksEventsAndGivesTheDailyReward()
        {
            string name = Menu.Enter();
            // A fresh account shows zero matches, a 0% ratio and the Rank_0 sprite. The rank for
            // 1600 points is checked on the constants alone.
            menu_Profile profile = UnityEngine.Object.FindObjectOfType<menu_Profile>();
            Assert.Equal(name, profile.Username.text);
            Assert.Equal("0M 0W 0L", profile.WinLoseStats.text);
            Assert.Equal("0%", profile.WinLoseRatio.text);
            Assert.Equal("Rank_0", profile.Rank.sprite.name);
            Assert.Equal(9, all_GameConstants.GameConstants.GetRankFromPoints(1600));

            Game.Type("menu_AvatarContainer.GetAllUserCards");
            menu_AvatarContainer avatars = UnityEngine.Object.FindObjectOfType<menu_AvatarContainer>();
            // The fourth avatar under the container is chosen. Its index 3 is what the backend
            // stores as avatar_id and what names the Character/3 sprite folder.
            avatars.avatarContainer.transform.GetChild(3).GetComponent<menu_AvatarSelected>().SetAvatar();
            Game.Settle();
            Assert.Equal("3", Menu.Account("avatar_id"));
            Assert.Same(Resources.Load<Sprite>("Character/3/Default"), menu_UiController.UIController.AvatarImage[0].sprite);

            Game.Type("menu_UiController.OpenLeaderboards");
            // getPosition is one-based: the player is found at list index own - 1, and the first
            // row shows position "1" for list entry 0.
            int own = menu_RankingController.Rankingcontroller.GetUserRank().getPosition();
            Assert.Equal(name, menu_RankingController.Rankingcontroller.GetRankList(own - 1).getUser());
            Assert.Equal(menu_RankingController.Rankingcontroller.GetRankList(0).getUser(), menu_UiController.UIController.RankList[0].userNameText.text);
            Assert.Equal("1", menu_UiController.UIController.RankList[0].positionText.text);

            GameEventManager events = UnityEngine.Object.FindObjectOfType<GameEventManager>();
            // The advert window is open on entering the menu, with two events listed. OpenEvent
            // fills the target title and message.
            Assert.True(events.advertiseWindow.activeSelf);
            Assert.Equal(2, events.eventContainer.transform.childCount);
            Game.Type("menu_GameEventObject.OpenEvent");
            Assert.Equal("Event", events.targetGraphic.text);
            Assert.Equal("Weekend tournament: win three ranked matches in a row.", events.targetMessage.text);

            Game.Type("all_ConnectionController.GetDailyReward");
            // The balance is read from the backend, not the screen, so it shows what the server
            // credited.
            Assert.Equal("1050", Menu.Account("c_value"));

            // An advert marked not to be shown again stays marked when the app starts again.
            Game.Type("GameEventManager.DontShowAgain");
            // The mark must be non-empty before the restart, or the equality after it would pass
            // trivially.
            string marked = PlayerPrefs.GetString("dontAdv");
            Assert.NotEqual("", marked);
            Menu.Restart();
            // Login is typed with no name or password set, so reaching MenuScene shows that the
            // start screen kept the login across the restart.
            Game.Type("StartSceneManager.Login");
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "MenuScene"));
            Game.Settle();
            Assert.Equal(marked, PlayerPrefs.GetString("dontAdv"));
        }

        [Fact]
        public void TheDailyRewardComesOnceADayAndTheLeaderboardListsEachPlayerOnce()
        {
            Menu.Enter();
            Game.Type("all_ConnectionController.GetDailyReward");
            Game.Type("all_ConnectionController.GetDailyReward");
            // A second claim on the same day leaves the balance at 1050 and raises no prompt.
            Assert.Equal("1050", Menu.Account("c_value"));
            Assert.Null(Game.Prompt());

            Game.Type("menu_UiController.OpenLeaderboards");
            Game.Type("menu_UiController.OpenLeaderboards");
            int listed = menu_RankingController.Rankingcontroller.ranklist.Count;
            // Opening the leaderboard twice must not append the list again: the count of entries
            // equals the count of distinct user names.
            Assert.Equal(listed, menu_RankingController.Rankingcontroller.ranklist.Select(user => user.getUser()).Distinct().Count());
            List<menu_LoadRank> rows = menu_UiController.UIController.RankList;
            // The UI always has 20 rows. With 7 entries, rows 0 to 6 are active and 7 to 19
            // hidden; with 20 or more, all are active and the Skip check sees nothing.
            Assert.Equal(20, rows.Count);
            Assert.All(rows.Take(Math.Min(listed, 20)), row => Assert.True(row.gameObject.activeSelf));
            Assert.All(rows.Skip(listed), row => Assert.False(row.gameObject.activeSelf));
        }

        [Fact]
        public void FriendRequestsAreCheckedAcceptedRefusedAndUsersBlocked()
        {
            Menu.Enter();
            // Requests name this player by its public id as friend_id, while the senders are the
            // ids loginUser returned.
            string me = all_PlayerController.localPlayer.GetUserPublicID();
            string first = Menu.OtherAccount();
            string second = Menu.OtherAccount();
            Game.Post("FriendController.php", "function", "sendFriendshipRequest", "user_id", first, "friend_id", me);
            Game.Post("FriendController.php", "function", "sendFriendshipRequest", "user_id", second, "friend_id", me);

            Game.Type("all_ConnectionController.GetFriendStates");
            // GetFriendStates loads both pending requests into the friend list manager. The ids
            // are then read from the backend, so accept and refuse act on real request ids.
            Assert.Equal(2, all_ConnectionController.Connectioncontroller.GetFriendListManager().GetRequests().Count);
            string[] ids = PendingRequests();
            Game.Type("all_ConnectionController.AcceptFriendRequest " + ids[0] + " true");
            Assert.Equal("Friend request accepted.", Game.Prompt());
            Game.Type("all_ConnectionController.RefuseFriendRequest " + ids[1] + " true");
            Assert.Equal("Friend request successfully canceled.", Game.Prompt());
            // After one accept and one refuse, checkFriendRequest lists none.
            Assert.Empty(PendingRequests());

            Game.Type("all_ConnectionController.BlockUser " + second + " true");
            Assert.Equal("User successfully blocked.", Game.Prompt());
            // Once the second account is blocked, its new request is answered "error" by the
            // backend.
            Assert.Equal("error", Game.Post("FriendController.php", "function", "sendFriendshipRequest", "user_id", second, "friend_id", me));
        }

        [Fact]
        public void FriendCallsTheServerRefusesShowTheirErrors()
        {
            Menu.Enter();
            // 999 and "nobody" name no request or user, so each call's prompt begins with the
            // server's "Error 151".
            Game.Type("all_ConnectionController.AcceptFriendRequest 999 true");
            Assert.StartsWith("Error 151", Game.Prompt());
            Game.Type("all_ConnectionController.RefuseFriendRequest 999 true");
            Assert.StartsWith("Error 151", Game.Prompt());
            Game.Type("all_ConnectionController.BlockUser nobody true");
            Assert.StartsWith("Error 151", Game.Prompt());
        }

        /// <summary>The ids of the friend requests waiting for the local player, as the backend lists them.</summary>
        private static string[] PendingRequests()
        {
            string list = Game.Post("FriendController.php", "function", "checkFriendRequest", "user_id", all_PlayerController.localPlayer.GetUserID());
            // The answer must be a JSON array of objects each holding "id". An empty array gives
            // an empty result, and any other shape fails the casts.
            return ((List<object>)MiniJSON.Json.Deserialize(list)).Select(r => ((Dictionary<string, object>)r)["id"].ToString()).ToArray();
        }

        [Fact]
        public void VolumesSoundAndLanguageAreSavedInTheSettingsFileAndAppliedAfterARestart()
        {
            string name = Menu.Enter();
            Game.Type("menu_UiController.SetMusicVolume 0.3");
            Game.Type("menu_UiController.SetSoundVolume 0.7");
            Game.Type("menu_UiController.ChangeLanguage 2");
            // Each toggle flips the current state. From the fresh account's start, one press each
            // leaves music and sound off, as the saved file shows.
            Game.Type("menu_UiController.TurnMusicOnOff");
            Game.Type("menu_UiController.TurnSoundOnOff");

            // Read from the settings file, not memory, so the check covers what a restart loads.
            // ChangeLanguage index 2 comes out as German.
            SettingData saved = all_GameSaveController.GameSavemanager.LoadSettingData();
            Assert.Equal(0.3f, saved.musicVolume);
            Assert.Equal(0.7f, saved.soundVolume);
            Assert.False(saved.music);
            Assert.False(saved.sound);
            Assert.Equal(Language.German, saved.CurrentLanguage);
            // The sound volume is applied to the UI source even while sound is off. The music
            // volume is checked only later, once music plays.
            Assert.Equal(0.7f, all_SoundController.SoundController.uiSoundSource.volume);
            Assert.False(all_SoundController.SoundController.gameMusicSource.enabled);
            Assert.False(all_SoundController.SoundController.uiSoundSource.enabled);
            Assert.Equal("Ich kann gerade nichts tun.", all_LocalizationController.Localizationcontroller.GetText(0, TextType.Chat));

            // Sound is switched back on before restarting, so the restart must restore a mix:
            // music off, sound on.
            Game.Type("menu_UiController.TurnSoundOnOff");
            Assert.True(all_SoundController.SoundController.uiSoundSource.enabled);
            Menu.Restart();
            Assert.False(all_GameSettings.GameSettings.IsMusicOn());
            Assert.False(all_SoundController.SoundController.gameMusicSource.enabled);
            Assert.True(all_SoundController.SoundController.uiSoundSource.enabled);
            Assert.Equal(0.7f, all_SoundController.SoundController.uiSoundSource.volume);
            Assert.Equal(Language.German, all_LocalizationController.Localizationcontroller.GetCurrentLanguage());

            Menu.LogIn(name);
            Assert.Equal("Deutsch", menu_UiController.UIController.CurLang_Phone.text);
            Game.Type("menu_UiController.TurnMusicOnOff");
            Game.Type("all_SoundController.PlayMusic");
            // Until polls, so the music source may reach 0.3 over several frames. The saved volume
            // is still the one set before the restart.
            Assert.True(Game.Until(() => all_SoundController.SoundController.gameMusicSource.volume == 0.3f));
            Assert.Equal(0.3f, all_GameSaveController.GameSavemanager.LoadSettingData().musicVolume);
        }

        [Fact]
        public void TextsAndSpritesAreLocalizedFromTheFilesInTheChosenLanguage()
        {
            Menu.Enter();
            // Both objects start inactive so the components, the Key and spriteLoad are set before
            // activation. The texts are asserted right after SetActive(true), with no wait.
            GameObject label = new GameObject("Label");
            label.SetActive(false);
            label.AddComponent<Text>();
            label.AddComponent<all_LocalizeTextSprite>().Key = "43";
            GameObject picture = new GameObject("Picture");
            picture.SetActive(false);
            picture.AddComponent<Image>();
            all_LocalizeTextSprite sprite = picture.AddComponent<all_LocalizeTextSprite>();
            sprite.spriteLoad = true;
            sprite.Key = "title";
            label.SetActive(true);
            picture.SetActive(true);
            // Key "43" reads "English" in English. The sprite resolves to a per-language path
            // ending in the language code: title_en here, title_jp after the switch.
            Assert.Equal("English", label.GetComponent<Text>().text);
            Assert.Same(Resources.Load<Sprite>("Localization/Sprites/en/title_en"), picture.GetComponent<Image>().sprite);

            // Index 1 is Japanese. The already active label and picture change in place, along
            // with the phone label and chat text 0.
            Game.Type("menu_UiController.ChangeLanguage 1");
            Assert.Equal("英語", label.GetComponent<Text>().text);
            Assert.Same(Resources.Load<Sprite>("Localization/Sprites/jp/title_jp"), picture.GetComponent<Image>().sprite);
            Assert.Equal("日本語", menu_UiController.UIController.CurLang_Phone.text);
            Assert.Equal("今は何もできない。", all_LocalizationController.Localizationcontroller.GetText(0, TextType.Chat));

            // A text in the controller's own scene localizes as it wakes, beside the controller.
            Engine.Reset();
            // After Engine.Reset the controller and the label are loaded together by
            // LoadSceneScripts, and the callback gives the label its key. It reads "English"
            // though Japanese was chosen before the reset.
            GameObject bootLabel = new GameObject("BootLabel");
            Engine.LoadSceneScripts(new List<KeyValuePair<GameObject, Type>>
            {
                new KeyValuePair<GameObject, Type>(new GameObject("Localization"), typeof(all_LocalizationController)),
                new KeyValuePair<GameObject, Type>(bootLabel, typeof(all_LocalizeTextSprite))
            }, () => bootLabel.GetComponent<all_LocalizeTextSprite>().Key = "43");
            Assert.Equal("English", bootLabel.GetComponent<Text>().text);
        }

        [Fact]
        public void TheMenuCountsDownToTheShopsEndAndSchedulesTheNewCardsNotificationForIt()
        {
            Menu.Enter();
            // Single fails unless exactly one notification is scheduled on entry.
            UTNotifications.ScheduledNotification notification = UTNotifications.Manager.Instance.Scheduled.Single();
            Assert.Equal("NEW CARDS IN SHOP!", notification.Title);
            Assert.Equal("Check it out while it lasts.", notification.Text);
            // Seconds to the next local midnight. At 23:00:00 that is 3600, so the trigger must
            // lie in 3570 to 3630, and the shop countdown within 30 seconds of the trigger.
            int untilMidnight = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
            Assert.InRange(notification.TriggerInSeconds, untilMidnight - 30, untilMidnight + 30);
            Assert.InRange(shop_TimeCountdown.TimeCountdown.GetSecondsBetweenTNowandTargetT(), notification.TriggerInSeconds - 30, notification.TriggerInSeconds + 30);
            string left = menu_UiController.UIController.timeLeft.text;
            // The condition is never true, so Until runs its whole limit of 100, letting the
            // countdown tick before its text is compared.
            Game.Until(() => false, 100);
            Assert.NotEqual(left, menu_UiController.UIController.timeLeft.text);

            Game.Type("all_ConnectionController.GetCurrentTime");
            // Fetching the time again keeps one scheduled notification rather than adding a
            // second.
            Assert.Single(UTNotifications.Manager.Instance.Scheduled);
        }
    }
}
