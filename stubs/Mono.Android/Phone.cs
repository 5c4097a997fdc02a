// The stand-in phone that Android runs on: it launches the app as the launcher does, runs its
// activities through their lifecycle, routes intents, keeps the permission table, the location fix,
// the display and the app's saved data, and runs the app's main thread. What leaves the app
// (permission prompts, opened links and intents, shares) is printed as it happens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android
{
    public class Phone
    {
        /// <summary>The phone the app runs on: the newest one made.</summary>
        public static Phone Current { get; private set; }

        readonly Queue<Action> work = new Queue<Action>();
        readonly AutoResetEvent posted = new AutoResetEvent(false);
        readonly Looper looper;
        int operations;
        Type[] appTypes = new Type[0];

        public Phone()
        {
            looper = new Looper(this);
            Current = this;
        }

        public Application Application { get; private set; }
        public Content.Res.Resources Resources { get; } = new Content.Res.Resources
        {
            DisplayMetrics = new Util.DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 2.625f }
        };

        /// <summary>The app's task, oldest activity first.</summary>
        public List<Activity> Activities { get; } = new List<Activity>();
        public Activity Resumed { get; private set; }

        public HashSet<string> Granted { get; } = new HashSet<string>();
        readonly HashSet<string> deniedBefore = new HashSet<string>();
        bool asking;
        /// <summary>How the user answers permission prompts.</summary>
        public bool Allows { get; private set; } = true;
        /// <summary>The location fix, if the phone has one.</summary>
        public (double Latitude, double Longitude)? Fix { get; set; }
        /// <summary>The app's saved data.</summary>
        public Dictionary<string, object> Storage { get; set; } = new Dictionary<string, object>();

        /// <summary>As when the app's icon is tapped: the [Application] class is created, then the
        /// MainLauncher activity is started.</summary>
        public void Launch(Assembly app)
        {
            appTypes = app.GetTypes();
            Post(() =>
            {
                var type = appTypes.First(t => t.IsDefined(typeof(ApplicationAttribute)));
                Application = (Application)Activator.CreateInstance(type, IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer);
                Application.OnCreate();
                Deliver(new Intent(Application, appTypes.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
            });
        }

        /// <summary>Opens a link as from a message.</summary>
        public void Open(string url) => StartActivity(new Intent(Intent.ActionView, url));

        public void StartActivity(Intent intent) => Post(() => Deliver(intent));

        void Deliver(Intent intent)
        {
            var type = intent.Component ?? Resolve(intent);
            if (type == null)
            {
                var http = intent.DataString.StartsWith("http");
                Console.WriteLine(http ? "opened in the browser: " + intent.DataString : "intent " + intent.Action + " " + intent.DataString);
                return;
            }

            var previous = Resumed;
            var running = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTask
                ? Activities.FirstOrDefault(a => a.GetType() == type) : null;
            previous?.OnPause();
            if (running != null)
            {
                running.OnNewIntent(intent);
                if (running != previous)
                {
                    running.OnStart();
                }
            }
            else
            {
                running = (Activity)Activator.CreateInstance(type);
                running.Intent = intent;
                Activities.Add(running);
                running.OnCreate(null);
                running.OnStart();
            }
            running.OnResume();
            Resumed = running;

            if (previous != null && previous != running)
            {
                previous.OnStop();
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                {
                    previous.IsFinishing = true;
                    previous.OnDestroy();
                    Activities.Remove(previous);
                }
            }
        }

        /// <summary>The activity whose intent filter fits an implicit intent, or null.</summary>
        Type Resolve(Intent intent)
        {
            var uri = new Uri(intent.DataString);
            return appTypes.FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(intent.Action)
                && (f.DataScheme == null || f.DataScheme == uri.Scheme)
                && (f.DataHost == null || f.DataHost == uri.Host)));
        }

        /// <summary>Asks the user for each permission not yet granted, one prompt each.</summary>
        public Dictionary<string, Permission> RequestPermissions(IEnumerable<string> permissions)
        {
            foreach (var permission in permissions.Where(p => !Granted.Contains(p)))
            {
                Console.WriteLine("permission " + permission + "? " + (Allows ? "allowed" : "denied"));
                if (Allows)
                {
                    Granted.Add(permission);
                }
                else
                {
                    deniedBefore.Add(permission);
                }
            }
            return permissions.ToDictionary(p => p, p => Granted.Contains(p) ? Permission.Granted : Permission.Denied);
        }

        /// <summary>An activity's request: the user answers it after the main thread's current work.
        /// As on Android, one request is open at a time, and one made while another is open is dropped.</summary>
        public void Ask(string[] permissions)
        {
            if (asking)
            {
                Console.WriteLine("permission request dropped: " + string.Join(", ", permissions));
                return;
            }
            asking = true;
            Post(() =>
            {
                asking = false;
                RequestPermissions(permissions);
            });
        }

        /// <summary>Whether the app may have the phone's location.</summary>
        public bool MayLocate => Granted.Contains(Manifest.Permission.AccessCoarseLocation) || Granted.Contains(Manifest.Permission.AccessFineLocation);

        /// <summary>Whether the user has denied this permission before.</summary>
        public bool DeniedBefore(string permission) => deniedBefore.Contains(permission);

        public void Allow() => Allows = true;

        /// <summary>From now on prompts are denied, and what was granted is taken back.</summary>
        public void Deny()
        {
            Allows = false;
            Granted.Clear();
        }

        public void Share(string text) => Console.WriteLine("share: " + text);

        public void Post(Action action)
        {
            lock (work)
            {
                work.Enqueue(action);
            }
            posted.Set();
        }

        public void PostDelayed(Action action, TimeSpan delay)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                Post(action);
            });
            timer.Change(delay, Timeout.InfiniteTimeSpan);
        }

        /// <summary>The thread that last ran the main thread's work.</summary>
        public bool IsMainThread => looper.Thread == Thread.CurrentThread;

        /// <summary>Runs the main thread's work, in order, until the condition holds or the time is up;
        /// returns whether it holds.</summary>
        public bool RunUntil(Func<bool> done, TimeSpan limit)
        {
            var end = DateTime.UtcNow + limit;
            var outer = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(looper);
            looper.Thread = Thread.CurrentThread;
            try
            {
                while (!done())
                {
                    Action next = null;
                    lock (work)
                    {
                        if (work.Count > 0)
                        {
                            next = work.Dequeue();
                        }
                    }
                    if (next != null)
                    {
                        next();
                    }
                    else if (DateTime.UtcNow >= end)
                    {
                        return false;
                    }
                    else
                    {
                        posted.WaitOne(20);
                    }
                }
                return true;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(outer);
            }
        }

        /// <summary>Idle: no work waiting and no async work of the app's still running.</summary>
        public bool RunUntilIdle(TimeSpan limit) => RunUntil(() =>
        {
            lock (work)
            {
                return work.Count == 0 && Volatile.Read(ref operations) == 0;
            }
        }, limit);

        class Looper : SynchronizationContext
        {
            readonly Phone phone;

            public Looper(Phone phone)
            {
                this.phone = phone;
            }

            public Thread Thread;

            public override void Post(SendOrPostCallback d, object state) => phone.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override void OperationStarted() => Interlocked.Increment(ref phone.operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref phone.operations);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
