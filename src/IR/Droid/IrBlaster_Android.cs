using System;
using System.Linq;
using LorsaRio.Droid;
using IR;
using IR.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(IrBlaster_Android))]
namespace IR.Droid
{
    class IrBlaster_Android : IIrBlaster
    {
        /// <summary>
        /// Raw Pronto hex: 0000, the carrier word, the once and repeat burst-pair counts, then
        /// on and off durations in carrier cycles.
        /// </summary>
        public void Blast(string ProntoCodes)
        {
            int[] words = ProntoCodes.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(word => Convert.ToInt32(word, 16))
                .ToArray();
            double frequency = 1000000 / (words[1] * 0.241246);
            int[] pattern = words.Skip(4)
                .Select(cycles => (int)Math.Round(cycles * 1000000 / frequency))
                .ToArray();
            Transmit((int)Math.Round(frequency), pattern);
        }

        public void Transmit(int carrierFrequency, int[] pattern)
        {
            // Does nothing when MainActivity.mCIR is null, so no signal is sent.
            MainActivity.mCIR?.Transmit(carrierFrequency, pattern);
        }
    }
}
