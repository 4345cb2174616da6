/*
 * Picks an on or off icon for a memo tool. The image is parameter_on.png when the bound value
 * equals the parameter text, otherwise parameter_off.png, and converting back throws.
 */
using System.Globalization;

namespace NorleTor.Helper
{
    public class StringToMemoToolIconImageConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var mode = value.Equals(Convert.ToString(parameter)) ? "on" : "off";
            return ImageSource.FromFile($"{parameter}_{mode}.png");
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
