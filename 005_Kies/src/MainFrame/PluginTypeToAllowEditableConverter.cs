/*
 * Value converter that yields false only for an IDeviceHost whose DeviceHelper is null, and true
 * for everything else, including null and non-device values. Converting back is unsupported, so
 * bindings that use it must be one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Threading;
using Kies.Interface.Framework;

namespace Kies.MainFrame
{
    public class PluginTypeToAllowEditableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is IDeviceHost && ((IDeviceHost)value).DeviceHelper == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
