/*
 * Reads a storage address and a command from the arguments and writes the address into the machine
 * registry under the product root. Then it configures the services, makes one ContentService call
 * and prints its result. Exit code 0 means the call was made, and 1 means a usage error or an
 * unknown command.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCADM.WebServices.Clients;
using Autodesk.AutoCADM.WebServices.Clients.Nitrogen;
using Autodesk.AutoCADM.WebServices.ContentService;
using Microsoft.Win32;

namespace ContentExample
{
    /// <summary>
    /// Does the host's part for the cloud-content client: writes the storage address, given by
    /// --server &lt;url&gt; or the STORAGE_URL environment variable, where ServiceConfigurator reads
    /// it, configures the services, and makes the one ContentService call the command line names.
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            bool option = args.Length > 1 && args[0] == "--server";
            string url = option ? args[1] : Environment.GetEnvironmentVariable("STORAGE_URL");
            string[] command = option ? args.Skip(2).ToArray() : args;
            if (String.IsNullOrEmpty(url) || command.Length == 0)
            {
                Console.Error.WriteLine("usage: ContentExample.exe [--server <url>] upload <file> <name> | list | get <name>"
                    + " | download <name> <file> | delete <name> | exchange <url> <file> | fetch <url> <file>");
                return 1;
            }

            // The product root without its ":NNN" locale suffix, as ServiceConfigurator.GetServiceURL reads it.
            string root = HostApplicationServices.Current.MachineRegistryProductRootKey.Split(':')[0];
            // CreateSubKey opens the key if it exists and creates it otherwise, so running again
            // just overwrites the value.
            using (var key = Registry.LocalMachine.CreateSubKey(root + "\\Applications\\AcCloudRender"))
            {
                // The value name follows the server kind WSUtils reports, so only the production
                // or the staging address is set on each run.
                key.SetValue(WSUtils.GetServer() == WSUtils.Server.Production ? "NITROGENPRODURL" : "NITROGENSTAGINGURL", url);
            }
            // Configure runs after the registry write so that it finds the address just stored.
            ServiceConfigurator.Configure();

            switch (command[0])
            {
                case "upload":
                    Console.WriteLine(ContentService.UploadContentFile(command[1], command[2]));
                    break;
                case "list":
                    // A null listing is treated as empty and prints nothing.
                    foreach (var file in ContentService.ListContentFiles() ?? new NitrogenFile[0])
                    {
                        Print(file);
                    }
                    break;
                case "get":
                    Print(ContentService.GetContentFile(command[1]));
                    break;
                case "download":
                    // The command line gives the name before the file, but the call takes the
                    // local file first.
                    Console.WriteLine(ContentService.DownloadContentFile(command[2], command[1]));
                    break;
                case "delete":
                    Console.WriteLine(ContentService.DeleteContentFile(command[1]));
                    break;
                case "exchange":
                    Console.WriteLine(ContentService.DownloadExchangeFile(command[1], command[2], () =>
                    {
                        Console.WriteLine("downloaded to " + command[2]);
                        return true;
                    }));
                    break;
                case "fetch":
                    Console.WriteLine(ContentService.DownloadFile(command[1], command[2]));
                    break;
                default:
                    Console.Error.WriteLine("unknown command: " + command[0]);
                    return 1;
            }
            return 0;
        }

        private static void Print(NitrogenFile file)
        {
            // Prints "not found" for null, else id, name, size and modified time separated by
            // tabs.
            Console.WriteLine(file == null ? "not found" : file.Id + "\t" + file.Name + "\t" + file.FileSize + " bytes\t" + file.ModifiedTime);
        }
    }
}
