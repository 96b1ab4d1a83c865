/*
 * Android start activity: on launch it initialises Essentials and Forms, keeps the IR emitter
 * service in a static field for the IR code to read, sets the translation culture from the device
 * locale, and then loads App.
 */
using System.Globalization;
using Android.App;
using Android.Hardware;
using Android.OS;
using Multilingual;

namespace LorsaRio.Droid
{
    [Activity(Label = "LorsaRio", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// The phone's IR emitter, read by IrBlaster_Android.
        /// </summary>
        public static ConsumerIrManager mCIR;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            mCIR = (ConsumerIrManager)GetSystemService(ConsumerIrService);

            // Android spells the language as he_IL; CultureInfo wants he-IL.
            string lang = Java.Util.Locale.Default.ToString();
            TranslateExtension.SetCultureInfoFromOnCreate(new CultureInfo(lang.Replace('_', '-')), lang);

            // Runs after the culture is set, so App builds its pages with that language already
            // chosen.
            LoadApplication(new App());
        }
    }
}
