using System;
using System.Collections.Generic;
using ComConnectionPoints;
using DeviceSearchLib;
using Xunit;

/// <summary>
/// Device search and Bluetooth events through their providers, driven as a caller does (+= and -=
/// on the _Event interfaces) against a stand-in for the component's connection points.
/// </summary>
public class DeviceSearchLibTests
{
    static readonly Guid SearchIid = new Guid("B244B1AE-6098-40EA-B931-8497F34D35F3");
    static readonly Guid BluetoothIid = new Guid("969B9D81-A815-4B1F-857B-47327E9627C4");

    readonly ConnectionPointContainer server = new ConnectionPointContainer();
    readonly List<string> got = new List<string>();
    readonly _IDeviceSearchEvents_Event search;
    readonly _IBluetoothCWEvents_Event bluetooth;

    public DeviceSearchLibTests()
    {
        search = new _IDeviceSearchEvents_EventProvider(server);
        bluetooth = new _IBluetoothCWEvents_EventProvider(server);
    }

    [Fact]
    public void SearchEvents_ReachOnlyTheirOwnHandlers_WithTheirArguments()
    {
        search.SearchDeviceEvent += (media, type, state, pairing, e, f, g, h) => got.Add($"device {(int)media} {type} {state} {pairing} {e} {f} {g} {h}");
        search.SearchCompleteEvent += () => got.Add("complete");
        search.SelectSmartPhone += () => got.Add("select");
        search.PairingCompleteEvent += a => got.Add("paired " + a);

        Assert.Equal(new[] { SearchIid }, server.Lookups);
        ConnectionPoint point = server.Points[SearchIid];
        point.Raise(sink => ((_IDeviceSearchEvents)sink).SearchDeviceEvent((SEARCHEDMEDIATYPE)2, SEARCHEDDEVICETYPE.SEARCHED_DEVICE_MOBILE,
            SEARCHEDCONNECTIONSTATE.SEARCHED_CONNECTION_STATE_CONNECTED, SEARCHEDBTPAIRINGSTATE.PAIRED, "Phone", "00:12:47", 3, 4));
        point.Raise(sink => ((_IDeviceSearchEvents)sink).SearchCompleteEvent());
        point.Raise(sink => ((_IDeviceSearchEvents)sink).SelectSmartPhone());
        point.Raise(sink => ((_IDeviceSearchEvents)sink).PairingCompleteEvent(7));
        Assert.Equal(new[]
        {
            "device 2 SEARCHED_DEVICE_MOBILE SEARCHED_CONNECTION_STATE_CONNECTED PAIRED Phone 00:12:47 3 4",
            "complete", "select", "paired 7",
        }, got);
    }

    [Fact]
    public void BluetoothEvents_ReachOnlyTheirOwnHandlers_WithTheirArguments()
    {
        bluetooth.InitTest += a => got.Add("init " + a);
        bluetooth.EnumBT += a => got.Add("enum " + a);
        bluetooth.BTError += a => got.Add("error " + a);

        Assert.Equal(new[] { BluetoothIid }, server.Lookups);
        ConnectionPoint point = server.Points[BluetoothIid];
        point.Raise(sink => ((_IBluetoothCWEvents)sink).InitTest("a"));
        point.Raise(sink => ((_IBluetoothCWEvents)sink).EnumBT("b"));
        point.Raise(sink => ((_IBluetoothCWEvents)sink).BTError("c"));
        Assert.Equal(new[] { "init a", "enum b", "error c" }, got);
    }

    [Fact]
    public void RemovingEachHandler_UnadvisesItsCookie_AndTheLastReleasesTheConnectionPoint()
    {
        _IDeviceSearchEvents_SearchDeviceEventEventHandler device = (media, type, state, pairing, e, f, g, h) => { };
        _IDeviceSearchEvents_SearchCompleteEventEventHandler complete = () => { };
        _IDeviceSearchEvents_SelectSmartPhoneEventHandler select = () => { };
        _IDeviceSearchEvents_PairingCompleteEventEventHandler paired = a => { };
        search.SearchDeviceEvent += device;
        search.SearchCompleteEvent += complete;
        search.SelectSmartPhone += select;
        search.PairingCompleteEvent += paired;
        ConnectionPoint point = server.Points[SearchIid];

        search.PairingCompleteEvent -= paired;
        Assert.Equal(new[] { 1, 2, 3 }, point.Sinks.Keys);
        search.SelectSmartPhone -= select;
        Assert.Equal(new[] { 1, 2 }, point.Sinks.Keys);
        search.SearchCompleteEvent -= complete;
        Assert.Equal(new[] { 1 }, point.Sinks.Keys);
        search.SearchDeviceEvent -= device;
        ConnectionManagerLibTests.AssertReleased(point);
    }

    [Fact]
    public void RemovingEachBluetoothHandler_UnadvisesItsCookie_AndTheLastReleasesTheConnectionPoint()
    {
        _IBluetoothCWEvents_InitTestEventHandler init = a => { };
        _IBluetoothCWEvents_EnumBTEventHandler enumerated = a => { };
        _IBluetoothCWEvents_BTErrorEventHandler error = a => { };
        bluetooth.InitTest += init;
        bluetooth.EnumBT += enumerated;
        bluetooth.BTError += error;
        ConnectionPoint point = server.Points[BluetoothIid];

        bluetooth.BTError -= error;
        Assert.Equal(new[] { 1, 2 }, point.Sinks.Keys);
        bluetooth.EnumBT -= enumerated;
        Assert.Equal(new[] { 1 }, point.Sinks.Keys);
        bluetooth.InitTest -= init;
        ConnectionManagerLibTests.AssertReleased(point);
    }
}
