/*
 * Holds the air conditioner's settings (mode, fan, temperature, swing and a Fahrenheit display
 * flag) for binding, keeps them across restarts, and sends the whole state as an infrared timing
 * pattern through the IIrBlaster dependency service. Each command handler first sets a property,
 * whose setter notifies and saves it, then calls IRCurrentState, which builds a fresh airCon and
 * runs getCodes. getCodes packs the fields into a 34-bit word, turns each bit into a pair of
 * Manchester halves, and converts runs of equal halves into durations of 1000 each behind a
 * header. It then repeats that frame three times and adds a trailer. Every send carries all
 * fields, not only the one that changed.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorsaRio
{
    internal class MainViewModel : PropChangedNotifiableBase
    {
        private int _Mode;
        private int _Fan;
        private int _Temp;
        private bool _IsFahrenheit;
        private int _Swing;

        public int Mode
        {
            get => _Mode;
            set
            {
                // Saving happens even when the value did not change; OnModeCommand sends, so
                // choosing the same mode again still transmits.
                SetProperty(ref _Mode, value);
                // Stored as a boxed int under AcMode; the constructor casts it back with (int), so
                // this key must only ever hold an int.
                Application.Current.Properties["AcMode"] = _Mode;
                _ = Application.Current.SavePropertiesAsync();
            }
        }
        /// <summary>
        /// Only mode 1 reads as Cool; any other value, including 0, reads as Heat, in line with
        /// COOL = 1 and HEAT = 2.
        /// </summary>
        public string ModeName(int mode)
        {
            if (mode == 1) return "Cool";
            return "Heat";
        }
        public int Fan
        {
            get => _Fan;
            set
            {
                SetProperty(ref _Fan, value);
                Application.Current.Properties["AcFan"] = _Fan;
                _ = Application.Current.SavePropertiesAsync();
            }
        }
        public int Temp
        {
            get => _Temp;
            set
            {
                SetProperty(ref _Temp, value);
                Application.Current.Properties["AcTemp"] = _Temp;
                _ = Application.Current.SavePropertiesAsync();
            }
        }
        public bool IsFahrenheit
        {
            get => _IsFahrenheit;
            set
            {
                SetProperty(ref _IsFahrenheit, value);
                // The unit flag goes to Preferences rather than Application.Current.Properties,
                // and IRCurrentState never reads it, so it only affects display.
                Preferences.Set("IsFahrenheit", _IsFahrenheit);
            }
        }
        public ICommand ToggleFahrenheitCelsiusCommand { get; set; }
        public int Swing
        {
            get => _Swing;
            set
            {
                SetProperty(ref _Swing, value);
                Application.Current.Properties["AcSwing"] = _Swing;
                _ = Application.Current.SavePropertiesAsync();
            }
        }

        /// <summary>
        /// PowerToggle true passes state 0 to getCodes, which leaves the top bit set; a normal send
        /// passes 1, which clears it. An exception anywhere in encoding or sending ends the call
        /// without vibration and is not reported to the caller.
        /// </summary>
        private void IRCurrentState(bool PowerToggle = false)
        {
            try
            {
                airCon newAc = new airCon();
                int[] irCmd = getCodes(ref newAc, (ulong)_Fan, (ulong)_Mode, (ulong)_Temp, (ulong)(PowerToggle ? 0 : 1), (ulong)_Swing);
                DependencyService.Get<IR.IIrBlaster>().Transmit(38000, irCmd);
                Vibration.Vibrate(50);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Backing fields are assigned directly so that loading does not notify or save again; with
        /// nothing stored, the defaults are mode 1, fan 1, temperature 24 and swing 0.
        /// </summary>
        public MainViewModel()
        {
            Application.Current.Properties.TryGetValue("AcMode", out object mode);
            _Mode = mode == null ? 1 : (int)mode;

            Application.Current.Properties.TryGetValue("AcFan", out object fan);
            _Fan = fan == null ? 1 : (int)fan;

            Application.Current.Properties.TryGetValue("AcTemp", out object temp);
            _Temp = temp == null ? 24 : (int)temp;

            Application.Current.Properties.TryGetValue("AcSwing", out object swing);
            _Swing = swing == null ? 0 : (int)swing;

            _IsFahrenheit = Preferences.Get("IsFahrenheit", false);

            _OnOffCommand = new Command(OnOnOffCommand);
            _SwingCommand = new Command(OnSwingCommand);
            _TempCommand = new Command(OnTempCommand);
            _FanCommand = new Command(OnFanCommand);
            _ModeCommand = new Command(OnModeCommand);
            ToggleFahrenheitCelsiusCommand = new Command(para => IsFahrenheit = !_IsFahrenheit);
        }

        public ICommand _OnOffCommand;
        public ICommand OnOffCommand { get { return _OnOffCommand; } }
        public async void OnOnOffCommand(object parameter)
        {
            IRCurrentState(true);
        }
        public ICommand _SwingCommand;
        public ICommand SwingCommand { get { return _SwingCommand; } }
        public async void OnSwingCommand(object parameter)
        {
            // The bound parameter must parse as an int; it is the swing value requested by the
            // view.
            int newSwingValue = int.Parse(parameter.ToString());



            // Pressing while swing is on (1) always turns it off, whatever the parameter;
            // otherwise the requested value is taken.
            if (_Swing == 1)
            {
                Swing = 0;
            }
            else
            {
                Swing = newSwingValue;
            }

            IRCurrentState();

            // Single swing (2) is one-shot: it is sent once, then the stored value drops back to
            // 0. Example: swing 0, parameter 2, transmits swing bits 2 << 25, then saves 0.
            if (_Swing == 2)
            {
                Swing = 0;
            }
        }
        public ICommand _TempCommand;
        public ICommand TempCommand { get { return _TempCommand; } }
        public async void OnTempCommand(object parameter)
        {
            // The parameter is a signed step. Example: temperature 30 with parameter "1" gives 31,
            // which is out of 16 to 30, so Temp stays 30.
            int newTempValue = _Temp + int.Parse(parameter.ToString());

            if (newTempValue >= 16 && newTempValue <= 30)
            {
                Temp = newTempValue;
            }
            // The current state is transmitted even when the step was rejected.
            IRCurrentState();

        }
        public ICommand _FanCommand;

        public ICommand FanCommand { get { return _FanCommand; } }
        public async void OnFanCommand(object parameter)
        {

            // No range check here; updateFan keeps only two bits of value - 1.
            Fan = int.Parse(parameter.ToString());

            IRCurrentState();
        }
        public ICommand _ModeCommand;

        public ICommand ModeCommand { get { return _ModeCommand; } }
        public async void OnModeCommand(object parameter)
        {


            Mode = int.Parse(parameter.ToString());

            IRCurrentState();
        }
        /// <summary>
        /// The starting word has bits 33 and 1 set. Bit 33 is sent first and is the power-toggle
        /// bit, cleared in getCodes unless power is toggled.
        /// </summary>
        const ulong FULL_STATE_MASK = 0x200000002;
        const ulong ON_STATE_MASK = 0x001;

        const ulong FAN_MASK = 0x003;
        const ulong SWING_MASK = 0x003;
        const ulong MODE_MASK = 0x007;
        const ulong TEMP_MASK = 0x00F;

        const ulong COOL = 0x001;
        const ulong HEAT = 0x002;
        const ulong SWING_OFF = 0x0000;
        const ulong SWING_ON = 0x0001;
        const ulong SWING_SINGLE = 0x0002;
        const ulong OFF = 0x000;
        const ulong ON = 0x001;

        /// <summary>
        /// 34 data bits become 68 Manchester halves; 200 slots hold three copies of the frame plus
        /// the trailer, and unused slots stay 0.
        /// </summary>
        const ulong TIMINGS_LENGTH = 200;
        const ulong DATA_BITS_LENGTH = 34;

        /// <summary>
        /// fan, mode, temp and swing start as their masks and end as the shifted field after the
        /// update methods; fullState collects all of them.
        /// </summary>
        private struct airCon
        {
            internal ulong fullState;
            internal ulong fan;
            internal ulong mode;
            internal ulong temp;
            internal ulong swing;

            internal string[] bitStrings;
            internal char[] manchesterString;
            internal ulong[] manchesterTimings;
        };

        private void initializeStruct(ref airCon newAcPointer)
        {
            ulong i = 0;
            newAcPointer.fullState = FULL_STATE_MASK;
            newAcPointer.fan = FAN_MASK;
            newAcPointer.mode = MODE_MASK;
            newAcPointer.temp = TEMP_MASK;
            newAcPointer.swing = SWING_MASK;


            newAcPointer.bitStrings = new string[DATA_BITS_LENGTH];
            newAcPointer.manchesterString = new char[DATA_BITS_LENGTH * 2];
            newAcPointer.manchesterTimings = new ulong[TIMINGS_LENGTH];

            for (i = 0; i < TIMINGS_LENGTH; i++)
            {
                newAcPointer.manchesterTimings[i] = 0;
            }
        }

        private void updateFan(ulong value, ref airCon newAcPointer)
        {
            // Fan occupies bits 28 and 29 as value - 1. Example: fan 2 gives (3 & 1) << 28.
            newAcPointer.fan = newAcPointer.fan & (value - 1);
            newAcPointer.fan = newAcPointer.fan << 28;
            newAcPointer.fullState = newAcPointer.fullState | newAcPointer.fan;
        }
        private void updateMode(ulong value, ref airCon newAcPointer)
        {
            // Mode occupies bits 30 to 32 unchanged. Example: COOL (1) sets bit 30.
            newAcPointer.mode = newAcPointer.mode & value;
            newAcPointer.mode = newAcPointer.mode << 30;
            newAcPointer.fullState = newAcPointer.fullState | newAcPointer.mode;
        }
        private void updateTemperature(ulong value, ref airCon newAcPointer)
        {
            // Temperature occupies bits 19 to 22 as value - 15, so 16 to 30 maps to 1 to 15.
            // Example: 24 gives 9 << 19.
            newAcPointer.temp = newAcPointer.temp & (value - 15);
            newAcPointer.temp = newAcPointer.temp << 19;
            newAcPointer.fullState = newAcPointer.fullState | newAcPointer.temp;
        }
        private void updateSwing(ulong value, ref airCon newAcPointer)
        {
            // Swing occupies bits 25 and 26. None of the four fields overlaps another, so OR-ing
            // them into fullState cannot disturb a neighbour.
            newAcPointer.swing = newAcPointer.swing & value;
            newAcPointer.swing = newAcPointer.swing << 25;
            newAcPointer.fullState = newAcPointer.fullState | newAcPointer.swing;
        }

        private void convertStateToBitStrings(ref airCon newAcPointer)
        {
            ulong mask = 0x1;
            ulong remainingBits = newAcPointer.fullState;

            // Filled from the end: bitStrings[33] holds bit 0 and bitStrings[0] holds bit 33, so
            // the array reads most significant bit first.
            for (int i = (int)DATA_BITS_LENGTH - 1; i >= 0; i--)
            {
                ulong bit = remainingBits & mask;
                newAcPointer.bitStrings[i] = bit.ToString();
                remainingBits = remainingBits >> 1;
            }
        }

        private void convertBitStringsToManchesterString(ref airCon newAcPointer)
        { //Needed to transmit bits over IR (https://en.wikipedia.org/wiki/Manchester_code)
            for (int bitIndex = 0; bitIndex < (int)DATA_BITS_LENGTH; bitIndex++)
            {
                // A 0 bit becomes "01" and a 1 bit becomes "10", so every bit has a transition in
                // its middle.
                if (newAcPointer.bitStrings[bitIndex] == "0")
                {
                    newAcPointer.manchesterString[bitIndex * 2] = '0';
                    newAcPointer.manchesterString[bitIndex * 2 + 1] = '1';
                }
                else
                {
                    newAcPointer.manchesterString[bitIndex * 2] = '1';
                    newAcPointer.manchesterString[bitIndex * 2 + 1] = '0';
                }
            }
        }

        private void convertManchesterStringToManchesterTimings(ref airCon newAcPointer)
        {

            ulong timingsPtr = 0;
            ulong startIndex = 0;
            ulong i = 0;
            ulong j;

            //Start Header Bit
            newAcPointer.manchesterTimings[timingsPtr] = 3000;
            timingsPtr += 1;

            //Second Header Bit
            if (newAcPointer.manchesterString[0] == '1')
            {
                // Runs of '0' land at even indices and runs of '1' at odd ones, the same parity as
                // this header entry. A leading '1' half therefore joins the header period: 3000 +
                // 1000 = 4000, and the loop skips index 0.
                newAcPointer.manchesterTimings[timingsPtr] = 4000;
                timingsPtr = timingsPtr + 1;
                startIndex = startIndex + 1;
            }
            else
            {
                newAcPointer.manchesterTimings[timingsPtr] = 3000;
                timingsPtr = timingsPtr + 1;
            }

            // Each pass writes one run of '0' halves, then one run of '1' halves. A run is 1 or 2
            // halves, so each duration is 1000 or 2000.
            for (j = startIndex; j < DATA_BITS_LENGTH * 2; j++)
            {
                while (newAcPointer.manchesterString[j] == '0')
                {
                    i = i + 1;
                    j = j + 1;
                }

                // The '0' loop needs no end check: bit 0 of fullState is always 0, so the string
                // always ends "01" and a '0' run is always followed by a '1'.
                newAcPointer.manchesterTimings[timingsPtr] = 1000 * i;
                i = 0;
                timingsPtr = timingsPtr + 1;

                while (newAcPointer.manchesterString[j] == '1')
                {
                    i = i + 1;
                    j = j + 1;

                    // The final '1' run reaches the end of the string, so this check stops the
                    // scan before reading past it.
                    if (j == DATA_BITS_LENGTH * 2)
                        break;
                }

                newAcPointer.manchesterTimings[timingsPtr] = 1000 * i;
                i = 0;
                timingsPtr = timingsPtr + 1;
                // Steps back because the '1' loop stopped on the next '0', and the for loop's j++
                // would otherwise skip it.
                j = j - 1;
            }

            //Trailer Bit
            newAcPointer.manchesterTimings[3 * timingsPtr] = 4000;

            // Copies the frame, header included, into the second and third blocks, so the pattern
            // is three identical frames followed by the 4000 trailer at index 3 * timingsPtr.
            for (ulong k = 0; k < timingsPtr; k++)
            {
                newAcPointer.manchesterTimings[k + timingsPtr] = newAcPointer.manchesterTimings[k];
                newAcPointer.manchesterTimings[k + timingsPtr * 2] = newAcPointer.manchesterTimings[k];
            }
        }

        private int[] getCodes(ref airCon newAc, ulong fanV, ulong modeV, ulong tempV, ulong state, ulong swingV)
        {
            initializeStruct(ref newAc);

            updateFan(fanV, ref newAc);
            updateTemperature(tempV, ref newAc);
            updateMode(modeV, ref newAc);
            updateSwing(swingV, ref newAc);

            convertStateToBitStrings(ref newAc);
            // state 1 marks a normal send, which clears bit 33. Power toggling keeps the 1 set by
            // FULL_STATE_MASK.
            if (state == 0x001)
            {
                newAc.bitStrings[0] = "0";
            }

            convertBitStringsToManchesterString(ref newAc);
            convertManchesterStringToManchesterTimings(ref newAc);

            // No written duration is zero, so dropping zeros removes only the unused tail of the
            // 200-slot array.
            return newAc.manchesterTimings.Where(ul => ul != 0)
                .Select(ul => (int)ul)
                .ToArray();
        }
    }
}
