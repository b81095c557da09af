/*
 * Checks the two ConnectionManagerLib event providers against a ConnectionPointContainer that
 * records each connection point lookup by IID in Lookups and keeps, per point, its sinks by cookie
 * and a reference count. xUnit builds a new instance per test, so each test gets its own
 * container, an empty _got and both providers over that one container. Handlers append tagged
 * strings to _got, Disconnect raises OnDeviceDisconnect on both points, and the tests compare
 * _got, Lookups, the remaining cookies or the released state.
 */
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
        /// <summary>
        /// The IIDs the providers are expected to look up; Points is indexed by them to reach each
        /// provider's connection point.
        /// </summary>
        private static readonly Guid EventIid = new Guid("442B82B2-28CF-41D5-8880-98F1D59E2961");
        private static readonly Guid DispEventIid = new Guid("E67C7EF1-9B9D-44B2-9EE6-F3E9C9195E72");

        private readonly ConnectionPointContainer _server = new ConnectionPointContainer();
        /// <summary>
        /// Every handler call in arrival order, tagged by source or by handler, so both order and
        /// recipient show.
        /// </summary>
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
            // The event interface's point is raised before the dispatch one, which is why the
            // expected lists put the IConnectionEvent entry first; each cast is to the sink
            // interface advised on that point.
            _server.Points[EventIid].Raise(sink => ((IConnectionEvent)sink).OnDeviceDisconnect(hardwareId));
            _server.Points[DispEventIid].Raise(sink => ((_IConnectionEvent)sink).OnDeviceDisconnect(hardwareId));
        }

        /// <summary>
        /// After the last sink goes, the provider has unadvised every cookie and released its wrapper
        /// of the connection point. The other interop tests use this check too.
        /// </summary>
        internal static void AssertReleased(ConnectionPoint point)
        {
            // An empty Sinks means each cookie was unadvised; References at 0 means every
            // reference taken on the point was given back.
            Assert.Empty(point.Sinks);
            Assert.Equal(0, point.References);
        }

        private void Events_OnDeviceDisconnect(string hardwareId)
        {
            _got.Add("IConnectionEvent " + hardwareId);
        }

        private void DispEvents_OnDeviceDisconnect(string hardwareId)
        {
            _got.Add("_IConnectionEvent " + hardwareId);
        }

        /// <summary>
        /// Separate handlers per subscription let a test tell which one a removal took away.
        /// </summary>
        private void First_OnDeviceDisconnect(string hardwareId)
        {
            _got.Add("first");
        }

        private void Second_OnDeviceDisconnect(string hardwareId)
        {
            _got.Add("second");
        }

        private void DispFirst_OnDeviceDisconnect(string hardwareId)
        {
            _got.Add("dispFirst");
        }

        private void DispSecond_OnDeviceDisconnect(string hardwareId)
        {
            _got.Add("dispSecond");
        }

        [Fact]
        public void SubscribingAdvisesOnItsSourceInterfaceAndTheHandlerGetsTheHardwareId()
        {
            _events.OnDeviceDisconnect += Events_OnDeviceDisconnect;
            _dispEvents.OnDeviceDisconnect += DispEvents_OnDeviceDisconnect;

            // Each provider looks its point up at its first +=, so the order follows the
            // subscriptions.
            Assert.Equal(new[] { EventIid, DispEventIid }, _server.Lookups);
            Disconnect(@"USB\VID_04E8");
            Assert.Equal(new[] { @"IConnectionEvent USB\VID_04E8", @"_IConnectionEvent USB\VID_04E8" }, _got);
        }

        [Fact]
        public void UnsubscribingUnadvisesOnlyThatHandlersCookie()
        {
            _events.OnDeviceDisconnect += First_OnDeviceDisconnect;
            _events.OnDeviceDisconnect += Second_OnDeviceDisconnect;
            _dispEvents.OnDeviceDisconnect += DispFirst_OnDeviceDisconnect;
            _dispEvents.OnDeviceDisconnect += DispSecond_OnDeviceDisconnect;

            _events.OnDeviceDisconnect -= First_OnDeviceDisconnect;
            _dispEvents.OnDeviceDisconnect -= DispFirst_OnDeviceDisconnect;

            // Only cookie 2 is left after removing the first of two handlers, so the provider
            // unadvised that handler's own cookie and not the latest one.
            Assert.Equal(new[] { 2 }, _server.Points[EventIid].Sinks.Keys);
            Assert.Equal(new[] { 2 }, _server.Points[DispEventIid].Sinks.Keys);
            Disconnect("id");
            Assert.Equal(new[] { "second", "dispSecond" }, _got);
        }

        [Fact]
        public void RemovingTheLastHandlerReleasesTheConnectionPointAndANewSubscriptionLooksItUpAgain()
        {
            _events.OnDeviceDisconnect += First_OnDeviceDisconnect;
            _dispEvents.OnDeviceDisconnect += DispFirst_OnDeviceDisconnect;

            _events.OnDeviceDisconnect -= First_OnDeviceDisconnect;
            _dispEvents.OnDeviceDisconnect -= DispFirst_OnDeviceDisconnect;
            AssertReleased(_server.Points[EventIid]);
            AssertReleased(_server.Points[DispEventIid]);

            _events.OnDeviceDisconnect += Events_OnDeviceDisconnect;
            _dispEvents.OnDeviceDisconnect += DispEvents_OnDeviceDisconnect;
            // The point is looked up again after a release, giving four lookups for two rounds of
            // subscribing.
            Assert.Equal(new[] { EventIid, DispEventIid, EventIid, DispEventIid }, _server.Lookups);
            Disconnect("id");
            Assert.Equal(new[] { "IConnectionEvent id", "_IConnectionEvent id" }, _got);
        }

        [Fact]
        public void DisposeUnadvisesEverySinkThenReleasesTheConnectionPoint()
        {
            _events.OnDeviceDisconnect += First_OnDeviceDisconnect;
            _events.OnDeviceDisconnect += Second_OnDeviceDisconnect;
            _dispEvents.OnDeviceDisconnect += DispFirst_OnDeviceDisconnect;

            ((IDisposable)_events).Dispose();
            ((IDisposable)_dispEvents).Dispose();
            // Three handlers are still attached when Dispose runs, two of them on _events, and
            // both points must still end released.
            AssertReleased(_server.Points[EventIid]);
            AssertReleased(_server.Points[DispEventIid]);
        }
    }
}
