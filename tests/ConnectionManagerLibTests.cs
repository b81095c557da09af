using System;
using System.Collections.Generic;
using ComConnectionPoints;
using ConnectionManagerLib;
using Xunit;

/// <summary>
/// Disconnect notifications through both event providers, driven as a caller does (+= and -= on
/// the _Event interfaces) against a stand-in for the connection manager's connection points.
/// </summary>
public class ConnectionManagerLibTests
{
    static readonly Guid EventIid = new Guid("442B82B2-28CF-41D5-8880-98F1D59E2961");
    static readonly Guid DispEventIid = new Guid("E67C7EF1-9B9D-44B2-9EE6-F3E9C9195E72");

    readonly ConnectionPointContainer server = new ConnectionPointContainer();
    readonly List<string> got = new List<string>();
    readonly IConnectionEvent_Event events;
    readonly _IConnectionEvent_Event dispEvents;

    public ConnectionManagerLibTests()
    {
        events = new IConnectionEvent_EventProvider(server);
        dispEvents = new _IConnectionEvent_EventProvider(server);
    }

    void Disconnect(string hardwareId)
    {
        server.Points[EventIid].Raise(sink => ((IConnectionEvent)sink).OnDeviceDisconnect(hardwareId));
        server.Points[DispEventIid].Raise(sink => ((_IConnectionEvent)sink).OnDeviceDisconnect(hardwareId));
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
        events.OnDeviceDisconnect += id => got.Add("IConnectionEvent " + id);
        dispEvents.OnDeviceDisconnect += id => got.Add("_IConnectionEvent " + id);

        Assert.Equal(new[] { EventIid, DispEventIid }, server.Lookups);
        Disconnect(@"USB\VID_04E8");
        Assert.Equal(new[] { @"IConnectionEvent USB\VID_04E8", @"_IConnectionEvent USB\VID_04E8" }, got);
    }

    [Fact]
    public void Unsubscribing_UnadvisesOnlyThatHandlersCookie()
    {
        IConnectionEvent_OnDeviceDisconnectEventHandler first = id => got.Add("first"), second = id => got.Add("second");
        _IConnectionEvent_OnDeviceDisconnectEventHandler dispFirst = id => got.Add("dispFirst"), dispSecond = id => got.Add("dispSecond");
        events.OnDeviceDisconnect += first;
        events.OnDeviceDisconnect += second;
        dispEvents.OnDeviceDisconnect += dispFirst;
        dispEvents.OnDeviceDisconnect += dispSecond;

        events.OnDeviceDisconnect -= first;
        dispEvents.OnDeviceDisconnect -= dispFirst;

        Assert.Equal(new[] { 2 }, server.Points[EventIid].Sinks.Keys);
        Assert.Equal(new[] { 2 }, server.Points[DispEventIid].Sinks.Keys);
        Disconnect("id");
        Assert.Equal(new[] { "second", "dispSecond" }, got);
    }

    [Fact]
    public void RemovingTheLastHandler_ReleasesTheConnectionPoint_AndANewSubscriptionLooksItUpAgain()
    {
        IConnectionEvent_OnDeviceDisconnectEventHandler handler = id => { };
        _IConnectionEvent_OnDeviceDisconnectEventHandler dispHandler = id => { };
        events.OnDeviceDisconnect += handler;
        dispEvents.OnDeviceDisconnect += dispHandler;

        events.OnDeviceDisconnect -= handler;
        dispEvents.OnDeviceDisconnect -= dispHandler;
        AssertReleased(server.Points[EventIid]);
        AssertReleased(server.Points[DispEventIid]);

        events.OnDeviceDisconnect += id => got.Add("again " + id);
        dispEvents.OnDeviceDisconnect += id => got.Add("dispAgain " + id);
        Assert.Equal(new[] { EventIid, DispEventIid, EventIid, DispEventIid }, server.Lookups);
        Disconnect("id");
        Assert.Equal(new[] { "again id", "dispAgain id" }, got);
    }

    [Fact]
    public void Dispose_UnadvisesEverySink_ThenReleasesTheConnectionPoint()
    {
        events.OnDeviceDisconnect += id => { };
        events.OnDeviceDisconnect += id => { };
        dispEvents.OnDeviceDisconnect += id => { };

        ((IDisposable)events).Dispose();
        ((IDisposable)dispEvents).Dispose();
        AssertReleased(server.Points[EventIid]);
        AssertReleased(server.Points[DispEventIid]);
    }
}
