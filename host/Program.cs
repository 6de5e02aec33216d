// Starts the game as Unity's player would and runs it until the main menu shows (60 s at most),
// then reads the host's commands (see README) from standard input until it ends or says quit.
// Without commands it fails when the menu did not open.
using System;

public static class Program {

    public static int Main() {
        GameHost.Boot();
        bool shown = GameHost.RunUntil(GameHost.MainMenuShown, 60);
        if (!shown) {
            Console.WriteLine("the main menu did not open within 60 s");
        }
        Console.WriteLine(GameHost.Screen());
        string line;
        int commands = 0;
        while ((line = Console.ReadLine()) != null) {
            commands++;
            try {
                if (!GameHost.Command(line, Console.WriteLine)) break;
            } catch (Exception e) {
                Console.WriteLine(e.Message);
            }
        }
        return shown || commands > 0 ? 0 : 1;
    }
}
