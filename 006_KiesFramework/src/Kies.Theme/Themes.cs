/*
 * Lists the program's own (missing) look-and-feel themes the user can pick.
 */
namespace Kies.Theme
{
    public enum Themes
    {
        Default,
        Simple
    }
}
