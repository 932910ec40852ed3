using System;

// The start: `dotnet run --project Host [-- SCENE]` boots Title (then loads SCENE), then runs the commands read from standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        var host = new GameHost(Console.WriteLine);
        host.Start(args.Length > 0 ? args[0] : "Title");
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            host.Command(line);
        }
        return 0;
    }
}
