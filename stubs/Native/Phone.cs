// Stand-in for the phone's native side (the Android activity the game calls through AndroidJavaObject):
// each call is printed as "[phone] Name(args)"; answers come back like UnitySendMessage does.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class Phone
    {
        public static bool WebViewOpen { get; private set; }

        // The user closes the web view: the phone tells DeviceEventHandle.
        public static void CloseWebView()
        {
            if (!WebViewOpen)
            {
                return;
            }
            WebViewOpen = false;
            Console.WriteLine("[phone] CloseWebView()");
            SendMessage("DeviceEventHandle", "OnWebViewClose", string.Empty);
        }

        internal static object Call(string method, object[] args)
        {
            args = args ?? new object[0];
            string[] texts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                texts[i] = args[i] == null ? "null" : args[i].ToString();
            }
            Console.WriteLine("[phone] " + method + "(" + string.Join(", ", texts) + ")");

            switch (method)
            {
                case "ShowWebView":
                    WebViewOpen = true;
                    return null;
                case "GetDeviceUuid":
                    return DeviceUuid();
                case "CopyTextToClipboard":
                    return true;
                case "IsInstalledPackage":
                    return false;
                case "SettingAvaterFormMobile":
                    PickPortrait(texts);
                    return null;
                default:
                    return null;
            }
        }

        private static string DeviceUuid()
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                return new Guid(hash).ToString();
            }
        }

        // (object, method, file, "1" camera | "2" album): a blank picture is saved and its path sent back.
        private static void PickPortrait(string[] args)
        {
            if (args.Length < 3)
            {
                return;
            }
            string path = Path.Combine(Application.persistentDataPath, args[2]);
            const int size = 64;
            byte[] pixels = new byte[size * size * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = 255;
            }
            using (FileStream stream = File.Create(path))
            {
                new ImageWriter().WritePng(pixels, size, size, ColorComponents.RedGreenBlueAlpha, stream);
            }

            string target = args[0];
            string method = args[1];
            Player.NextFrame(() => SendMessage(target, method, path));
        }

        private static void SendMessage(string objectName, string method, string value)
        {
            GameObject receiver = GameObject.Find(objectName);
            if (receiver != null)
            {
                receiver.SendMessage(method, value);
            }
        }
    }
}
