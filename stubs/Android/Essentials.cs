// Stand-in for Xamarin.Essentials, whose served netstandard build cannot run Preferences or
// Vibration off a phone: preferences are kept in the app's data folder, a vibration is printed.
using System;
using System.IO;
using System.Linq;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
        }
    }

    public static class Preferences
    {
        private static string StoreFile => Android.App.Application.DataFile("Preferences.txt");

        public static bool Get(string key, bool defaultValue)
        {
            string line = File.Exists(StoreFile) ? File.ReadLines(StoreFile).LastOrDefault(l => l.StartsWith(key + "=")) : null;
            return line == null ? defaultValue : bool.Parse(line.Substring(key.Length + 1));
        }

        public static void Set(string key, bool value)
        {
            File.AppendAllText(StoreFile, $"{key}={value}\n");
        }
    }

    public static class Vibration
    {
        public static void Vibrate(double duration)
        {
            Console.WriteLine($"vibrate {duration} ms");
        }
    }
}
