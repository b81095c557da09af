/*
 * Drives both DevFileServiceLib event providers by reflection instead of naming each of their
 * events. Subscribe creates the provider that the interface's ComEventInterface attribute names,
 * over a ConnectionPointContainer, and attaches one compiled delegate per event; each delegate
 * hands its event name and boxed arguments to Log, which appends an Entry string to _got. The
 * tests then raise every source-interface method on the point, remove the handlers one by one, or
 * dispose the provider, and check _got, the remaining cookies or the point's release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using ComConnectionPoints;
using DevFileServiceLib;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// The eighteen device file service notifications through both event providers, against a
    /// stand-in for the service's connection points. With 2 x 18 events the cases walk the _Event
    /// interfaces by reflection: the provider comes from ComEventInterface, as the runtime finds it,
    /// and each handler logs its event name and the arguments it received.
    /// </summary>
    public class DevFileServiceLibTests
    {
        private readonly ConnectionPointContainer _server = new ConnectionPointContainer();
        private readonly List<string> _got = new List<string>();

        /// <summary>
        /// Each row pairs an _Event interface with the IID its provider should look up and advise
        /// on.
        /// </summary>
        public static IEnumerable<object[]> Sources
        {
            get
            {
                return new[]
                {
                    new object[] { typeof(IDevFileServiceEvents_Event), new Guid("EE03DF7B-C160-4CB2-9FD3-D5699878C3B4") },
                    new object[] { typeof(_IDevFileServiceEvents_Event), new Guid("BF29E271-2272-4BE3-A078-725C485D409C") },
                };
            }
        }

        private object Subscribe(Type eventInterface, out EventInfo[] events, out Delegate[] handlers)
        {
            object provider = Activator.CreateInstance(eventInterface.GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider, _server);
            events = eventInterface.GetEvents();
            // handlers[i] belongs to events[i]; the removal test depends on that pairing by index.
            handlers = events.Select(Logger).ToArray();
            for (int i = 0; i < events.Length; i++)
            {
                events[i].AddEventHandler(provider, handlers[i]);
            }
            return provider;
        }

        private Delegate Logger(EventInfo e)
        {
            Action<string, object[]> log = Log;
            // One parameter expression per parameter of the handler type's Invoke, so the lambda
            // fits any of the event signatures.
            ParameterExpression[] ps = e.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            NewArrayExpression args = Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object))));
            // Compiles (a, b, ...) => log(name, new object[] { a, b, ... }) as the event's own
            // delegate type, which AddEventHandler requires.
            return Expression.Lambda(e.EventHandlerType, Expression.Invoke(Expression.Constant(log), Expression.Constant(e.Name), args), ps).Compile();
        }

        private void Log(string name, object[] args)
        {
            _got.Add(Entry(name, args));
        }

        private static string Entry(string name, object[] args)
        {
            // For a string then a uint argument at positions 0 and 1, Entry("E", args) gives
            // "E(s0,11)".
            return name + "(" + string.Join(",", args) + ")";
        }

        /// <summary>
        /// Distinct values by position, so swapped strings or numbers show; jobs and file infos are null.
        /// </summary>
        private static object Arg(ParameterInfo p)
        {
            return p.ParameterType == typeof(string) ? "s" + p.Position : p.ParameterType == typeof(uint) ? (object)(uint)(p.Position + 10) : null;
        }

        [Theory, MemberData("Sources")]
        public void EachNotificationReachesOnlyItsOwnHandlerWithItsArguments(Type eventInterface, Guid iid)
        {
            EventInfo[] events;
            Delegate[] handlers;
            Subscribe(eventInterface, out events, out handlers);

            Assert.Equal(new[] { iid }, _server.Lookups);
            List<string> expected = new List<string>();
            foreach (MethodInfo m in eventInterface.GetCustomAttribute<ComEventInterfaceAttribute>().SourceInterface.GetMethods())
            {
                object[] args = m.GetParameters().Select(Arg).ToArray();
                _server.Points[iid].Raise(sink => m.Invoke(sink, args));
                expected.Add(Entry(m.Name, args));
            }
            // The source interface must have eighteen methods, so the walk cannot pass by covering
            // fewer.
            Assert.Equal(18, expected.Count);
            // The expected entries use the source method names, so equal lists show each raise
            // reached the handler of the event with that name, in order, with its arguments.
            Assert.Equal(expected, _got);
        }

        [Theory, MemberData("Sources")]
        public void RemovingEachHandlerUnadvisesItsCookieAndTheLastReleasesTheConnectionPoint(Type eventInterface, Guid iid)
        {
            EventInfo[] events;
            Delegate[] handlers;
            object provider = Subscribe(eventInterface, out events, out handlers);

            // Cookie k belongs to handlers[k - 1]: removing index i leaves cookies 1..i, so
            // removing index 17 leaves 1 to 17.
            for (int i = events.Length - 1; i > 0; i--)
            {
                events[i].RemoveEventHandler(provider, handlers[i]);
                Assert.Equal(Enumerable.Range(1, i), _server.Points[iid].Sinks.Keys);
            }
            events[0].RemoveEventHandler(provider, handlers[0]);
            ConnectionManagerLibTests.AssertReleased(_server.Points[iid]);
        }

        [Theory, MemberData("Sources")]
        public void DisposeUnadvisesEverySinkThenReleasesTheConnectionPoint(Type eventInterface, Guid iid)
        {
            EventInfo[] events;
            Delegate[] handlers;
            object provider = Subscribe(eventInterface, out events, out handlers);

            ((IDisposable)provider).Dispose();
            ConnectionManagerLibTests.AssertReleased(_server.Points[iid]);
        }
    }
}
