/*
 * Marks a plugin that drives the shared media player itself.
 */

namespace Kies.Interface.Framework
{
    public interface IPlayerControlFramework
    {
    }
}
