// Starts the storage and signed-link stand-in as a program: StorageServer.exe [port]
using System;
using System.Threading;

namespace StorageServer
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            var server = new StorageService(args.Length > 0 ? int.Parse(args[0]) : 8765);
            server.Start();
            Console.WriteLine("Storage stand-in listening on " + server.Prefix + " (runs until stopped)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
