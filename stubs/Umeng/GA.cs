// Stand-in for the Umeng analytics SDK (Umeng.GA): events are printed, nothing is sent.
using System;

namespace Umeng
{
    public class GA
    {
        public static void Event(string eventId) => Console.WriteLine("[umeng] event " + eventId);

        public static void Event(string eventId, string label)
        {
            Console.WriteLine("[umeng] event " + eventId + (string.IsNullOrEmpty(label) ? string.Empty : " " + label));
        }
    }
}
