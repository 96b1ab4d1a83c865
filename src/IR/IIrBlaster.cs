namespace IR
{
    /// <summary>
    /// Hardware dependency interface for IR blaster
    /// </summary>
    public interface IIrBlaster
    {
        /// <summary>
        /// Sends a code given as Pronto hex text.
        /// </summary>
        void Blast(string ProntoCodes);

        /// <summary>
        /// Sends on and off durations at the given carrier.
        /// </summary>
        void Transmit(int carrierFrequency, int[] pattern);
    }
}
