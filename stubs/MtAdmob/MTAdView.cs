// Stand-in for Plugin.MtAdmob (not served): an AdMob banner with no ad network behind it. Each
// banner fails to load once its page is shown; only a test's own call of Load makes one load.
using System;
using MarcTron.Plugin.Extra;
using Xamarin.Forms;

namespace MarcTron.Plugin.Controls
{
    public enum AdSize
    {
        AnchoredAdaptive
    }

    public class MTAdView : View
    {
        public string AdsId { get; set; }
        public bool AutoSize { get; set; }
        public AdSize AdSize { get; set; }

        public event EventHandler AdsLoaded;
        public event EventHandler<MTEventArgs> AdsFailedToLoad;

        public MTAdView()
        {
            Application app = Application.Current;
            EventHandler<Page> shown = null;
            shown = (sender, page) =>
            {
                app.PageAppearing -= shown;
                AdsFailedToLoad?.Invoke(this, new MTEventArgs());
            };
            app.PageAppearing += shown;
        }

        public void Load()
        {
            AdsLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace MarcTron.Plugin.Extra
{
    public class MTEventArgs : EventArgs
    {
    }
}
