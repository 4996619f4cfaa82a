// The start: registers the two scenes by build index, as the editor's build settings would,
// opens the menu (scene 0) and reads the console's commands from standard input.
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        StandIn.Start(0);
        new StandInConsole(System.Console.Out).Run(System.Console.In);
        return 0;
    }
}

public static class Scenes
{
    public static void Register()
    {
        StandIn.AddScene(0, MenuScene.Build);
        StandIn.AddScene(1, MapScene.Build);
    }
}
