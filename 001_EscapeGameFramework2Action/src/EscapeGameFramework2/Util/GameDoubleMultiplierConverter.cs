/*
 * A one-way value converter for bindings that multiplies the bound value by the
 * ConverterParameter.
 */
using System;
using System.Globalization;

namespace EscapeGameFrameWork2.Util
{
    /// <summary>
    /// バインドされた数値にコンバーターパラメータを掛けるコンバーター
    /// </summary>
    public class GameDoubleMultiplierConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, value 2 with parameter "1.5" gives 3.0; with the invariant culture, a
            // decimal point must be '.'.
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) * System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding that tries to write back fails with this exception.
            throw new NotSupportedException();
        }
    }
}
