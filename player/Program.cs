using System;
using UnityEngine;

namespace Player
{
    // The program's start: builds the scenes, loads the splash and runs the typed commands.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.pingAddress = "127.0.0.1";
            Scenes.Register();
            Application.LoadLevel("Splash");
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!Commands.Run(line))
                    {
                        break;
                    }
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException)
                {
                    Console.WriteLine(e.Message);
                }
                catch (Exception e)
                {
                    // As Unity logs a script's exception and goes on.
                    Console.WriteLine("[error] " + e);
                }
            }
            return 0;
        }
    }
}
