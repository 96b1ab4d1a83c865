using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorsaRio
{
    /// <summary>
    /// Full opacity for the button whose ConverterParameter equals the bound value, else the buttons' 0.4.
    /// </summary>
    public class OpacityByMatchToParameter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() == parameter?.ToString() ? 1.0 : 0.4;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Picks from a parameter such as "F|C" the first part for true and the second for false.
    /// </summary>
    public class Bool2ParamArg : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter?.ToString().Split('|')[value is true ? 0 : 1];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Shows the °C temperature as it is, or in °F rounded when the second value is true.
    /// </summary>
    public class Temp_IsFahrenheit2TempDisplayed : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(values?[0] is int temp))
            {
                return "";
            }
            return values[1] is true ? Math.Round(temp * 9 / 5.0 + 32).ToString(culture) : temp.ToString(culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
