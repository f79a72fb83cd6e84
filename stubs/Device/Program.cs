// Stands in for the phone: reads one command a line on standard input, hands it to the Android
// stand-in's phone API, and runs the main loop until it is idle after each command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android;

static class Program
{
    static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--device-id": Phone.DeviceId = args[i + 1]; break;
                case "--sdk": Phone.SdkInt = int.Parse(args[i + 1]); break;
                case "--screen": var size = args[i + 1].Split('x'); Phone.WidthPixels = int.Parse(size[0]); Phone.HeightPixels = int.Parse(size[1]); break;
                default: Console.Error.WriteLine("options: --device-id ID --sdk N --screen WxH"); return 2;
            }
        }
        Phone.StartMainThread();
        Phone.Boot(typeof(SyviTor.App).Assembly);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (command == "quit")
                break;
            Phone.Post(() => Run(command, rest));
            Phone.RunUntilIdle();
        }
        Phone.RunUntilIdle();
        return 0;
    }

    // KEY=VALUE pairs; a value with spaces is written in double quotes
    static Dictionary<string, string> Pairs(string text)
        => Regex.Matches(text, "(\\S+?)=(\"[^\"]*\"|\\S*)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value.Trim('"'));

    static void Run(string command, string rest)
    {
        var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (command)
        {
            case "launch":
                var uri = words.Length > 0 && (words[0].Contains(':') || !words[0].Contains('=')) ? words[0] : null;
                Phone.Launch(uri, Pairs(uri == null ? rest : rest.Substring(uri.Length)));
                break;
            case "splash": Phone.Splash(); break;
            case "tap":
                if (Phone.Tap == null || !Phone.Tap(rest))
                    Phone.Show("tap", rest + " is not on screen");
                break;
            case "js": Phone.PageCalls(rest); break;
            case "link": Phone.WebView?.PageNavigate(rest); break;
            case "upload": Phone.WebView?.AskForFile(); break;
            case "geo": Phone.WebView?.AskForLocation(rest); break;
            case "pick":
                if (rest.Length == 0)
                    Phone.AnswerActivityResult(Android.App.Result.Canceled, null);
                else
                    Phone.AnswerActivityResult(Android.App.Result.Ok, rest == "camera" ? null : new Android.Content.Intent(null, Android.Net.Uri.Parse(rest)));
                break;
            case "back": Phone.Back(); break;
            case "network": Phone.SetNetwork(rest == "on"); break;
            case "install": Phone.Installed.Add(rest); break;
            case "uninstall": Phone.Installed.Remove(rest); break;
            case "permission": Phone.AnswerPermission(words[0], words[1] == "grant"); break;
            case "notifications": Phone.NotificationsOn = rest == "on"; break;
            case "location": Phone.LocationOn = rest == "on"; break;
            case "dialog":
                if (!Phone.PressDialogButton(rest))
                    Phone.Show("dialog", "no open dialog has " + rest);
                break;
            case "rate": Phone.Rate(float.Parse(rest)); break;
            case "fcm-token": Phone.NewFcmToken(rest); break;
            case "fcm-message": Phone.FcmMessage(Pairs(rest)); break;
            case "open-notification": Phone.OpenNotification(); break;
            case "screen":
                foreach (var screenLine in Phone.Screen?.Invoke() ?? new[] { "nothing on screen" })
                    Phone.Show("screen", screenLine);
                break;
            default: Phone.Show("phone", "unknown command " + command); break;
        }
    }
}
