using System.Collections;

namespace Kies.Common.DeviceServiceLib.Interface.DeviceManagement
{
    /// <summary>
    /// The entries of the phone's own information; empty for a phone that gives none.
    /// </summary>
    public class PhoneInfoHelper
    {
        private readonly ICollection _phoneInfoElements;

        public PhoneInfoHelper(ICollection phoneInfoElements)
        {
            this._phoneInfoElements = phoneInfoElements;
        }

        public ICollection PhoneInfoElements
        {
            get { return this._phoneInfoElements; }
        }
    }
}
