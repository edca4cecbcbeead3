/*
 * Checks that both buses deliver only to handlers of the published name or type, and that delivery
 * stops once the handler is unsubscribed.
 */
using System;
using System.Collections.Generic;
using PRISAVIO.Model;
using PRISAVIO.Utils;
using Xunit;

namespace PRISAVIO.Tests
{
    public class EventBusTests
    {
        [Fact]
        public void EventBus_ReachesSubscriberOfItsName_UntilUnsubscribed()
        {
            var count = 0;
            Action handler = () => count++;
            EventBus.Subscribe("RefreshMeet", handler);
            EventBus.Publish("RefreshMeet");
            // A different name must not reach the handler.
            EventBus.Publish("Other");
            EventBus.Unsubscribe("RefreshMeet", handler);
            EventBus.Publish("RefreshMeet");
            // A count of 1 proves one delivery before Unsubscribe and none from "Other" or after
            // Unsubscribe.
            Assert.Equal(1, count);
        }

        [Fact]
        public void SimpleEventBus_ReachesSubscriberOfItsType_UntilUnsubscribed()
        {
            var received = new List<int>();
            Action<EventMain> handler = msg => received.Add(msg.MainType);
            SimpleEventBus.Subscribe(handler);
            SimpleEventBus.Publish(new EventMain { IsSend = true, MainType = 2 });
            // A string message is keyed by string, so the EventMain handler must not see it.
            SimpleEventBus.Publish("not an EventMain");
            SimpleEventBus.Unsubscribe(handler);
            SimpleEventBus.Publish(new EventMain { IsSend = true, MainType = 4 });
            Assert.Equal(new[] { 2 }, received);
        }
    }
}
