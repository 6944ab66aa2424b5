using System;
using System.Globalization;

/// <summary>
/// The start: loads the scene, shows the main menu, then reads one command a line:
/// click NAME, wait SECONDS, show, quit. With --location-scenes each arena is a scene of its own;
/// --amazon starts the Amazon flavour.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scene.locationsAreAlsoScenes = Array.IndexOf(args, "--location-scenes") >= 0;
        Scene.appType = Array.IndexOf(args, "--amazon") >= 0 ? AppType.Amazon_iOsFull : AppType.GooglePlay_iOsFree;
        Host.Load();
        Console.Write(Host.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] command = line.Trim().Split(' ', 2);
            switch (command[0])
            {
                case "click":
                    if (!Host.Click(command.Length > 1 ? command[1] : ""))
                    {
                        Console.WriteLine("No active button named " + (command.Length > 1 ? command[1] : ""));
                    }
                    break;
                case "wait":
                    Host.Wait(float.Parse(command[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.Write(Host.Show());
                    break;
                case "quit":
                    return;
                case "":
                    break;
                default:
                    Console.WriteLine("Commands: click NAME, wait SECONDS, show, quit");
                    break;
            }
        }
    }
}
