/*
 * Shows timed chat bubbles for the local player and the opponent during a match. SetPlayerChat and
 * SendChat turn a numeric chat key into localized text and pick an avatar emotion from the same
 * key. They then start a two-second coroutine that shows the bubble, hides it and resets the
 * avatar to Default. The playerChatCalled and enemyChatCalled flags are false while that timer
 * runs, so a new message in that window replaces the text and avatar without extending the
 * display. The static enemyMuted flag drops incoming enemy chat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class match_Chat : MonoBehaviour {

    public GameObject playerChat;
    public GameObject playerChatWheel;
    public GameObject enemyChat;

    public Text playerText;
    public Text enemyText;

    public Image playerAvatarBG;
    public Image enemyAvatarBG;
    public Image playerAvatar;
    public Image enemyAvatar;

    private Sprite playerOrigAvatar;
    private Sprite enemyOrigAvatar;

    private bool playerChatCalled;
    private bool enemyChatCalled;

    /// <summary>
    /// Static, so it outlives this component; Start sets it back to false whenever a new instance
    /// starts.
    /// </summary>
    public static bool enemyMuted;

    public GameObject messageBox;

    static Dictionary<string, int> pq;

    // Use this for initialization
    void Start() {
        // Both flags start true so the first message from each side can start its bubble
        // coroutine.
        playerChatCalled = true;
        enemyChatCalled = true;
        enemyMuted = false;

        if (all_ConnectionController.Connectioncontroller.IsClient()) {

        }

        playerOrigAvatar = all_PlayerController.localPlayer.GetAvatar(AvatarSpriteEmotions.Default);
    }

    public void EnemyTaunt(string value) {
        if (enemyChatCalled) {
        }
    }

    // Method to set the enemy's chatbox when they're chatting
    public void SendChat(String value) {
        if (!enemyMuted) {

            // Keys above 99 go through GetText with 100 subtracted, so "102" reads chat entry 2;
            // smaller keys use the per-language getters. A non-numeric string makes
            // Convert.ToInt32 throw FormatException.
            if (Convert.ToInt32(value) > 99) {
                enemyText.text = all_LocalizationController.Localizationcontroller.GetText(Convert.ToInt32(value) - 100, TextType.Chat);

                // Else, it's chat. Display based on language.
            } else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English) {
                enemyText.text = all_LocalizationController.Localizationcontroller.GetEnText(Convert.ToInt32(value));
            } else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese) {
                enemyText.text = all_LocalizationController.Localizationcontroller.GetJpText(Convert.ToInt32(value));
            } else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.German) {
                enemyText.text = all_LocalizationController.Localizationcontroller.GetDeText(Convert.ToInt32(value));
            }

            // Change the enemy's avatar according to their chat
            ChangeAvatarEmotion(LocalizeKeyToEmotion(value), true);
            // While a bubble is already open, the text and avatar still change but no second timer
            // starts, so the bubble closes two seconds after the first message.
            if (enemyChatCalled) {
                StartCoroutine(EnemyChatCall());
            }
            
        }

    }

    public void SetPlayerChat(all_LocalizeTextSprite Localize) {

        // The key is used twice: parsed to an int for the text lookup, but matched as the raw
        // string for the emotion, so "36" and "036" fetch the same text yet only "036" maps to
        // Happy.
        string currentText = Localize.GetKey();

        // Set chat by language
        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English) {
            // Languages other than English, Japanese and German leave playerText unchanged.
            playerText.text = all_LocalizationController.Localizationcontroller.GetEnText(Convert.ToInt32(currentText));
        } else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese) {
            playerText.text = all_LocalizationController.Localizationcontroller.GetJpText(Convert.ToInt32(currentText));
        }

         else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.German) {
            playerText.text = all_LocalizationController.Localizationcontroller.GetDeText(Convert.ToInt32(currentText));
        }

        // Change the player's avatar according to their chat
        ChangeAvatarEmotion(LocalizeKeyToEmotion(currentText), false);
        if (playerChatCalled) {
            StartCoroutine(PlayerChatCall());
        }

        // Player taunt
        EnemyTaunt(currentText);
        
    }

    /// <summary>
    /// Enemy selects which avatar Image changes and which player's sprite set supplies the emotion.
    /// </summary>
    void ChangeAvatarEmotion(AvatarSpriteEmotions emotion, bool Enemy = false) {

        if (!Enemy) {
            playerAvatar.sprite = all_PlayerController.localPlayer.GetAvatar(emotion);
        }
        else {
            enemyAvatar.sprite = all_PlayerController.opponentPlayer.GetAvatar(emotion);
        }
       
    }

    IEnumerator PlayerChatCall() {
        playerChatCalled = false;
        playerChat.SetActive(true);
        yield return new WaitForSeconds(2f);
        // Unity's == null is also true for a destroyed Image, so the reset is skipped if the
        // avatar was destroyed during the wait.
        if (playerAvatar != null) {
            playerAvatar.sprite = all_PlayerController.localPlayer.GetAvatar(AvatarSpriteEmotions.Default);
        }
        playerChat.SetActive(false);
        playerChatCalled = true;
    }

    IEnumerator EnemyChatCall() {
        enemyChatCalled = false;
        enemyChat.SetActive(true);
        yield return new WaitForSeconds(2f);
        if (enemyAvatar != null) {
            enemyAvatar.sprite = all_PlayerController.opponentPlayer.GetAvatar(AvatarSpriteEmotions.Default);
        }
        enemyChat.SetActive(false);
        enemyChatCalled = true;
    }

    AvatarSpriteEmotions LocalizeKeyToEmotion(string key) {

        // Exact string comparison: only these four keys change the emotion, and every other key,
        // including other spellings of the same numbers, gives Default.
        switch (key) {

            case "036":
                return AvatarSpriteEmotions.Happy;

            case "037":
                return AvatarSpriteEmotions.Sad;

            case "038":
                return AvatarSpriteEmotions.Happy;

            case "039":
                return AvatarSpriteEmotions.Mad;

            default:
                return AvatarSpriteEmotions.Default;
        }

    }

    // call the chatbox in match
    public void OpenChatbox() {
        messageBox.SetActive(true);
    }

    public void CloseChatbox() {

    messageBox.SetActive(false);
    }

    // Shows a chat/text when the player doesn't have a valid action. Uses
    // Chat ID's 100, 101, and 102
    public void ShowNoActionText() {
        // Random.Range with int arguments excludes the upper bound, so keyValue is 100, 101 or
        // 102, and GetText receives 0, 1 or 2.
        int keyValue = UnityEngine.Random.Range(0, 3) + 100;
        // Unlike SetPlayerChat, the coroutine below starts without checking playerChatCalled, so
        // it runs its own two-second timer even if a bubble is already open.
        playerText.text = all_LocalizationController.Localizationcontroller.GetText(Convert.ToInt32(keyValue) - 100, TextType.Chat);
        // This opens the player bubble, which closes itself after two seconds.
        StartCoroutine(PlayerChatCall());
    }

}
