/*
 * Holds the program's own (missing) theme table. Each theme maps to its resource dictionary in the
 * Kies.Theme assembly, which the main window loads into the application's resources.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;

namespace Kies.Theme
{
    public static class KiesTheme
    {
        // Naming PackUriHelper registers the pack scheme, so the URIs parse before WPF has started.
        private static readonly IDictionary<Themes, Uri> _themeList = new Dictionary<Themes, Uri>
        {
            { Themes.Default, new Uri(PackUriHelper.UriSchemePack + "://application:,,,/Kies.Theme;component/Themes/Default.xaml") },
            { Themes.Simple, new Uri(PackUriHelper.UriSchemePack + "://application:,,,/Kies.Theme;component/Themes/Simple.xaml") }
        };

        public static IDictionary<Themes, Uri> ThemeList
        {
            get { return _themeList; }
        }
    }
}
