using System;
using System.IO;
using System.Linq;
using Android.Hardware;
using LorsaRio.Droid;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorsaRio.Tests
{
    /// <summary>
    /// Starts the app through MainActivity as the Device does, with a new data folder, and reads
    /// what it prints, shows and sends.
    /// </summary>
    public class Remote
    {
        public readonly StringWriter Output = new StringWriter();

        public Remote()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA", Directory.CreateTempSubdirectory().FullName);
            Console.SetOut(Output);
            Launch();
        }

        public int Vibrations => Output.ToString().Split("vibrate 50 ms").Length - 1;

        public void Launch() => Android.App.Activity.Launch(typeof(MainActivity).Assembly);

        public static Page Page => Application.Current.MainPage;

        public static ConsumerIrManager Emitter => MainActivity.mCIR;

        public static View Find(string name) => Phone.Screen.Tappables(Page).Single(view => Phone.Screen.Name(view) == name);

        public static void Tap(string name, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                Phone.Screen.Tap(Find(name));
            }
        }

        public static double Opacity(string name) => Find(name).Opacity;

        public static string Shown => string.Join(" ", Phone.Screen.Visible(Page).OfType<Label>().Select(label => label.Text));

        /// <summary>
        /// Reads the fields back from the Manchester-coded pattern: 3000 and a second header
        /// (4000 when the first half-bit is 1), then alternating runs of 0 and 1 half-bits of
        /// 1000 µs each; the frame is sent three times and closed with 4000.
        /// </summary>
        public static Frame Decode(int[] pattern)
        {
            int length = (pattern.Length - 1) / 3;
            Assert.Equal(4000, pattern[^1]);
            Assert.Equal(pattern[..length], pattern[length..(2 * length)]);
            string halves = pattern[1] == 4000 ? "1" : "";
            for (int i = 2; i < length; i++)
            {
                halves += new string(i % 2 == 0 ? '0' : '1', pattern[i] / 1000);
            }
            Assert.Equal(68, halves.Length);
            ulong state = 0;
            for (int i = 0; i < 68; i += 2)
            {
                Assert.NotEqual(halves[i], halves[i + 1]);
                state = state << 1 | (halves[i] == '1' ? 1UL : 0);
            }
            return new Frame(state >> 33 == 1, (int)(state >> 30 & 7), (int)(state >> 28 & 3) + 1, (int)(state >> 19 & 15) + 15, (int)(state >> 25 & 3));
        }

        public static Frame LastFrame
        {
            get
            {
                Assert.Equal(38000, Emitter.Sent[^1].Carrier);
                return Decode(Emitter.Sent[^1].Pattern);
            }
        }
    }

    public record Frame(bool Power, int Mode, int Fan, int Temp, int Swing);
}
