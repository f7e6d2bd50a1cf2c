using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

        /// <summary>The Photon room server beside the backend, with the match server.</summary>
        public static string PhotonAddress { get; private set; }

        public static string ServerUrl
        {
            get
            {
                if (server == null)
                {
                    server = new GameServer.Server();
                    server.Start(0);
                    PhotonAddress = "127.0.0.1:" + server.StartRooms(0);
                }
                return server.Url + "nogrid/";
            }
        }

        /// <summary>
        /// Until it is disposed, a backend and room server of their own, whose data folder is the
        /// shipped one with one file's text edited, as a server set up with other data.
        /// </summary>
        public static IDisposable ServeData(string file, Func<string, string> edit)
        {
            string shipped = Path.Combine(AppContext.BaseDirectory, "Data");
            string folder = Path.Combine(Path.GetTempPath(), "britevel-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string data in Directory.GetFiles(shipped))
            {
                File.Copy(data, Path.Combine(folder, Path.GetFileName(data)));
            }
            File.WriteAllText(Path.Combine(folder, file), edit(File.ReadAllText(Path.Combine(shipped, file))));
            // The shared server, started first, comes back once this one is disposed.
            _ = ServerUrl;
            return new Served(folder);
        }

        private sealed class Served : IDisposable
        {
            private readonly GameServer.Server shared = server;
            private readonly string sharedPhoton = PhotonAddress;

            public Served(string folder)
            {
                server = new GameServer.Server(folder);
                server.Start(0);
                PhotonAddress = "127.0.0.1:" + server.StartRooms(0);
            }

            public void Dispose()
            {
                server.Dispose();
                server = shared;
                PhotonAddress = sharedPhoton;
            }
        }

        /// <summary>A fresh device: no saved data, the boot scene loaded, the backend at serverUrl.</summary>
        public static void Boot(string serverUrl = null)
        {
            string backend = ServerUrl;
            Environment.SetEnvironmentVariable("BRITEVEL_SERVER", serverUrl ?? backend);
            Environment.SetEnvironmentVariable("BRITEVEL_PHOTON", PhotonAddress);
            ResetStaticEvents();
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "britevel-tests", Guid.NewGuid().ToString("N"));
            Scenes.Boot();
        }

        /// <summary>
        /// As a new start of the app: no handler stays subscribed to the client's static events,
        /// which outlive Engine.Reset in this process.
        /// </summary>
        private static void ResetStaticEvents()
        {
            foreach (Type type in typeof(all_ConnectionController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && type.GetEvent(field.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) != null)
                    {
                        field.SetValue(null, null);
                    }
                }
            }
        }

        /// <summary>Boots and waits until the content check has brought the client up to date.</summary>
        public static void BootUpToDate()
        {
            Boot();
            Assert(Until(() => all_ConnectionController.Connectioncontroller.upToDate), "the client did not get up to date");
        }

        /// <summary>One typed line once the game has settled, as the start takes it, then frames until it settles again.</summary>
        public static string Type(string line)
        {
            Settle();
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

        /// <summary>A tap on an object: the pointer over it, pressed and let go.</summary>
        public static void Tap(GameObject target)
        {
            Physics.underPointer = target.GetComponent<Collider>();
            Press(true);
            Press(false);
            Settle();
        }

        /// <summary>A card dragged from one object and dropped on another.</summary>
        public static void Drag(GameObject from, GameObject to)
        {
            Physics.underPointer = from.GetComponent<Collider>();
            Press(true);
            Input.mousePosition = new Vector3(0, 200, 0);
            Engine.RunFrame();
            Physics.underPointer = to.GetComponent<Collider>();
            Press(false);
            Input.mousePosition = Vector3.zero;
            Settle();
        }

        private static void Press(bool down)
        {
            (down ? Input.MouseButtonsPressed : Input.MouseButtonsReleased).Add(0);
            if (down)
            {
                Input.MouseButtonsHeld.Add(0);
            }
            else
            {
                Input.MouseButtonsHeld.Remove(0);
            }
            Engine.RunFrame();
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
