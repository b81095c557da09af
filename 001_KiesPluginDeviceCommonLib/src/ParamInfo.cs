/*
 * Declares an empty parameter class that has only a default constructor.
 */
namespace Kies.Plugin.DeviceCommonLib
{
    public class ParamInfo
    {
        public ParamInfo()
        {
        }
    }
}
