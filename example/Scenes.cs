using System;
using System.Collections.Generic;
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

        /// <summary>Each scene's own scripts.</summary>
        public static readonly Dictionary<string, Type[]> Content = new Dictionary<string, Type[]>
        {
            { "StartScene", StartScene },
            { "MenuScene", new[] { typeof(menu_UiController), typeof(menu_ConversationController), typeof(all_MapController), typeof(shop_TimeCountdown),
                typeof(deck_DeckBuilderController), typeof(deck_CardInfoController), typeof(deck_UIControllerN), typeof(deck_UIController), typeof(deck_LoadNumbers),
                typeof(Shop_UIController), typeof(Shop_InfoController), typeof(menu_Profile), typeof(GameEventManager) } },
            { "GameScene", new[] { typeof(match_UiController), typeof(match_GameLogic), typeof(match_GameStateMachine), typeof(match_FieldController),
                typeof(match_UiDeck), typeof(match_EffectsController), typeof(match_PromptController), typeof(match_EnemyActionPopup),
                typeof(match_SkillInfoPopup), typeof(ShockwaveController), typeof(all_TouchController), typeof(match_UiTutorialPanel),
                typeof(match_UiInfoBar), typeof(match_QuantumController), typeof(match_GameOverController) } }
        };

        /// <summary>
        /// The objects each scene holds that scripts find by name; each can be tapped and has as
        /// many children as a blank scene's arrays have entries.
        /// </summary>
        public static readonly Dictionary<string, string[]> Named = new Dictionary<string, string[]>
        {
            { "GameScene", new[] { "PlayerDeckText", "DrawEnemyPositions", "DrawEnemyEndPositions", "PlayerProfile", "EnemyProfile",
                "PlayerAvatarPosition", "EnemyAvatarPosition", "UnstoppablePositions" } }
        };

        /// <summary>Loads the boot scene and lets every later scene load its scripts.</summary>
        public static void Boot()
        {
            Engine.BuildScene = Build;
            Build("StartScene");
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
            Engine.LoadSceneScripts(objects);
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
            all_MapController map = UnityEngine.Object.FindObjectOfType<all_MapController>();
            if (scene == "MenuScene" && map != null)
            {
                SetUpMenu(map);
            }
            ObjPoolManager pool = UnityEngine.Object.FindObjectOfType<ObjPoolManager>();
            if (scene == "StartScene" && pool != null)
            {
                FillPool(pool);
            }
        }

        /// <summary>
        /// What a match scene holds for its field: four rows, each a card container with the area
        /// it takes; the avatars the interface points at, which are the avatar positions that
        /// skills find by name; the enemy's profile, on which attacks on the enemy are dropped.
        /// </summary>
        private static void SetUpField(match_FieldController field, match_UiController ui)
        {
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
        /// What the menu scene sets in its inspector that the scripts count on: the profile panel
        /// shows the local player, the news panel waits for its request as long as a web request
        /// may take, and a map marker holds its three parts (the button's image second, the
        /// cleared mark third).
        /// </summary>
        private static void SetUpMenu(all_MapController map)
        {
            UnityEngine.Object.FindObjectOfType<menu_Profile>().Player = true;
            UnityEngine.Object.FindObjectOfType<GameEventManager>().timeOut = 10f;
            map.Level_gmobj.transform.GetChild(2);
        }

        /// <summary>One of the field's four rows, each a card container of its own with the area it takes.</summary>
        private static BfCardContainer Row(AreaType area)
        {
            BfCardContainer row = (BfCardContainer)Engine.CreateSceneObject(typeof(BfCardContainer));
            row.areaType = area;
            return row;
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
