// Stand-in for the navigation unit: runs NavigationUnitServer on 127.0.0.1 until Enter is pressed.
// Usage: NavigationUnit [port] [route table]; defaults: 8080 and navigation-unit.txt beside the exe.
using System;
using System.IO;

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
                Console.ReadLine();
            }
        }
    }
}
