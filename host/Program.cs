// Host: the start program; parses the options, builds the scene, then runs the typed commands from stdin.
using System;
using System.Text;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // UTF-8 output so that non-ASCII item names and captions printed by the session come
            // out intact.
            Console.OutputEncoding = Encoding.UTF8;
            HostOptions o;
            // Bad options print the message and usage, then exit with code 2 without building a
            // scene.
            try { o = HostOptions.Parse(args); }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.Error.WriteLine(e.Message + "\nusage: host [--scene game|factory] [--seed N] [--data DIR] [--log]");
                return 2;
            }
            using var session = new Session(o);
            Console.Write(session.Screen());
            string line;
            // Runs until end of input or "quit"/"exit", which are matched after trimming and
            // lower-casing; Execute still gets the raw line.
            while ((line = Console.ReadLine()) != null)
            {
                var cmd = line.Trim().ToLowerInvariant();
                if (cmd == "quit" || cmd == "exit") break;
                Console.Write(session.Execute(line));
            }
            return 0;
        }
    }
}
