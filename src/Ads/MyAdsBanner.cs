using System;
using Ads;
using Xamarin.Forms;

namespace MyAds
{
    /// <summary>
    /// House banner: shows one of the maker's other apps, a new one every
    /// Source.MyAppsPromotionDuration milliseconds, and opens its store page on a tap.
    /// </summary>
    public class MyAdsBanner : ContentView
    {
        private readonly Image image = new Image();
        private readonly Label name = new Label { TextColor = Color.White, VerticalOptions = LayoutOptions.Center };
        private Ad ad;

        public MyAdsBanner()
        {
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { image, name } };
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => Device.OpenUri(new Uri("market://details?id=" + ad.Url)))
            });
            ShowRndAd();
            Device.StartTimer(TimeSpan.FromMilliseconds(Source.MyAppsPromotionDuration), () =>
            {
                ShowRndAd();
                return true;
            });
        }

        private void ShowRndAd()
        {
            ad = Source.GetRndAd();
            image.Source = ad.ImageName;
            name.Text = ad.Name;
        }
    }
}
