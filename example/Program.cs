// The host: does Unity's part for the game. Adds GameManager to an empty object, runs frames on a game clock and
// reads one command a line from standard input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (Array.IndexOf(args, "--server") >= 0)
            {
                string config = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "config.json"));
                int port = int.Parse(Regex.Match(config, @"127\.0\.0\.1:(\d+)").Groups[1].Value);
                try
                {
                    StubServer.ContentServer.Start(port);
                }
                catch (System.Net.Sockets.SocketException)
                {
                    Console.WriteLine("the content server's port is taken: using the server already there");
                }
            }
            new GameObject("GameManager").AddComponent<GameManager>();
            Player.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("ERROR: " + e);
                }
            }
            StubServer.ContentServer.Stop();
            return 0;
        }

        private static void Run(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "wait":
                    Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (!Player.Click(rest))
                    {
                        Console.WriteLine("nothing to click: " + rest);
                    }
                    Wait(0);
                    break;
                case "tap":
                    Player.PointerDown(Point(rest));
                    Wait(0);
                    Player.PointerUp();
                    Wait(0);
                    break;
                case "drag":
                    Drag(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "back":
                    if (Phone.WebViewOpen)
                    {
                        Phone.CloseWebView();
                    }
                    else
                    {
                        Player.PressBack();
                    }
                    Wait(0);
                    break;
                case "net":
                    Application.internetReachability = rest == "none" ? NetworkReachability.NotReachable
                        : rest == "mobile" ? NetworkReachability.ReachableViaCarrierDataNetwork
                        : NetworkReachability.ReachableViaLocalAreaNetwork;
                    Wait(0);
                    break;
                case "ui":
                    foreach (UIBase ui in OpenUIs())
                    {
                        Console.WriteLine("ui " + ui.GetType().Name);
                    }
                    break;
                case "show":
                    GameObject target = Player.FindObject(rest);
                    Console.WriteLine(target == null ? "no object: " + rest : Player.Describe(target));
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }

        private static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Player.FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Player.Frame();
                Thread.Sleep(1);
                // downloads get real time: the game clock waits for them (at most 10 s a frame)
                for (int w = 0; w < 10000 && NetworkManager.Pending > 0; w++)
                {
                    Thread.Sleep(1);
                }
            }
        }

        private static Vector2 Point(string text)
        {
            string[] parts = text.Split(' ');
            float x, y;
            if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                return new Vector2(x, y);
            }
            GameObject target = Player.FindObject(text);
            if (target == null)
            {
                throw new ArgumentException("no object: " + text);
            }
            if (target.transform is RectTransform)
            {
                return Player.ScreenPosition(target);
            }
            Collider collider = target.GetComponent<Collider>();
            Vector3 world = collider != null ? collider.bounds.center : target.transform.position;
            Vector3 screen = GameManager.Instance.MainCamera.WorldToScreenPoint(world);
            return new Vector2(screen.x, screen.y);
        }

        private static void Drag(string text)
        {
            Match match = Regex.Match(text, @"^(.+?) to (.+?)(?: ([0-9.]+))?$");
            Vector2 from = Point(match.Groups[1].Value);
            Vector2 to = Point(match.Groups[2].Value);
            float seconds = match.Groups[3].Success ? float.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture) : 1f;
            int frames = Math.Max(1, (int)Math.Round(seconds / Player.FrameTime));
            Player.PointerDown(from);
            Wait(0);
            for (int i = 1; i <= frames; i++)
            {
                Player.PointerMove(Vector2.Lerp(from, to, (float)i / frames));
                Wait(0);
            }
            Player.PointerUp();
            Wait(0);
        }

        private static void Type(string text)
        {
            string[] parts = text.Split(new[] { ' ' }, 2);
            GameObject target = Player.FindObject(parts[0]);
            InputField field = target == null ? null : target.GetComponentInChildren<InputField>();
            if (field == null)
            {
                Console.WriteLine("no input field: " + parts[0]);
                return;
            }
            field.text = parts.Length > 1 ? parts[1] : "";
            field.onEndEdit.Invoke(field.text);
            Wait(0);
        }

        private static List<UIBase> OpenUIs()
        {
            List<UIBase> list = new List<UIBase>();
            foreach (GameObject root in Player.Roots)
            {
                foreach (UIBase ui in root.GetComponentsInChildren<UIBase>())
                {
                    list.Add(ui);
                }
            }
            return list;
        }
    }
}
