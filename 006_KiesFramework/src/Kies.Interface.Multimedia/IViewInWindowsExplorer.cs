using System.Windows.Input;

namespace Kies.Interface.Multimedia
{
    /// <summary>
    /// A page that can show its selected item in Windows Explorer (Ctrl+R).
    /// </summary>
    public interface IViewInWindowsExplorer
    {
        ICommand GetViewInWindowsExplorerCommand { get; }
    }
}
