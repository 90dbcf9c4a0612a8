// Starts the game as the Unity player would: loads the scenes and Resources, boots the first
// scene, then plays the commands read from standard input, one a line:
//   wait SECONDS | tap METHOD [INT] | swipe X0 Y0 X1 Y1 | show
// At the end of input PlayerPrefs are saved to PlayerPrefs.json in the working folder. With no
// input at all it runs two seconds and shows the screen.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.PrefsFile = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json");
        Player.Load();
        Host.Boot();

        string line = Console.ReadLine();
        if (line == null)
        {
            Player.Wait(2);
            Console.Write(Player.Show());
        }
        int bad = 0;
        for (; line != null && !Host.QuitRequested; line = Console.ReadLine())
        {
            try { Run(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException)
            {
                Console.Error.WriteLine(line + ": " + e.Message);
                bad++;
            }
        }
        PlayerPrefs.Save();
        return bad == 0 ? 0 : 1;
    }

    static void Run(string[] words)
    {
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait" when words.Length == 2:
                Player.Wait(float.Parse(words[1]));
                break;
            case "tap" when words.Length == 2 || words.Length == 3:
                Player.Tap(words[1], words.Length == 3 ? int.Parse(words[2]) : (int?)null);
                break;
            case "swipe" when words.Length == 5:
                Player.Swipe(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]), float.Parse(words[4]));
                break;
            case "show" when words.Length == 1:
                Console.Write(Player.Show());
                break;
            default:
                throw new ArgumentException("expected wait SECONDS, tap METHOD [INT], swipe X0 Y0 X1 Y1 or show");
        }
    }
}
