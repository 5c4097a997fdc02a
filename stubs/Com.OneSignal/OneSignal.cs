// Stand-in for Com.OneSignal, the push service: it records that it was started.
using System;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal.Abstractions
{
    public class OneSignalBuilder
    {
        readonly string appId;

        public OneSignalBuilder(string appId)
        {
            this.appId = appId;
        }

        public void EndInit() => Console.WriteLine("OneSignal started: " + appId);
    }
}

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        public OneSignalBuilder StartInit(string appId) => new OneSignalBuilder(appId);
    }
}
