using LorsaRio.Droid;
using IR;
using Xamarin.Forms;

[assembly: Dependency(typeof(IrBlaster_Android))]
namespace IR.Droid
{
    class IrBlaster_Android : IIrBlaster
    {
        public void Transmit(int carrierFrequency, int[] pattern)
        {
            // Does nothing when MainActivity.mCIR is null, so no signal is sent.
            MainActivity.mCIR?.Transmit(carrierFrequency, pattern);
        }
    }
}
