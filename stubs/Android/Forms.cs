// Stand-in for Xamarin.Forms.Platform.Android: what Forms.Init gives Xamarin.Forms on a phone
// (a main-thread queue, timers, opening a link, the loaded assemblies, Application.Properties
// kept in the app's data folder), and the activity that loads a Forms Application. Nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<IDeserializer, Deserializer>();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        /// <summary>
        /// The main thread's loop: runs what is posted to it, one action after another, for ever.
        /// </summary>
        public static void Loop()
        {
            foreach (Action action in PlatformServices.Queue.GetConsumingEnumerable())
            {
                action();
            }
        }
    }

    internal class PlatformServices : IPlatformServices
    {
        internal static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        internal static Thread MainThread;

        public PlatformServices()
        {
            MainThread = Thread.CurrentThread;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != MainThread;
        /// <summary>
        /// This stub always gives Dark, while on a phone the theme follows the device's night mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Dark;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            Queue.Add(action);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Queue.Add(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        /// <summary>
        /// The URI is printed here; on a phone it is opened by starting an activity.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"open {uri.OriginalString}");
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        /// <summary>
        /// Every named size is 14 in this stub, unlike Android, which maps each NamedSize to its
        /// own size.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
    }

    /// <summary>
    /// Keeps Application.Properties in the app's data folder; each value comes back with its type.
    /// </summary>
    internal class Deserializer : IDeserializer
    {
        private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
        private static string StoreFile => Android.App.Application.DataFile("PropertyStore.forms");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(StoreFile))
            {
                return Task.FromResult<IDictionary<string, object>>(null);
            }
            using (FileStream stream = File.OpenRead(StoreFile))
            {
                return Task.FromResult((IDictionary<string, object>)serializer.ReadObject(stream));
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            using (FileStream stream = File.Create(StoreFile))
            {
                serializer.WriteObject(stream, new Dictionary<string, object>(properties));
            }
            return Task.CompletedTask;
        }
    }

    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            // This stub only raises Appearing on the main page, while the real LoadApplication
            // also builds and shows the page's native views.
            application.MainPage.SendAppearing();
        }
    }
}
