/*
 * Builds the main page around a MainViewModel and switches myBanner's visibility from ad events:
 * hidden when ads load, shown when they fail to load.
 */
using System;
using MarcTron.Plugin.Extra;
using Xamarin.Forms;

namespace LorsaRio
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            // Set after InitializeComponent, so bindings declared in the XAML resolve against this
            // view model.
            BindingContext = new MainViewModel();
        }

        private void MTAdView_AdsLoaded(object sender, EventArgs e)
        {
            myBanner.IsVisible = false;
        }

        private void MTAdView_AdsFailedToLoad(object sender, MTEventArgs e)
        {
            myBanner.IsVisible = true;
        }
    }
}
