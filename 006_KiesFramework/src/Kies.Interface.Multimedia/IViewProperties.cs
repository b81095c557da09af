using System.Windows.Input;

namespace Kies.Interface.Multimedia
{
    /// <summary>
    /// A page that can show the properties of its selected item (Ctrl+I).
    /// </summary>
    public interface IViewProperties
    {
        ICommand GetViewPropertiesCommand { get; }
    }
}
