/*
 * A one-way binding converter that formats a distance in metres as text. Int and double values are
 * cast to decimal so they share one formatting path, and null yields a fixed no-GPS label.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Converters
{
    public class DistanceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (value is int)
                    return ConvertInt((int)value);
                if (value is double)
                    return ConvertDouble((double)value);
                if (value is decimal)
                    return ConvertDecimal((decimal)value);
                // Any other type, such as long or float, throws.
                throw new NotImplementedException($"Unsupported data type - {value.GetType()}");
            }
            return "No GPS";
        }

        private string ConvertInt(int value)
        {
            return ConvertDecimal(value);
        }

        private string ConvertDecimal(decimal value)
        {
            // Values below 999 stay in metres, so 450 gives "450 m". Otherwise the value is shown
            // in km with at most one decimal, so 1500 gives "1.5 km" and 999 gives "1 km".
            if (value < 999)
                return $"{value} m";
            else
                return $"{value/1000:0.#} km"; 
        }

        private string ConvertDouble(double value)
        {
            // NaN, infinity or doubles outside the decimal range throw OverflowException on this
            // cast.
            return ConvertDecimal((decimal)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
