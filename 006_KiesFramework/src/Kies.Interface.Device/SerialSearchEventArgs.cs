using System;

namespace Kies.Interface.Device
{
    /// <summary>
    /// One answer of the serial device search. state "ITEM" marks a found device, whose hwid then
    /// reads "DisplayName|HWID".
    /// </summary>
    public class SerialSearchEventArgs : EventArgs
    {
        private readonly string _hwid;
        private readonly string _state;

        public SerialSearchEventArgs(string hwid, string state)
        {
            this._hwid = hwid;
            this._state = state;
        }

        public string hwid
        {
            get { return this._hwid; }
        }

        public string state
        {
            get { return this._state; }
        }
    }
}
