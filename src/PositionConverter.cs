/*
 * A one-way WPF multi-value converter that turns a boxed integer count times a double size into a
 * position, plus a fixed offset; ConvertBack always throws.
 */
using System;
using System.Globalization;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Data;

namespace InteractiveApproach
{
    public class PositionConverter : IMultiValueConverter
    {
        #region IMultiConverter Members
        public Object Convert(Object[] values, Type targetType,
           Object parameter, CultureInfo culture)
        {
            double result = 0;
            if (values.Length == 2)
            {
                // For example, values 3 and 20.0 give 3*20+32 = 92. values[0] must be a boxed
                // Int32 and values[1] a double, or the unboxing casts throw.
                result = (((Int32)values[0]) * (double)values[1]) + 32;

            }
            else if (values.Length == 3)
            {
                // With three values the offset is values[2] plus 60; any other count returns 0.
                result = (((Int32)values[0]) * (double)values[1]) + (double)values[2] + 60;

            }
            return result;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes,
           Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
