/*
 * WPF value converters that turn search and connection states into Visibility or a bool for
 * bindings. Each one works in one direction only, and ConvertBack returns null. Inputs of the
 * wrong type or count fall back to Collapsed or false instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace Kies.MainFrame.Popup
{
    /// <summary>
    /// Expects values[0] to be a SearchState and values[1] the Visibility of another element. The
    /// result is Visible only while idle or searching and only when that other element is
    /// collapsed. For example, (IDLE, Collapsed) gives Visible, while (IDLE, Visible) or
    /// (CONNECTING, anything) gives Collapsed.
    /// </summary>
    internal class SearchHelpInfoVisibilityConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Length == 2 && values[0] is SearchState && values[1] is Visibility)
            {
                switch ((SearchState)values[0])
                {
                    case SearchState.IDLE:
                    case SearchState.SEARCHING:
                        if((Visibility)values[1] == Visibility.Collapsed)
                            return Visibility.Visible;
                        break;
                    case SearchState.CONNECTING:
                    case SearchState.IMPOSSIBLE:
                    default:
                        return Visibility.Collapsed;

                }
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    internal class SearchingStateToVisibleConverter : System.Windows.Data.IValueConverter
    {

        /// <summary>
        /// Visible only for SEARCHING; every other state and any value that is not a SearchState
        /// give Collapsed.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is SearchState)
            {
                switch ((SearchState)value)
                {
                    case SearchState.SEARCHING:
                        return Visibility.Visible;
                    case SearchState.IDLE:
                    case SearchState.IMPOSSIBLE:
                    default:
                        return Visibility.Collapsed;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    internal class ConnectStateToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The ConverterParameter names the state that should show the element. It is compared
        /// after ToString, lowercasing and trimming, so " Connected " matches CONNECTED. For
        /// PAIRING the parameter must read paring, as written below. A null parameter always gives
        /// Collapsed.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is CONNECTSTATE && parameter != null)
            {
                switch ((CONNECTSTATE)value)
                {
                    case CONNECTSTATE.DISCONNECTED:
                        if (parameter.ToString().ToLowerInvariant().Trim().Equals("disconnected")) { return Visibility.Visible; };
                        break;
                    case CONNECTSTATE.PAIRING:
                        if (parameter.ToString().ToLowerInvariant().Trim().Equals("paring")) { return Visibility.Visible; };
                        break;
                    case CONNECTSTATE.CONNECTING:
                        if (parameter.ToString().ToLowerInvariant().Trim().Equals("connecting")) { return Visibility.Visible; };
                        break; 
                    case CONNECTSTATE.CONNECTED:
                        if (parameter.ToString().ToLowerInvariant().Trim().Equals("connected")) { return Visibility.Visible; };
                        break;
                    default:
                        return Visibility.Collapsed;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    internal class CountToVisibilityConverter : System.Windows.Data.IValueConverter
    {

        /// <summary>
        /// Visible for any nonzero int, negatives included. Zero, null and non-int values, such as
        /// a boxed long, give Collapsed.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is int)
            {
                if((int)value != 0)
                    return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    internal class SearchStateToConnectButtonEnabledConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Logical AND of two bound bools: the result is true only when there are exactly two
        /// values, both are bool and both are true; anything else gives false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Length == 2 )
            {
                if (values[0] is bool && values[1] is bool)
                {
                    if ((bool)values[0] && (bool)values[1])
                    {
                        return true;
                    }
                    else
                        return false;

                }
                else
                    return false;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
