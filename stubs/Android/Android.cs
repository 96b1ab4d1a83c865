// Stand-in for the phone's Android platform (Mono.Android): only the members the app calls.
// There is no phone here: the IR emitter prints what it sends, the package name is read from the
// app's AndroidManifest.xml and the app's data folder is a folder on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// What Android does when the app's icon is tapped: creates the activity whose [Activity]
        /// says MainLauncher = true and calls its OnCreate.
        /// </summary>
        public static Activity Launch(Assembly app)
        {
            Type type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.OnCreate(null);
            return activity;
        }
    }

    public static class Application
    {
        public static Android.Content.Context Context { get; } = new Android.Content.Context();

        /// <summary>
        /// The app's data folder: under $ANDROID_DATA when set, else under the user's local
        /// application data, one folder per package.
        /// </summary>
        internal static string DataFile(string name)
        {
            string root = Environment.GetEnvironmentVariable("ANDROID_DATA");
            if (string.IsNullOrEmpty(root))
            {
                root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            }
            string folder = Path.Combine(root, Context.PackageName);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string ConsumerIrService = "consumer_ir";

        private static readonly Lazy<string> packageName = new Lazy<string>(() =>
            (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root.Attribute("package"));

        public string PackageName => packageName.Value;

        public object GetSystemService(string name)
        {
            return name == ConsumerIrService ? new Android.Hardware.ConsumerIrManager() : null;
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Hardware
{
    /// <summary>
    /// The IR emitter: prints each transmission and keeps it.
    /// </summary>
    public class ConsumerIrManager
    {
        public List<(int Carrier, int[] Pattern)> Sent { get; } = new List<(int, int[])>();

        public void Transmit(int carrierFrequency, int[] pattern)
        {
            Sent.Add((carrierFrequency, pattern));
            Console.WriteLine($"IR {carrierFrequency} Hz: {string.Join(" ", pattern)}");
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Java.Util
{
    public class Locale
    {
        private readonly string name;

        private Locale(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The device's language from LANG, as Android spells it (he_IL); en_US where LANG names none.
        /// </summary>
        public static Locale Default
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").Split('.', '@')[0];
                return new Locale(lang == "" || lang == "C" || lang == "POSIX" ? "en_US" : lang);
            }
        }

        public override string ToString() => name;
    }
}
