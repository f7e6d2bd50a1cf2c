using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BriteVel.Start
{
    /// <summary>
    /// The scripts each scene holds, one object each, as the player finds them when the scene
    /// loads. Scenes themselves (layout, prefabs, art) are not written; a script that a scene's
    /// other objects fetch through Camera.main stands on the main camera.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The boot scene: the persistent singletons first, then the start screen.</summary>
        public static readonly Type[] StartScene =
        {
            typeof(all_GameSettings), typeof(all_GameConstants), typeof(all_GameSaveController), typeof(all_SoundController),
            typeof(all_LocalizationController), typeof(all_SpriteLoader), typeof(all_FactionController), typeof(all_CardManager),
            typeof(all_PlayerController), typeof(all_SceneController), typeof(AssetBundleManager), typeof(AssetBundleHelper),
            typeof(all_ConnectionController), typeof(all_StageDataController), typeof(all_SkillController),
            typeof(deck_CardMasterController), typeof(menu_RankingController), typeof(Shop_ShopManager),
            typeof(all_TezukaEventController), typeof(all_PushNotificationController), typeof(ObjPoolManager),
            typeof(StartSceneManager)
        };

        /// <summary>Scripts that the others reach through Camera.main, so they stand on the main camera.</summary>
        private static readonly Type[] OnCamera = { typeof(menu_UiController), typeof(match_UiController) };

        /// <summary>
        /// The scripts of both tutorial battle scenes, which differ only in their tasks; the hand
        /// cards and the touch controller reach the match interface on the main camera, which
        /// takes its fonts from the deck panel.
        /// </summary>
        private static readonly Type[] TutorialBattle = { typeof(Tutorial_BattleManager), typeof(Tutorial_FieldController), typeof(Tutorial_TurnController),
            typeof(all_TouchController), typeof(UnityEngine.EventSystems.EventSystem), typeof(match_SkillInfoPopup), typeof(match_UiController), typeof(match_UiDeck) };

        /// <summary>Each scene's own scripts.</summary>
        public static readonly Dictionary<string, Type[]> Content = new Dictionary<string, Type[]>
        {
            { "StartScene", StartScene },
            { "GameScenePCVer", new[] { typeof(match_UiController), typeof(match_GameLogic), typeof(match_GameStateMachine), typeof(match_FieldController),
                typeof(match_EffectsController), typeof(match_PromptController), typeof(match_EnemyActionPopup), typeof(match_Chat),
                typeof(match_SkillInfoPopup), typeof(ShockwaveController), typeof(all_TouchController), typeof(match_UiTutorialPanel),
                typeof(match_UiInfoBar), typeof(match_QuantumController), typeof(match_GameOverController) } },
            { "MenuScene", new[] { typeof(menu_UiController), typeof(menu_ConversationController), typeof(all_MapController), typeof(shop_TimeCountdown),
                typeof(deck_DeckBuilderController), typeof(deck_CardInfoController), typeof(deck_UIControllerN), typeof(deck_UIController), typeof(deck_LoadNumbers),
                typeof(Shop_UIController), typeof(Shop_InfoController), typeof(menu_Profile), typeof(GameEventManager) } },
            { "GameScene", new[] { typeof(match_UiController), typeof(match_GameLogic), typeof(match_GameStateMachine), typeof(match_FieldController),
                typeof(match_UiDeck), typeof(match_EffectsController), typeof(match_PromptController), typeof(match_EnemyActionPopup), typeof(match_Chat),
                typeof(match_SkillInfoPopup), typeof(ShockwaveController), typeof(all_TouchController), typeof(match_UiTutorialPanel),
                typeof(match_UiInfoBar), typeof(match_QuantumController), typeof(match_GameOverController), typeof(match_OpenChatMenu) } },
            { "Tutorial_Map", new[] { typeof(menu_UiController), typeof(menu_ConversationController), typeof(all_MapController), typeof(tutorial_ConversationController),
                typeof(all_TouchController), typeof(shop_TimeCountdown), typeof(MapTutorial), typeof(tutorial_MapController) } },
            { "Tutorial_GameScene", TutorialBattle },
            { "Tutorial_GameScene2", TutorialBattle }
        };

        /// <summary>
        /// The objects each scene holds that scripts find by name; each can be tapped and has as
        /// many children as a blank scene's arrays have entries.
        /// </summary>
        public static readonly Dictionary<string, string[]> Named = new Dictionary<string, string[]>
        {
            { "GameScenePCVer", new[] { "PlayerDeckText", "DrawEnemyPositions", "DrawEnemyEndPositions", "PlayerProfile", "EnemyProfile",
                "PlayerAvatarPosition", "EnemyAvatarPosition", "UnstoppablePositions" } },
            { "GameScene", new[] { "PlayerDeckText", "DrawEnemyPositions", "DrawEnemyEndPositions", "PlayerProfile", "EnemyProfile",
                "PlayerAvatarPosition", "EnemyAvatarPosition", "UnstoppablePositions" } }
        };

        /// <summary>The kiosk build's boot scene is loaded (see Kiosk).</summary>
        private static bool kiosk;

        /// <summary>Loads the boot scene and lets every later scene load its scripts.</summary>
        public static void Boot()
        {
            kiosk = false;
            Engine.BuildScene = Build;
            Build("StartScene");
        }

        /// <summary>
        /// The kiosk build's boot scene (the start's --kiosk option), set before its scripts start:
        /// the connection controller's inspector turns animeExpo on and points comicExpo at the
        /// ComicExpoMain on its own object, where the deck buttons look for it; the scene holds the
        /// deck panel, each time it loads.
        /// </summary>
        public static void Kiosk()
        {
            all_ConnectionController controller = all_ConnectionController.Connectioncontroller;
            controller.animeExpo = true;
            controller.comicExpo = controller.GetComponent<ComicExpoMain>();
            kiosk = true;
            DeckPanel();
        }

        /// <summary>
        /// The kiosk's deck panel, on the start screen's canvas: a button for each of the four
        /// decks, the first one selected.
        /// </summary>
        private static void DeckPanel()
        {
            GameObject holder = Engine.CreateBlankObject("DeckPanel");
            holder.transform.SetParent(new GameObject("Canvas").transform, false);
            match_UiDeck panel = (match_UiDeck)Engine.AddSceneComponent(holder, typeof(match_UiDeck));
            DeckType[] decks = { DeckType.Juggernaut, DeckType.Strategem, DeckType.Gear, DeckType.Sabotage };
            panel.deckSelection = new match_UiDeckSelection[decks.Length];
            for (int i = 0; i < decks.Length; i++)
            {
                GameObject button = Engine.CreateBlankObject(decks[i] + "Deck");
                button.transform.SetParent(panel.transform, false);
                panel.deckSelection[i] = (match_UiDeckSelection)Engine.AddSceneComponent(button, typeof(match_UiDeckSelection));
                panel.deckSelection[i].target = decks[i];
            }
            panel.selectedDeck = panel.deckSelection[0];
        }

        private static void Build(string scene)
        {
            Console.WriteLine("[scene " + scene + "]");
            Type[] scripts;
            if (!Content.TryGetValue(scene, out scripts))
            {
                scripts = new Type[0];
            }
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            List<KeyValuePair<GameObject, Type>> objects = new List<KeyValuePair<GameObject, Type>>();
            foreach (Type script in scripts)
            {
                objects.Add(new KeyValuePair<GameObject, Type>(Array.IndexOf(OnCamera, script) >= 0 ? camera : new GameObject(script.Name), script));
            }
            Engine.LoadSceneScripts(objects, () => Inspector(scene, objects));
            if (scene == "StartScene" && kiosk)
            {
                DeckPanel();
            }
            string[] names;
            if (Named.TryGetValue(scene, out names))
            {
                foreach (string name in names)
                {
                    GameObject named = new GameObject(name);
                    named.AddComponent<BoxCollider>();
                    for (int i = 0; i < Engine.BlankArrayLength; i++)
                    {
                        new GameObject(name + i).transform.SetParent(named.transform, false);
                    }
                }
            }
            match_FieldController field = UnityEngine.Object.FindObjectOfType<match_FieldController>();
            if (field != null)
            {
                SetUpField(field, camera.GetComponent<match_UiController>());
                SetUpGameOver(UnityEngine.Object.FindObjectOfType<match_GameOverController>());
            }
            match_OpenChatMenu chatButton = UnityEngine.Object.FindObjectOfType<match_OpenChatMenu>();
            if (chatButton != null)
            {
                SetUpChatMenu(chatButton.Chat);
            }
            Tutorial_FieldController board = UnityEngine.Object.FindObjectOfType<Tutorial_FieldController>();
            if (board != null)
            {
                SetUpTutorialField(board);
            }
            if (scene == "Tutorial_Map")
            {
                SetUpTutorialMap(UnityEngine.Object.FindObjectOfType<all_MapController>(), UnityEngine.Object.FindObjectOfType<tutorial_ConversationController>());
            }
            // This scene's own manager: a boot scene loaded again holds a new one beside the kept one.
            GameObject pool = objects.Find(o => o.Value == typeof(ObjPoolManager)).Key;
            if (scene == "StartScene" && pool != null)
            {
                FillPool(pool.GetComponent<ObjPoolManager>());
                HandCard(UnityEngine.Object.FindObjectOfType<all_CardManager>());
            }
        }

        /// <summary>
        /// What a match scene holds for its field: four rows, each a card container with the area
        /// it takes; the avatars the interface points at, which are the avatar positions that
        /// skills find by name; the enemy's profile, on which attacks on the enemy are dropped; the
        /// marker that a skill card's drag moves to its target, a plain picture.
        /// </summary>
        private static void SetUpField(match_FieldController field, match_UiController ui)
        {
            ui.targettingMarker = new GameObject("targettingMarker");
            ui.targettingMarker.SetActive(false);
            field.enemyAttackerLine = Row(AreaType.AttackerArea);
            field.enemySupporterLine = Row(AreaType.SupporterArea);
            field.playerAttackerLine = Row(AreaType.AttackerArea);
            field.playerSupporterLine = Row(AreaType.SupporterArea);
            ui.playerAvatar = GameObject.Find("PlayerAvatarPosition").transform;
            ui.enemyAvatar = GameObject.Find("EnemyAvatarPosition").transform;
            GameObject.Find("EnemyProfile").AddComponent<match_UiActionTarget>().target = UiTarget.EnemyHP;
        }

        /// <summary>
        /// The game-over screen's point digits stand in a row of its points panel, the panel that
        /// a match without points hides.
        /// </summary>
        private static void SetUpGameOver(match_GameOverController gameOver)
        {
            Transform row = new GameObject("Points").transform;
            row.SetParent(new GameObject("PointsPanel").transform, false);
            row.parent.SetParent(gameOver.transform, false);
            foreach (UnityEngine.UI.Image digit in gameOver.currentPointsImages)
            {
                digit.transform.SetParent(row, false);
            }
        }

        /// <summary>
        /// What a scene's inspectors set that its scripts count on as they wake: the deck builder's
        /// card panel holds its pages; in the menu, the profile panel shows the local player, the
        /// news panel waits for its request as long as a web request may take, a map marker holds
        /// its three parts (the button's image second, the cleared mark third), and the shop opens
        /// its card pack prefab.
        /// </summary>
        private static void Inspector(string scene, List<KeyValuePair<GameObject, Type>> objects)
        {
            GameObject deckBuilder = objects.Find(o => o.Value == typeof(deck_UIController)).Key;
            if (deckBuilder != null)
            {
                Pages(deckBuilder);
            }
            if (scene == "MenuScene")
            {
                UnityEngine.Object.FindObjectOfType<menu_Profile>().Player = true;
                UnityEngine.Object.FindObjectOfType<GameEventManager>().timeOut = 10f;
                UnityEngine.Object.FindObjectOfType<all_MapController>().Level_gmobj.transform.GetChild(2);
                CardPack(objects.Find(o => o.Value == typeof(Shop_UIController)).Key.transform);
            }
        }

        /// <summary>
        /// The tutorial map's marker holds its three parts, as in the menu. The shop and the deck
        /// builder that its tutorial opens are prefabs holding their scripts: kept under an
        /// inactive object, the scripts run only in the copies the tutorial makes. The map
        /// tutorial's script stands on the object its conversations look for, and they play at
        /// the pace the inspector sets: the box open in half a second, a character sliding in at
        /// ten units a second, 25 letters a second.
        /// </summary>
        private static void SetUpTutorialMap(all_MapController map, tutorial_ConversationController tutorial)
        {
            map.Level_gmobj.transform.GetChild(2);
            tutorial.boxShowingSpeed = 4f;
            tutorial.charShowingSpeed = 10f;
            tutorial.textSpeed = 5f;
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            Prefab(tutorial.shopTutorialPrefab, prefabs, typeof(ShopTutorial), typeof(Shop_UIController), typeof(Shop_InfoController));
            CardPack(tutorial.shopTutorialPrefab.transform);
            Prefab(tutorial.deckTutorialPrefab, prefabs, typeof(DeckbuilderTutorial), typeof(deck_DeckBuilderController), typeof(deck_CardInfoController),
                typeof(deck_UIControllerN), typeof(deck_UIController), typeof(deck_LoadNumbers));
            Pages(tutorial.deckTutorialPrefab);
            UnityEngine.Object.FindObjectOfType<MapTutorial>().name = "MapTutorial1";
        }

        /// <summary>The deck builder's card panel holds the fifteen pages deck_UIController takes from it.</summary>
        private static void Pages(GameObject deckBuilder)
        {
            deckBuilder.transform.Find("CardPanel").GetChild(14);
        }

        /// <summary>
        /// The card pack prefab the shop opens (Shop_UIController.CardPack), kept with the shop
        /// under an inactive object: its opening script, which closes the pack itself at the end,
        /// and its tear pieces, active with their scripts off until the opening turns them on.
        /// </summary>
        private static void CardPack(Transform shop)
        {
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.transform.SetParent(shop, false);
            prefabs.SetActive(false);
            GameObject pack = shop.Find("CardPack").gameObject;
            pack.transform.SetParent(prefabs.transform, false);
            ((ShowAndMoveCards)Engine.AddSceneComponent(pack, typeof(ShowAndMoveCards))).Pack = pack;
            foreach (MoveHorizontal piece in pack.GetComponentsInChildren<MoveHorizontal>(true))
            {
                piece.enabled = false;
                piece.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The chat menu's entries, in its message box: the four lines whose keys set the avatar's
        /// face, then the mute entry.
        /// </summary>
        private static void SetUpChatMenu(match_Chat chat)
        {
            foreach (string key in new[] { "036", "037", "038", "039", "048" })
            {
                GameObject entry = Engine.CreateBlankObject("Chat" + key);
                entry.transform.SetParent(chat.messageBox.transform, false);
                match_SendMessage message = (match_SendMessage)Engine.AddSceneComponent(entry, typeof(match_SendMessage));
                message.Localize.Key = key;
                message.ChatMute = key == "048";
            }
        }

        /// <summary>A prefab's scripts, filled in as a scene's are, under the inactive object.</summary>
        private static void Prefab(GameObject prefab, GameObject prefabs, params Type[] scripts)
        {
            prefab.transform.SetParent(prefabs.transform, false);
            Engine.LoadSceneScripts(scripts.Select(script => new KeyValuePair<GameObject, Type>(prefab, script)).ToList());
        }

        /// <summary>
        /// What a tutorial battle holds for its board: nine fields, the player's card dropped on
        /// field 7 (task target 1) and the skill used on the long-range unit's field 8 (target 5);
        /// a skill slot (target 2) and the enemy's; the hand's unit and skill cards (targets 1, 2);
        /// the mortar card's prefab (kept under an inactive object, as on the tutorial map), whose
        /// card shows its info when tapped (target 3) and is dragged to be used (5). The fields
        /// stand where the camera is (the board's layout is not written), so a drop is over each
        /// of them and the one whose task the step waits for takes it. A touch becomes a drag once
        /// it has moved.
        /// </summary>
        private static void SetUpTutorialField(Tutorial_FieldController board)
        {
            all_TouchController.TouchController.offsetTillStartDragging = 20;
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            board.tutorialMortarSkillCardPrefab.transform.SetParent(prefabs.transform, false);
            Tutorial_CardSkill mortar = board.tutorialMortarSkillCardPrefab.GetComponent<Tutorial_CardSkill>();
            mortar.task = mortar.gameObject.AddComponent<TaskItem>();
            mortar.task.targetID = 3;
            mortar.targetID.Add(5);
            for (int i = 0; i < 9; i++)
            {
                board.tutorialGameFields.Add(TutorialField("Field" + i, i == 7 ? 1 : i == 8 ? 5 : 0));
            }
            board.listOfSkillFields.Add(TutorialField("SkillField", 2));
            board.listOfEnemySkillFields.Add(TutorialField("EnemySkillField", 0));
            for (int target = 1; target <= 2; target++)
            {
                ((Tutorial_CardHand)Engine.AddSceneComponent(new GameObject("HandCard" + target), typeof(Tutorial_CardHand))).targetID = target;
            }
        }

        /// <summary>A board field in the attackers' area, holding the task item of its target (0: none).</summary>
        private static Tutorial_GameField TutorialField(string name, int target)
        {
            Tutorial_GameField field = (Tutorial_GameField)Engine.AddSceneComponent(new GameObject(name), typeof(Tutorial_GameField));
            field.fieldType = AreaType.AttackerArea;
            if (target != 0)
            {
                field.gameObject.AddComponent<TaskItem>().targetID = target;
            }
            return field;
        }

        /// <summary>
        /// One of the field's four rows, each a card container of its own with the area it takes:
        /// a plain object holding its script and the collider a drop lands on, so that it answers
        /// to no other script.
        /// </summary>
        private static BfCardContainer Row(AreaType area)
        {
            GameObject plain = new GameObject(typeof(BfCardContainer).Name);
            plain.AddComponent<BoxCollider>();
            BfCardContainer row = (BfCardContainer)Engine.AddSceneComponent(plain, typeof(BfCardContainer));
            row.areaType = area;
            return row;
        }

        /// <summary>
        /// The card manager's hand card prefab, kept under its inactive object: a plain card holding
        /// its script, the collider it is touched by and its layer orderer, so that a hand card
        /// answers to no battlefield card's script.
        /// </summary>
        private static void HandCard(all_CardManager cards)
        {
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.transform.SetParent(cards.transform, false);
            prefabs.SetActive(false);
            GameObject card = new GameObject("HandCard");
            card.transform.SetParent(prefabs.transform, false);
            card.AddComponent<BoxCollider>();
            Engine.AddSceneComponent(card, typeof(LayerOrderer));
            Engine.AddSceneComponent(card, typeof(DrawCardAnim));
            Engine.AddSceneComponent(card, typeof(match_CardHand));
            cards.handCardPrefab = card;
        }

        /// <summary>
        /// The boot scene's pool list: an entry for each ObjectType, whose prefab's PoolObject
        /// carries that type, as ObjPoolManager keys the pools by it; the leaderboard's twenty rows
        /// wait in theirs, as the menu takes them from it.
        /// </summary>
        private static void FillPool(ObjPoolManager pool)
        {
            foreach (ObjectType type in Enum.GetValues(typeof(ObjectType)))
            {
                if (type != ObjectType.Invalid)
                {
                    GameObject prefab = Resources.Load<GameObject>("Pool/" + type);
                    prefab.GetComponent<PoolObject>().objectType = type;
                    pool.objectsToPool.Add(new ObjectEntry { prefab = prefab, count = type == ObjectType.Ranking ? 20 : 0 });
                }
            }
        }
    }
}
