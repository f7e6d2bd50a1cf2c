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

        /// <summary>
        /// Scripts that stand on an object another script's field points at, where that script
        /// looks for them (all_ConnectionController finds its Prompt on messageBox).
        /// </summary>
        private static readonly Tuple<Type, string, Type>[] Held =
        {
            Tuple.Create(typeof(all_ConnectionController), "messageBox", typeof(Prompt)),
            Tuple.Create(typeof(all_ConnectionController), "decisionBox", typeof(menu_DecisionPrompt))
        };

        /// <summary>Each scene's own scripts.</summary>
        public static readonly Dictionary<string, Type[]> Content = new Dictionary<string, Type[]>
        {
            { "StartScene", StartScene },
            { "MenuScene", new[] { typeof(menu_UiController) } }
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
            foreach (Type script in scripts)
            {
                Place(Array.IndexOf(OnCamera, script) >= 0 ? camera : new GameObject(script.Name), script);
            }
        }

        /// <summary>
        /// Adds the script with its references filled, and the scripts held on the objects they
        /// point at, before any of them wakes, as a scene loads all its objects before Awake.
        /// </summary>
        private static void Place(GameObject go, Type script)
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            Component component = Engine.AddSceneComponent(go, script);
            foreach (Tuple<Type, string, Type> held in Held)
            {
                if (held.Item1 == script)
                {
                    GameObject target = (GameObject)script.GetField(held.Item2).GetValue(component);
                    Engine.AddSceneComponent(target, held.Item3);
                }
            }
            go.SetActive(active);
        }
    }
}
