using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using BriteVel.Start;
using UnityEngine;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// The game as the start runs it: the boot scene's scripts, frames through the engine
    /// stand-in, typed lines as the user's input, against the backend stand-in in this process.
    /// </summary>
    public static class Game
    {
        private static readonly HttpClient http = new HttpClient();
        private static GameServer.Server server;

        public static string ServerUrl
        {
            get
            {
                if (server == null)
                {
                    server = new GameServer.Server();
                    server.Start(0);
                }
                return server.Url + "nogrid/";
            }
        }

        /// <summary>A fresh device: no saved data, the boot scene loaded, the backend at serverUrl.</summary>
        public static void Boot(string serverUrl = null)
        {
            Environment.SetEnvironmentVariable("BRITEVEL_SERVER", serverUrl ?? ServerUrl);
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "britevel-tests", Guid.NewGuid().ToString("N"));
            Scenes.Boot();
        }

        /// <summary>Boots and waits until the content check has brought the client up to date.</summary>
        public static void BootUpToDate()
        {
            Boot();
            Assert(Until(() => all_ConnectionController.Connectioncontroller.upToDate), "the client did not get up to date");
        }

        /// <summary>One typed line, then frames until the game has settled.</summary>
        public static string Type(string line)
        {
            string answer = Commands.Run(line);
            Settle();
            return answer;
        }

        public static void Settle()
        {
            int quiet = 0;
            Engine.RunUntil(() => (quiet = Engine.Busy ? 0 : quiet + 1) > 25, 3000);
        }

        public static bool Until(Func<bool> condition, int maxFrames = 3000)
        {
            return Engine.RunUntil(condition, maxFrames);
        }

        /// <summary>A call to the backend, as another device would make it.</summary>
        public static string Post(string controller, params string[] fields)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            return http.PostAsync(ServerUrl + controller, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Registers through the registration screen and logs in as the new account.</summary>
        public static void Register(string name, string password = "secret")
        {
            Type("StartSceneManager.Login");
            Type("Registration.enteredUsername = " + name);
            Type("Registration.enteredPassword = " + password);
            Type("Registration.enteredEmailAddress = " + name + "@example.org");
            Type("Registration.RegisterButton");
        }

        /// <summary>The text the message box shows.</summary>
        public static string Prompt()
        {
            Prompt prompt = all_ConnectionController.Connectioncontroller.messageBox.GetComponent<Prompt>();
            return prompt.gameObject.activeSelf ? prompt.messageText.text : null;
        }

        private static void Assert(bool condition, string what)
        {
            if (!condition)
            {
                throw new InvalidOperationException(what);
            }
        }
    }
}
