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
                Engine.AddSceneComponent(Array.IndexOf(OnCamera, script) >= 0 ? camera : new GameObject(script.Name), script);
            }
        }
    }
}
