using System;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start: builds the scenes, loads "Title" and runs one command a line from standard input until "quit" or
    /// the end of input.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            Scenes.Register();
            var commands = new Commands(Console.Out);
            Host.LoadScene("Title");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                if (!commands.Run(line))
                {
                    break;
                }
            }
        }
    }
}
