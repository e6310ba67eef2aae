using System.Collections.Generic;
using System.Linq;
using Core.Events;
using Engine;
using Engine.Events;
using Telvanor.GUI.Management.Forms;
using Xunit;

namespace Telvanor.Tests.Management
{
    public class LiveEventsTests
    {
        /// <summary>
        /// Job 21: the opened configuration's state reader polls the stand-in; a trail alarm raised
        /// on it reaches the hardware event manager parsed, with its partition and text.
        /// </summary>
        [Fact]
        public void AnAlarmOnTheDeviceArrivesParsed()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            {
                var events = new List<SegmentEvent>();
                var hw = (HWEventManager4)ApplicationManager.Instance.GetHardwareEventManager();
                hw.GotEvent += e => { lock (events) events.AddRange(e.OfType<SegmentEvent>()); };
                stand.Open(form);
                Assert.True(ApplicationManager.Instance.GetEventStartupManager().IsStarted());

                stand.Device.Type("alarm 1");
                Assert.True(Stand.Until(() => { lock (events) return events.Any(); }));
                SegmentEvent alarm = events.First();
                Assert.True(alarm.IsCorrect);
                Assert.Equal(5, alarm.EventType);
                Assert.Contains("Склад", alarm.PartitionDescription);
                Assert.False(string.IsNullOrEmpty(alarm.EventDescriptionKey));
            }
        }
    }
}
