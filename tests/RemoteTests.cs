/*
 * Checks the air conditioner remote through its screen. Each check starts the app with an empty
 * data folder and taps buttons by name through Remote. It then checks the decoded IR frames, the
 * buttons' opacities, the shown labels, the vibrations and the values kept in
 * Application.Properties. Calling Launch again on the same data folder shows what a restart brings
 * back.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace LorsaRio.Tests
{
    public class RemoteTests
    {
        [Fact]
        public void FirstStartShowsCoolFan1At24CelsiusSwingOff()
        {
            new Remote();

            // Opacity 1.0 marks the chosen button and 0.4 the others, as OpacityByMatchToParameter
            // gives.
            Assert.Equal((1.0, 0.4), (Remote.Opacity("mode_cool"), Remote.Opacity("mode_heat")));
            Assert.Equal(1.0, Remote.Opacity("fan1l"));
            Assert.Equal(0.4, Remote.Opacity("swing_on"));
            Assert.Contains("24", Remote.Shown.Split(' '));
            Assert.NotNull(Remote.Find("C"));
            Assert.Empty(Remote.Emitter.Sent);
        }

        [Fact]
        public void ModeButtonSendsOneFrameAndIsShownChosen()
        {
            var remote = new Remote();

            Remote.Tap("mode_heat");

            // Heat is mode 2, while the default cool is 1; Power stays false because only shutdown
            // sets it.
            Assert.Equal(new Frame(false, 2, 1, 24, 0), Remote.Decode(Remote.Emitter.Sent.Single().Pattern));
            Assert.Equal((0.4, 1.0), (Remote.Opacity("mode_cool"), Remote.Opacity("mode_heat")));
            Assert.Equal(1, remote.Vibrations);
        }

        [Fact]
        public void FanButtonSendsTheFanAndIsShownChosen()
        {
            new Remote();

            Remote.Tap("fan3l");

            Assert.Equal(new Frame(false, 1, 3, 24, 0), Remote.LastFrame);
            Assert.Equal((1.0, 0.4), (Remote.Opacity("fan3l"), Remote.Opacity("fan1l")));
        }

        [Fact]
        public void TemperatureStaysWithin16To30AndAPressPastTheEndSendsTheSameState()
        {
            new Remote();

            Remote.Tap("plus");
            Assert.Equal(25, Remote.LastFrame.Temp);
            // From 25, five presses reach 30 and the sixth still sends 30, so there are 1 + 6 = 7
            // frames.
            Remote.Tap("plus", 6);
            Assert.Equal(30, Remote.LastFrame.Temp);
            Assert.Equal(7, Remote.Emitter.Sent.Count);
            Assert.Contains("30", Remote.Shown.Split(' '));
            // Fourteen of the 15 presses bring 30 down to 16; the extra press and the next minus
            // keep 16 and still send a frame.
            Remote.Tap("minus", 15);
            Assert.Equal(16, Remote.LastFrame.Temp);
            Remote.Tap("minus");
            Assert.Equal(new Frame(false, 1, 1, 16, 0), Remote.LastFrame);
            // The temperature is kept as an int in Celsius.
            Assert.Equal(16, Application.Current.Properties["AcTemp"]);
        }

        [Fact]
        public void SwingOnTogglesAndSingleSendsTwoOnceThenStoresOff()
        {
            new Remote();

            Remote.Tap("swing_on");
            Assert.Equal(1, Remote.LastFrame.Swing);
            Assert.Equal(1.0, Remote.Opacity("swing_on"));
            // With swing on, the first single press sends 0. A second one sends 2 but stores 0, so
            // swing_on reads off and the next swing_on press sends 1 again.
            Remote.Tap("swing_single");
            Assert.Equal(0, Remote.LastFrame.Swing);
            Remote.Tap("swing_single");
            Assert.Equal(2, Remote.LastFrame.Swing);
            Assert.Equal(0, Application.Current.Properties["AcSwing"]);
            Assert.Equal(0.4, Remote.Opacity("swing_on"));
            Remote.Tap("swing_on");
            Assert.Equal(1, Remote.LastFrame.Swing);
        }

        [Fact]
        public void PowerSendsTheWholeStateWithTheLeadingBitSet()
        {
            new Remote();
            Remote.Tap("fan2l");
            Assert.False(Remote.LastFrame.Power);

            Remote.Tap("shutdown");

            // Shutdown resends the current mode, fan and temperature with the power bit set.
            Assert.Equal(new Frame(true, 1, 2, 24, 0), Remote.LastFrame);
        }

        [Fact]
        public void FahrenheitButtonShowsFAndTheTemperatureInFahrenheitAndIsKept()
        {
            var remote = new Remote();

            // The C/F button changes only the display: 24 °C gives 24 × 9 / 5.0 + 32 = 75.2,
            // rounded to 75, and no frame is sent.
            Remote.Tap("C");

            Assert.NotNull(Remote.Find("F"));
            Assert.Contains("75", Remote.Shown.Split(' '));
            Assert.Empty(Remote.Emitter.Sent);
            // Launching again on the same data folder shows that the Fahrenheit choice was kept.
            remote.Launch();
            Assert.Contains("75", Remote.Shown.Split(' '));
            Remote.Tap("F");
            Assert.Contains("24", Remote.Shown.Split(' '));
        }

        [Fact]
        public void EachPressStoresSendsOnceAndVibratesAndANewStartShowsWhatWasStored()
        {
            var remote = new Remote();

            foreach (string button in new[] { "mode_heat", "fan3l", "plus", "plus", "swing_on", "shutdown" })
            {
                Remote.Tap(button);
            }
            // C changes only the display, so the six other presses give six frames and six
            // vibrations.
            Remote.Tap("C");

            Assert.Equal(6, Remote.Emitter.Sent.Count);
            Assert.Equal(6, remote.Vibrations);
            Assert.Equal(new Frame(true, 2, 3, 26, 1), Remote.LastFrame);
            remote.Launch();
            Assert.Equal((1.0, 1.0, 1.0), (Remote.Opacity("mode_heat"), Remote.Opacity("fan3l"), Remote.Opacity("swing_on")));
            // 26 °C gives 26 × 9 / 5.0 + 32 = 78.8, which rounds to 79.
            Assert.Contains("79", Remote.Shown.Split(' '));
            Assert.NotNull(Remote.Find("F"));
            Assert.Equal(new object[] { 2, 3, 26, 1 }, new[] { "AcMode", "AcFan", "AcTemp", "AcSwing" }.Select(key => Application.Current.Properties[key]));
        }
    }
}
