// Starts the game as Unity's player would and runs it until the main menu shows, then reads the
// host's commands (see README) from standard input until it ends or says quit.
using System;

public static class Program {

    public static int Main() {
        GameHost.Boot();
        if (!GameHost.RunUntil(GameHost.MainMenuShown, 60)) {
            Console.WriteLine("the main menu did not open");
            return 1;
        }
        Console.WriteLine(GameHost.Screen());
        string line;
        while ((line = Console.ReadLine()) != null) {
            try {
                if (!GameHost.Command(line, Console.WriteLine)) break;
            } catch (Exception e) {
                Console.WriteLine(e.Message);
            }
        }
        return 0;
    }
}
