/*
 * The plugin that stands for an optical disc drive in the sidebar tree.
 */

namespace Kies.Interface.Framework
{
    public interface IDiscHost : IPlugin
    {
        void Eject();

        void CanCel();
    }
}
