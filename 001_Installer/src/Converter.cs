/*
 * Provides WPF value converters that turn one double, usually a slider position, into the value
 * shown on a progress bar, plus one converter that reduces a string to its first line. Each
 * numeric converter casts its input to double, returns 0 for NaN, and otherwise scales the value
 * by a factor chosen from the range it falls in. Values outside all listed ranges pass through
 * unchanged. The converters keep no state, so XAML bindings can share one instance.
 */
using System;
using System.Windows.Data;

namespace Installer
{
    /// <summary>
    /// Boosts small values more than large ones: 40 is in (25, 50] and becomes 68, while 300 is in
    /// (250, 400] and stays 300.
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class Slider2ProgressBarConverterScaling : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast requires a boxed double, so any other boxed type, such as an int,
            // throws InvalidCastException before the NaN test runs.
            if (!double.IsNaN((double)value))
            {
                // Exactly 25 is checked on its own because every later range starts just above 25.
                if ((double)value == 25)
                    return 25d;
                if ((double)value > 25 && (double)value <= 50)
                    return (double)value * 1.7;
                if ((double)value > 50 && (double)value <= 100)
                    return (double)value * 1.3;
                if ((double)value > 100 && (double)value <= 150)
                    return (double)value * 1.15;
                if ((double)value > 150 && (double)value <= 200)
                    return (double)value * 1.1;
                if ((double)value > 200 && (double)value <= 250)
                    return (double)value * 1.05;
                if ((double)value > 250 && (double)value <= 400)
                    return (double)value * 1.00;
                // Values below 25, above 400, or negative reach this line and come back unscaled.
                return (double)value * 1.00;
            }
            else
                return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0;
        }

    }

    /// <summary>
    /// Applies the same range scaling to small values: 1 stays 1, 2 becomes 2.2, 2.5 becomes 2.625,
    /// and anything above 3 is returned as is.
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class ConverterCopyDensity : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!double.IsNaN((double)value))
            {
                if ((double)value == 1)
                    return 1d;

                if ((double)value > 1 && (double)value <= 2)
                    return (double)value * 1.1;
                if ((double)value > 2 && (double)value <= 3)
                    return (double)value * 1.05;
                if ((double)value > 3 && (double)value <= 4)
                    return (double)value;
                if ((double)value > 4 && (double)value <= 5)
                    return (double)value;
                return (double)value;
            }
            else
                return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0;
        }
    }



    /// <summary>
    /// Scales values in (0, 60] by a factor that falls from 2 to 1.05 as the value grows. For
    /// example, 8 becomes 16 and 15 becomes 21, while 0, negative values and values above 60 come
    /// back unchanged.
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class Slider2ProgressBarConverterContrast : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!double.IsNaN((double)value))
            {
                if ((double)value == 0)
                    return 0d;

                if ((double)value > 0 && (double)value <= 10)
                    return (double)value * 2;
                if ((double)value > 10 && (double)value <= 20)
                    return (double)value * 1.4;
                if ((double)value > 20 && (double)value <= 30)
                    return (double)value * 1.2;
                if ((double)value > 30 && (double)value <= 40)
                    return (double)value * 1.15;
                if ((double)value > 40 && (double)value <= 50)
                    return (double)value * 1.1;
                if ((double)value > 50 && (double)value <= 60)
                    return (double)value * 1.05;
                if ((double)value > 60 && (double)value <= 100)
                    return (double)value;
                return (double)value;
            }
            else
                return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0;
        }

    }


    /// <summary>
    /// Handles sliders that run both ways around zero: negative values shrink toward zero and
    /// positive values grow away from it.
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class Slider2ProgressBarConverterContrast2 : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!double.IsNaN((double)value))
            {
                if ((double)value == 0)
                    return 0d;

                // Negative ranges are tested from -10 downward, and each factor is below 1. For
                // example, -5 becomes -2.75 and -90 becomes -81; values below -100 fall through
                // unchanged.
                if ((double)value < 0 && (double)value >= -10)
                    return (double)value * 0.55;
                if ((double)value < -10 && (double)value >= -20)
                    return (double)value * 0.75;
                if ((double)value < -20 && (double)value >= -30)
                    return (double)value * 0.78;
                if ((double)value < -30 && (double)value >= -40)
                    return (double)value * 0.8;
                if ((double)value < -40 && (double)value >= -50)
                    return (double)value * 0.8200000000000001;
                if ((double)value < -50 && (double)value >= -60)
                    return (double)value * 0.85;
                if ((double)value < -60 && (double)value >= -80)
                    return (double)value * 0.88;
                if ((double)value < -80 && (double)value >= -100)
                    return (double)value * 0.9;
                // Positive ranges use factors above 1. For example, 5 becomes 7.25 and 25 becomes
                // 28; values above 60 come back as they are.
                if ((double)value > 0 && (double)value <= 10)
                    return (double)value * 1.45;
                if ((double)value > 10 && (double)value <= 20)
                    return (double)value * 1.22;
                if ((double)value > 20 && (double)value <= 30)
                    return (double)value * 1.12;
                if ((double)value > 30 && (double)value <= 40)
                    return (double)value * 1.08;
                if ((double)value > 40 && (double)value <= 50)
                    return (double)value * 1.05;
                if ((double)value > 50 && (double)value <= 60)
                    return (double)value * 1.02;
                if ((double)value > 60 && (double)value <= 100)
                    return (double)value;
                return (double)value;
            }
            else
                return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0;
        }

    }

    /// <summary>
    /// Scales values in (1, 20] by a factor from 1.25 down to 1.01. For example, 2 becomes 2.5 and
    /// 8 becomes 8.64; from 20 upward the value is unchanged.
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class Slider2ProgressBarConverterPowerSave : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!double.IsNaN((double)value))
            {
                if ((double)value == 1)
                    return 1d;

                if ((double)value > 1 && (double)value <= 3)
                    return (double)value * 1.25;
                if ((double)value > 3 && (double)value <= 5)
                    return (double)value * 1.15;
                if ((double)value > 5 && (double)value <= 10)
                    return (double)value * 1.08;
                if ((double)value > 10 && (double)value <= 15)
                    return (double)value * 1.03;
                if ((double)value > 15 && (double)value <= 20)
                    return (double)value * 1.01;
                if ((double)value > 20 && (double)value <= 25)
                    return (double)value * 1.00;
                if ((double)value > 25 && (double)value <= 30)
                    return (double)value * 1;
                return (double)value;
            }
            else
                return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0;
        }

    }

    /// <summary>
    /// Shows only the first line of a possibly multi-line string in a text block.
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class TextBlockFirstLineConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and empty strings both become an empty string. A non-string input throws on the
            // cast.
            if (!string.IsNullOrEmpty((string)value))
            {
                    System.IO.StringReader _StringReader = new System.IO.StringReader((string)value);
                    // ReadLine stops at the first \r, \n or \r\n, so "a\r\nb" gives "a" and a
                    // string with no line break comes back whole.
                    string _FirstLine = _StringReader.ReadLine();
                    return _FirstLine;
            }
            else
                return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return "";
        }

    }




}
