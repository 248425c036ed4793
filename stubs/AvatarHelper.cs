// Stand-in for the analytics service, which is not rebuilt: each event and its pairs go to System.Diagnostics.Trace.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Privilge.IntegrateEvritraID
{
    public class MyTuple
    {
        public string Item1 { get; set; }

        public string Item2 { get; set; }
    }

    public class AvatarHelper
    {
        public void Initiailize(IntPtr handle)
        {
            Trace.WriteLine("analytics initialized");
        }

        public void TrackEvent(string category, string action)
        {
            TrackEvent(category, action, new List<MyTuple>());
        }

        public void TrackEvent(string category, string action, List<MyTuple> pairs)
        {
            List<string> texts = pairs.ConvertAll(pair => pair.Item1 + "=" + pair.Item2);
            Trace.WriteLine("event " + category + " " + action + " " + string.Join(" ", texts));
        }
    }
}
