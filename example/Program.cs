using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace BriteVel.Start
{
    /// <summary>
    /// The start: plays the Unity player's part and no more. It loads the boot scene, runs frames
    /// in real time and takes each typed line as the user's input once the game has settled (no
    /// web request or scene load under way). "quit" ends, as does Application.Quit. The option
    /// --kiosk boots the kiosk build's scene (Scenes.Kiosk).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
            bool inputClosed = false;
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    typed.Enqueue(line);
                }
                inputClosed = true;
            });
            reader.IsBackground = true;
            reader.Start();

            Scenes.Boot();
            if (Array.IndexOf(args, "--kiosk") >= 0)
            {
                Scenes.Kiosk();
            }
            int quietFrames = 0;
            while (!Application.QuitRequested)
            {
                Engine.RunFrame();
                Thread.Sleep((int)(Engine.FrameStep * 1000));
                quietFrames = Engine.Busy ? 0 : quietFrames + 1;
                string line;
                if (quietFrames < 25 || !typed.TryPeek(out line))
                {
                    if (inputClosed && typed.IsEmpty && quietFrames >= 25)
                    {
                        break;
                    }
                    continue;
                }
                typed.TryDequeue(out line);
                quietFrames = 0;
                if (line.Trim() == "quit")
                {
                    break;
                }
                if (line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + Commands.Run(line));
                }
            }
        }
    }
}
