// Stand-in for the navigation unit: runs NavigationUnitServer on 127.0.0.1 until Enter is pressed,
// or until it is killed when it has no console input (started from a script or in the background).
// Usage: NavigationUnit [port] [route table]; defaults: 8080 and navigation-unit.txt beside the exe.
using System;
using System.IO;
using System.Threading;

namespace NavigationUnit
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string table = args.Length > 1 ? args[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "navigation-unit.txt");
            using (new NavigationUnitServer(port, NavigationUnitServer.LoadRoutes(table)))
            {
                Console.WriteLine("Navigation unit on http://127.0.0.1:" + port + "/ , Enter to stop");
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
