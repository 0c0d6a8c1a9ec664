using System;

public static class Program
{
    // dotnet run --project example [LEVEL], then one host event a line on standard input.
    public static void Main(string[] args)
    {
        Scene.Build(args.Length > 0 ? int.Parse(args[0]) : 0);
        string Line;
        while ((Line = Console.ReadLine()) != null)
        {
            Scene.Handle(Line);
        }
    }
}
