using System;
using System.Collections.Generic;
using ComConnectionPoints;
using ConnectionManagerLib;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// Disconnect notifications through both event providers, driven as a caller does (+= and -= on
    /// the _Event interfaces) against a stand-in for the connection manager's connection points.
    /// </summary>
    public class ConnectionManagerLibTests
    {
        private static readonly Guid EventIid = new Guid("442B82B2-28CF-41D5-8880-98F1D59E2961");
        private static readonly Guid DispEventIid = new Guid("E67C7EF1-9B9D-44B2-9EE6-F3E9C9195E72");

        private readonly ConnectionPointContainer _server = new ConnectionPointContainer();
        private readonly List<string> _got = new List<string>();
        private readonly IConnectionEvent_Event _events;
        private readonly _IConnectionEvent_Event _dispEvents;

        public ConnectionManagerLibTests()
        {
            _events = new IConnectionEvent_EventProvider(_server);
            _dispEvents = new _IConnectionEvent_EventProvider(_server);
        }

        private void Disconnect(string hardwareId)
        {
            _server.Points[EventIid].Raise(sink => ((IConnectionEvent)sink).OnDeviceDisconnect(hardwareId));
            _server.Points[DispEventIid].Raise(sink => ((_IConnectionEvent)sink).OnDeviceDisconnect(hardwareId));
        }

        /// <summary>
        /// After the last sink goes, the provider has unadvised every cookie and released its wrapper
        /// of the connection point. The other interop tests use this check too.
        /// </summary>
        internal static void AssertReleased(ConnectionPoint point)
        {
            Assert.Empty(point.Sinks);
            Assert.Equal(0, point.References);
        }

        [Fact]
        public void Subscribing_AdvisesOnItsSourceInterface_AndTheHandlerGetsTheHardwareId()
        {
            _events.OnDeviceDisconnect += id => _got.Add("IConnectionEvent " + id);
            _dispEvents.OnDeviceDisconnect += id => _got.Add("_IConnectionEvent " + id);

            Assert.Equal(new[] { EventIid, DispEventIid }, _server.Lookups);
            Disconnect(@"USB\VID_04E8");
            Assert.Equal(new[] { @"IConnectionEvent USB\VID_04E8", @"_IConnectionEvent USB\VID_04E8" }, _got);
        }

        [Fact]
        public void Unsubscribing_UnadvisesOnlyThatHandlersCookie()
        {
            IConnectionEvent_OnDeviceDisconnectEventHandler first = id => _got.Add("first"), second = id => _got.Add("second");
            _IConnectionEvent_OnDeviceDisconnectEventHandler dispFirst = id => _got.Add("dispFirst"), dispSecond = id => _got.Add("dispSecond");
            _events.OnDeviceDisconnect += first;
            _events.OnDeviceDisconnect += second;
            _dispEvents.OnDeviceDisconnect += dispFirst;
            _dispEvents.OnDeviceDisconnect += dispSecond;

            _events.OnDeviceDisconnect -= first;
            _dispEvents.OnDeviceDisconnect -= dispFirst;

            Assert.Equal(new[] { 2 }, _server.Points[EventIid].Sinks.Keys);
            Assert.Equal(new[] { 2 }, _server.Points[DispEventIid].Sinks.Keys);
            Disconnect("id");
            Assert.Equal(new[] { "second", "dispSecond" }, _got);
        }

        [Fact]
        public void RemovingTheLastHandler_ReleasesTheConnectionPoint_AndANewSubscriptionLooksItUpAgain()
        {
            IConnectionEvent_OnDeviceDisconnectEventHandler handler = id => { };
            _IConnectionEvent_OnDeviceDisconnectEventHandler dispHandler = id => { };
            _events.OnDeviceDisconnect += handler;
            _dispEvents.OnDeviceDisconnect += dispHandler;

            _events.OnDeviceDisconnect -= handler;
            _dispEvents.OnDeviceDisconnect -= dispHandler;
            AssertReleased(_server.Points[EventIid]);
            AssertReleased(_server.Points[DispEventIid]);

            _events.OnDeviceDisconnect += id => _got.Add("again " + id);
            _dispEvents.OnDeviceDisconnect += id => _got.Add("dispAgain " + id);
            Assert.Equal(new[] { EventIid, DispEventIid, EventIid, DispEventIid }, _server.Lookups);
            Disconnect("id");
            Assert.Equal(new[] { "again id", "dispAgain id" }, _got);
        }

        [Fact]
        public void Dispose_UnadvisesEverySink_ThenReleasesTheConnectionPoint()
        {
            _events.OnDeviceDisconnect += id => { };
            _events.OnDeviceDisconnect += id => { };
            _dispEvents.OnDeviceDisconnect += id => { };

            ((IDisposable)_events).Dispose();
            ((IDisposable)_dispEvents).Dispose();
            AssertReleased(_server.Points[EventIid]);
            AssertReleased(_server.Points[DispEventIid]);
        }
    }
}
