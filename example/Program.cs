/*
 * Runs the host as a console program. The "encrypt" argument only runs Host.Encrypt and exits with
 * 0 or 1. Otherwise it starts the host with the optional --data value, prints the opening state,
 * and sends each input line to Host.Do until quit or the end of input.
 */
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "encrypt") return Host.Encrypt() ? 0 : 1;

            string data = null;
            // The loop bound leaves room for a value after each --data; if the flag appears
            // several times, the last one wins.
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--data") data = args[i + 1];
            Host.Echo = Console.WriteLine;
            Host.Start(data);
            Console.WriteLine("Fish Solitaire host. Data: " + Application.persistentDataPath);
            Console.WriteLine("Commands: tap <object> [<Method> [arg]], click <object>, swipe <dx>, key <KeyCode>, wait <s>, show, quit");
            Console.WriteLine(Host.Flush());
            Console.WriteLine(Host.Summary());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                Console.WriteLine("> " + line);
                Console.WriteLine(Host.Do(line));
            }
            return 0;
        }
    }
}
