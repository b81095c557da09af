/*
 * Tests of the store messages (Kies.Common.StoreManager.StoreManager).
 */
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Kies.Common.StoreManager;
using Kies.Interface.Framework;
using Kies.Interface.StoreService;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// Checks that StoreManager passes a marketing event on to the store plug-in through the
    /// plug-in host, and returns the host's answer. A RealProxy implements IPluginHost at run time
    /// and records the call it intercepts, so the test can compare the method name and arguments
    /// StoreManager sends.
    /// </summary>
    public class StoreManagerTests
    {
        // A host whose store plug-in takes every message: it keeps the call that reaches it.
        private class Host : RealProxy
        {
            public IMethodCallMessage Call { get; private set; }

            public Host() : base(typeof(IPluginHost))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                Call = (IMethodCallMessage)msg;
                // The reply carries the return value true and no out arguments. It is built from
                // the intercepted call so the remoting layer can match it to that call.
                return new ReturnMessage(true, null, 0, null, Call);
            }
        }

        [Fact]
        public void MarketingEventGoesToTheStorePluginAndItsAnswerComesBack()
        {
            Host host = new Host();
            StoreManager store = new StoreManager((IPluginHost)host.GetTransparentProxy());
            AStoreMarketingWebEventArgs item = new AStoreMarketingWebEventArgs("KR", "app", "42");

            Assert.Equal(true, store.SendMessageToStorePlugin(StoreType.AStore, item));
            Assert.Equal("SendPluginMessage", host.Call.MethodName);
            // The expected arguments are the store category, the plug-in's full type name, and the
            // same event object that was passed in.
            Assert.Equal(new object[] { PluginCategoryEnum.STORE, "Kies.Plugin.AStore.AStorePlugin", item }, host.Call.Args);
        }
    }
}
