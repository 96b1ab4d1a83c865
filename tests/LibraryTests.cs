/*
 * xUnit checks for the parts the app relies on: turning Pronto hex into an IR transmission,
 * choosing and showing ads, and translating texts. Most of them start the app through Remote,
 * which gives a fresh data folder and captures console output. They then check what the emitter,
 * the screen and the console received. Checks that change shared static state, such as the ads
 * list, the UI culture or LANG, put it back in finally blocks.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using Ads;
using IR;
using MarcTron.Plugin.Controls;
using Multilingual;
using Xamarin.Forms;
using Xunit;

namespace LorsaRio.Tests
{
    public class IrTests
    {
        [Fact]
        public void BlastTurnsProntoHexIntoHertzAndMicroseconds()
        {
            // Launching sets MainActivity.mCIR, which Remote.Emitter reads; the blaster is fetched
            // only after that.
            new Remote();

            // Word 006D = 109 gives 1000000 / (109 × 0.241246) ≈ 38029 Hz, so one cycle lasts
            // about 26.3 µs. Each burst count is then multiplied by that cycle: 00AC = 172 → 4523
            // µs, 0015 = 21 → 552 µs and 0040 = 64 → 1683 µs.
            DependencyService.Get<IIrBlaster>().Blast("0000 006D 0000 0002 00AC 00AC 0015 0040");

            Assert.Equal(38029, Remote.Emitter.Sent.Single().Carrier);
            Assert.Equal(new[] { 4523, 4523, 552, 1683 }, Remote.Emitter.Sent.Single().Pattern);
        }
    }

    public class AdsTests
    {
        private static View Banner => Remote.Page.FindByName<View>("myBanner");

        [Fact]
        public void RandomAdIsNeverTheRunningApp()
        {
            string running = Android.App.Application.Context.PackageName;
            // Adds an ad whose Url is the running package, so every one of the 200 draws must skip
            // it; the finally block removes it again.
            Source.AdsTryApps.Add(new Ad { Name = "Self", Url = running });
            try
            {
                Assert.DoesNotContain(Enumerable.Range(0, 200).Select(_ => Source.GetRndAd().Url), url => url == running);
            }
            finally
            {
                Source.AdsTryApps.RemoveAt(Source.AdsTryApps.Count - 1);
            }
        }

        [Fact]
        public void HouseBannerShowsWhenTheAdMobBannerFailsAndHidesWhenItLoads()
        {
            new Remote();
            // Showing the page makes the AdMob banner report a failed load, and the house banner
            // then has to be visible and tappable.
            Assert.Contains(Banner, Phone.Screen.Tappables(Remote.Page));

            // Only this call makes the AdMob banner report a load; Tappables skips hidden views,
            // so the house banner must drop out.
            Remote.Page.FindByName<MTAdView>("mtavBanner").Load();

            Assert.DoesNotContain(Banner, Phone.Screen.Tappables(Remote.Page));
        }

        [Fact]
        public void TappingTheBannerOpensTheShownAdsStorePage()
        {
            var remote = new Remote();
            // A tappable view's name is the text of its labels, here the ad's Name, which picks
            // the Ad on screen.
            Ad shown = Source.AdsTryApps.Single(ad => ad.Name == Phone.Screen.Name(Banner));

            Phone.Screen.Tap(Banner);

            // The opened URI is printed as "open " plus the URI, and Remote's Output captures it.
            Assert.Contains($"open market://details?id={shown.Url}\n", remote.Output.ToString());
        }

        [Fact]
        public void SpecificAdsNameTheirAppsPackage()
        {
            Assert.Equal(new[] { "com.g.CreativeScribble", "com.g.soundlight", "com.g.LocationNote" },
                new[] { Source.GetSpecAd_C(), Source.GetSpecAd_S(), Source.GetSpecAd_L() }.Select(ad => ad.Url));
        }
    }

    public class MultilingualTests
    {
        [Fact]
        public void TranslationsFollowTheUICultureAndFallBackToTheKey()
        {
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // With LangString cleared, translations follow CurrentUICulture; a missing key
                // comes back as itself, and null comes back empty.
                TranslateExtension.LangString = null;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                Assert.Equal("Cool", TranslateExtension.GetTranslation("Cool"));
                Assert.Equal("Missing", TranslateExtension.GetTranslation("Missing"));
                Assert.Equal("", TranslateExtension.GetTranslation(null));
                Assert.Equal("Missing", new TranslateExtension { Text = "Missing" }.ProvideValue(null));
                Assert.Equal("", new TranslateExtension().ProvideValue(null));

                Thread.CurrentThread.CurrentUICulture = new CultureInfo("he-IL");
                Assert.Equal("חימום", TranslateExtension.GetTranslation("Heat"));
                Assert.Equal("חימום", new TranslateExtension { Text = "Heat" }.ProvideValue(null));

                // With the invariant culture the key comes back as it is, until
                // SetCultureInfoFromOnCreate sets a culture that then wins over the UI culture.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                Assert.Equal("Heat", TranslateExtension.GetTranslation("Heat"));
                TranslateExtension.SetCultureInfoFromOnCreate(new CultureInfo("en-US"), "en_US");
                Assert.Equal("Cool", TranslateExtension.GetTranslation("Cool"));
                Assert.Equal("Cool", new TranslateExtension { Text = "Cool" }.ProvideValue(null));
                TranslateExtension.SetCultureInfoFromOnCreate(new CultureInfo("he-IL"), "he_IL");
                Assert.Equal("קירור", TranslateExtension.GetTranslation("Cool"));
                Assert.Equal("קירור", new TranslateExtension { Text = "Cool" }.ProvideValue(null));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }

        [Fact]
        public void DeviceLanguageSetsTheFlowDirection()
        {
            string before = System.Environment.GetEnvironmentVariable("LANG");
            try
            {
                // Android style with a charset suffix; Locale drops ".UTF-8", so MainActivity
                // passes he_IL and he-IL.
                System.Environment.SetEnvironmentVariable("LANG", "he_IL.UTF-8");
                new Remote();
                Assert.Equal(("he_IL", FlowDirection.RightToLeft), (TranslateExtension.LangString, LangRelated.flowDirection));

                // A later English culture switches back to left to right, so flowDirection follows
                // each call.
                TranslateExtension.SetCultureInfoFromOnCreate(new CultureInfo("en-US"), "en_US");
                Assert.Equal(FlowDirection.LeftToRight, LangRelated.flowDirection);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("LANG", before);
            }
        }
    }
}
