// Stand-in for the phone itself: launches the app as Android would, then shows its screen as text.
// Each visible button and tappable view is numbered; a number typed on a line taps it, q quits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;

namespace Phone
{
    public static class Screen
    {
        public static IEnumerable<VisualElement> Visible(Element element)
        {
            if (element is VisualElement view)
            {
                if (!view.IsVisible)
                {
                    yield break;
                }
                yield return view;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                foreach (VisualElement descendant in Visible(child))
                {
                    yield return descendant;
                }
            }
        }

        public static List<View> Tappables(Element root)
        {
            return Visible(root).OfType<View>()
                .Where(view => view is Button || view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                .ToList();
        }

        /// <summary>
        /// A button's image name or text; a tappable view's label texts.
        /// </summary>
        public static string Name(View view)
        {
            return view is Button button
                ? (button.ImageSource as FileImageSource)?.File ?? button.Text
                : string.Join(" ", Visible(view).OfType<Label>().Select(label => label.Text));
        }

        public static void Tap(View view)
        {
            if (view is Button button)
            {
                button.SendClicked();
            }
            foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            {
                tap.SendTapped(view);
            }
        }

        public static void Show(Page page)
        {
            List<View> tappables = Tappables(page);
            foreach (VisualElement view in Visible(page))
            {
                if (view is View tappable && tappables.Contains(tappable))
                {
                    Console.WriteLine($"[{tappables.IndexOf(tappable) + 1}] {Name(tappable)} (opacity {view.Opacity})");
                }
                else if (view is Label label)
                {
                    Console.WriteLine($"    {label.Text}");
                }
            }
        }
    }

    public static class Program
    {
        public static void Main()
        {
            Android.App.Activity.Launch(typeof(LorsaRio.Droid.MainActivity).Assembly);
            Page page = Application.Current.MainPage;
            Screen.Show(page);
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "q")
                {
                    int.TryParse(line, out int number);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        List<View> tappables = Screen.Tappables(page);
                        if (number >= 1 && number <= tappables.Count)
                        {
                            Screen.Tap(tappables[number - 1]);
                        }
                        Screen.Show(page);
                    });
                }
                Device.BeginInvokeOnMainThread(() => Environment.Exit(0));
            }) { IsBackground = true }.Start();
            // A phone's main looper would run the UI here. Forms.Loop instead blocks Main and runs
            // each posted action in turn, typed taps included, until q or the end of input posts
            // Environment.Exit.
            Forms.Loop();
        }
    }
}
