/*
 * Tests of device-search and Bluetooth event subscription. Handlers are attached with += on the
 * _Event interfaces, which get the connection point from _server by interface ID. The tests then
 * raise calls on that point's sinks and compare the lines the handlers wrote to _got, in order.
 * The removal tests check that each -= unadvises one cookie and that the last one releases the
 * point. xUnit makes a new instance for each test, so every test starts with an empty container
 * and an empty log.
 */
using System;
using System.Collections.Generic;
using ComConnectionPoints;
using DeviceSearchLib;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// Device search and Bluetooth events through their providers, driven as a caller does (+= and -=
    /// on the _Event interfaces) against a stand-in for the component's connection points.
    /// </summary>
    public class DeviceSearchLibTests
    {
        /// <summary>
        /// Interface IDs that the providers must ask the container for. The tests also use them as
        /// keys into _server.Points to reach the point to raise on.
        /// </summary>
        private static readonly Guid SearchIid = new Guid("B244B1AE-6098-40EA-B931-8497F34D35F3");
        private static readonly Guid BluetoothIid = new Guid("969B9D81-A815-4B1F-857B-47327E9627C4");

        /// <summary>
        /// Records each interface ID looked up (Lookups) and the connection point made for it
        /// (Points), with that point's advised sinks.
        /// </summary>
        private readonly ConnectionPointContainer _server = new ConnectionPointContainer();
        /// <summary>
        /// One line for each handler call, in the order the calls arrive.
        /// </summary>
        private readonly List<string> _got = new List<string>();
        private readonly _IDeviceSearchEvents_Event _search;
        private readonly _IBluetoothCWEvents_Event _bluetooth;

        /// <summary>
        /// Building both providers subscribes nothing: the first test finds only the search ID in
        /// Lookups, so the Bluetooth provider did no lookup here.
        /// </summary>
        public DeviceSearchLibTests()
        {
            _search = new _IDeviceSearchEvents_EventProvider(_server);
            _bluetooth = new _IBluetoothCWEvents_EventProvider(_server);
        }

        /// <summary>
        /// Joins every argument with spaces, and casts media to int so the log shows its number.
        /// With the values raised in the first test this gives "device 2 SEARCHED_DEVICE_MOBILE ...
        /// Phone 00:12:47 3 4".
        /// </summary>
        private void Search_SearchDeviceEvent(SEARCHEDMEDIATYPE media, SEARCHEDDEVICETYPE type, SEARCHEDCONNECTIONSTATE state, SEARCHEDBTPAIRINGSTATE pairing,
            string e, string f, int g, int h)
        {
            _got.Add(string.Join(" ", "device", (int)media, type, state, pairing, e, f, g, h));
        }

        private void Search_SearchCompleteEvent()
        {
            _got.Add("complete");
        }

        private void Search_SelectSmartPhone()
        {
            _got.Add("select");
        }

        private void Search_PairingCompleteEvent(int a)
        {
            _got.Add("paired " + a);
        }

        private void Bluetooth_InitTest(string a)
        {
            _got.Add("init " + a);
        }

        private void Bluetooth_EnumBT(string a)
        {
            _got.Add("enum " + a);
        }

        private void Bluetooth_BTError(string a)
        {
            _got.Add("error " + a);
        }

        [Fact]
        public void SearchEventsReachOnlyTheirOwnHandlersWithTheirArguments()
        {
            _search.SearchDeviceEvent += Search_SearchDeviceEvent;
            _search.SearchCompleteEvent += Search_SearchCompleteEvent;
            _search.SelectSmartPhone += Search_SelectSmartPhone;
            _search.PairingCompleteEvent += Search_PairingCompleteEvent;

            // Four subscriptions led to exactly one lookup, so all four events share the one
            // connection point.
            Assert.Equal(new[] { SearchIid }, _server.Lookups);
            ConnectionPoint point = _server.Points[SearchIid];
            // Raise calls the lambda on each advised sink through the events interface.
            point.Raise(sink => ((_IDeviceSearchEvents)sink).SearchDeviceEvent((SEARCHEDMEDIATYPE)2, SEARCHEDDEVICETYPE.SEARCHED_DEVICE_MOBILE,
                SEARCHEDCONNECTIONSTATE.SEARCHED_CONNECTION_STATE_CONNECTED, SEARCHEDBTPAIRINGSTATE.PAIRED, "Phone", "00:12:47", 3, 4));
            point.Raise(sink => ((_IDeviceSearchEvents)sink).SearchCompleteEvent());
            point.Raise(sink => ((_IDeviceSearchEvents)sink).SelectSmartPhone());
            point.Raise(sink => ((_IDeviceSearchEvents)sink).PairingCompleteEvent(7));
            // Four sinks are advised, yet each raise logs a single line, so each sink forwards
            // only its own event.
            Assert.Equal(new[]
            {
                "device 2 SEARCHED_DEVICE_MOBILE SEARCHED_CONNECTION_STATE_CONNECTED PAIRED Phone 00:12:47 3 4",
                "complete", "select", "paired 7",
            }, _got);
        }

        [Fact]
        public void BluetoothEventsReachOnlyTheirOwnHandlersWithTheirArguments()
        {
            _bluetooth.InitTest += Bluetooth_InitTest;
            _bluetooth.EnumBT += Bluetooth_EnumBT;
            _bluetooth.BTError += Bluetooth_BTError;

            Assert.Equal(new[] { BluetoothIid }, _server.Lookups);
            ConnectionPoint point = _server.Points[BluetoothIid];
            point.Raise(sink => ((_IBluetoothCWEvents)sink).InitTest("a"));
            point.Raise(sink => ((_IBluetoothCWEvents)sink).EnumBT("b"));
            point.Raise(sink => ((_IBluetoothCWEvents)sink).BTError("c"));
            Assert.Equal(new[] { "init a", "enum b", "error c" }, _got);
        }

        [Fact]
        public void RemovingEachHandlerUnadvisesItsCookieAndTheLastReleasesTheConnectionPoint()
        {
            _search.SearchDeviceEvent += Search_SearchDeviceEvent;
            _search.SearchCompleteEvent += Search_SearchCompleteEvent;
            _search.SelectSmartPhone += Search_SelectSmartPhone;
            _search.PairingCompleteEvent += Search_PairingCompleteEvent;
            ConnectionPoint point = _server.Points[SearchIid];

            // Cookies are handed out from 1 in += order, so removing the fourth event added
            // unadvises cookie 4 and leaves 1 to 3.
            _search.PairingCompleteEvent -= Search_PairingCompleteEvent;
            Assert.Equal(new[] { 1, 2, 3 }, point.Sinks.Keys);
            _search.SelectSmartPhone -= Search_SelectSmartPhone;
            Assert.Equal(new[] { 1, 2 }, point.Sinks.Keys);
            _search.SearchCompleteEvent -= Search_SearchCompleteEvent;
            Assert.Equal(new[] { 1 }, point.Sinks.Keys);
            _search.SearchDeviceEvent -= Search_SearchDeviceEvent;
            // With no handler left, the shared check from ConnectionManagerLibTests confirms the
            // point was released.
            ConnectionManagerLibTests.AssertReleased(point);
        }

        [Fact]
        public void RemovingEachBluetoothHandlerUnadvisesItsCookieAndTheLastReleasesTheConnectionPoint()
        {
            _bluetooth.InitTest += Bluetooth_InitTest;
            _bluetooth.EnumBT += Bluetooth_EnumBT;
            _bluetooth.BTError += Bluetooth_BTError;
            ConnectionPoint point = _server.Points[BluetoothIid];

            // The three Bluetooth handlers hold cookies 1 to 3, and removing the last one added
            // drops cookie 3.
            _bluetooth.BTError -= Bluetooth_BTError;
            Assert.Equal(new[] { 1, 2 }, point.Sinks.Keys);
            _bluetooth.EnumBT -= Bluetooth_EnumBT;
            Assert.Equal(new[] { 1 }, point.Sinks.Keys);
            _bluetooth.InitTest -= Bluetooth_InitTest;
            ConnectionManagerLibTests.AssertReleased(point);
        }
    }
}
