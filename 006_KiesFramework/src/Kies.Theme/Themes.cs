/*
 * Kies.Theme.Themes: the program's own (missing) list of look-and-feel themes the user can pick.
 */
namespace Kies.Theme
{
    public enum Themes
    {
        Default,
        Simple
    }
}
