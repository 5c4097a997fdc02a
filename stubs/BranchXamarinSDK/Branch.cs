// Stand-in for BranchXamarinSDK, Branch links: a shared object becomes a https://links.example link
// whose query carries its custom metadata, and a session starts each time one of the app's
// activities resumes with an intent not seen before, with that link's query as referring params.
using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.OS;

namespace BranchXamarinSDK
{
    public enum ContentIndexMode { PUBLIC }

    public class BranchContentMetadata
    {
        public Dictionary<string, string> CustomMetadata { get; } = new Dictionary<string, string>();

        public void AddCustomMetadata(string key, string value) => CustomMetadata[key] = value;
    }

    public class BranchUniversalObject
    {
        public string canonicalIdentifier;
        public string title;
        public string contentDescription;
        public string imageUrl;
        public ContentIndexMode contentIndexMode;
        public ContentIndexMode localIndexMode;
        public BranchContentMetadata metadata = new BranchContentMetadata();
    }

    public class BranchLinkProperties
    {
    }

    public class BranchError
    {
    }

    public interface IBranchBUOSessionInterface
    {
        void InitSessionComplete(BranchUniversalObject buo, BranchLinkProperties blp);
        void SessionRequestError(BranchError error);
        void CloseSessionComplete();
    }

    public interface IBranchLinkShareInterface
    {
        void ChannelSelected(string channel);
        void LinkShareResponse(string sharedLink, string sharedChannel);
        void LinkShareRequestError(BranchError error);
    }

    public class Branch
    {
        static Branch instance;
        internal IBranchBUOSessionInterface session;
        Dictionary<string, object> referringParams = new Dictionary<string, object>();

        public static Branch GetInstance() => instance;

        internal static Branch Auto() => instance = instance ?? new Branch();

        public Dictionary<string, object> GetLastReferringParams() => referringParams;

        /// <summary>
        /// Builds the link here from the escaped identifier and metadata without calling any
        /// service, shares it through the phone and always reports the channel "share sheet".
        /// linkProperties is ignored and ChannelSelected is never called, unlike Branch, whose
        /// links come from its service.
        /// </summary>
        public void ShareLink(IBranchLinkShareInterface callback, BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string message)
        {
            var query = string.Join("&", universalObject.metadata.CustomMetadata.Select(m => Uri.EscapeDataString(m.Key) + "=" + Uri.EscapeDataString(m.Value)));
            var link = "https://links.example/" + Uri.EscapeDataString(universalObject.canonicalIdentifier) + "?" + query;
            Phone.Current.Share(message + " " + link);
            callback.LinkShareResponse(link, "share sheet");
        }

        internal void StartSession(Intent intent)
        {
            referringParams = new Dictionary<string, object>();
            var data = intent.DataString == null ? null : new Uri(intent.DataString);
            foreach (var pair in (data?.Query ?? "").TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                referringParams[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
            }
            session?.InitSessionComplete(new BranchUniversalObject(), new BranchLinkProperties());
        }
    }

    public class BranchAndroid : Application.IActivityLifecycleCallbacks
    {
        readonly HashSet<Intent> seen = new HashSet<Intent>();

        /// <summary>Follows the app's activities from now on.</summary>
        public static void GetAutoInstance(Context context)
        {
            Branch.Auto();
            ((Application)context).RegisterActivityLifecycleCallbacks(new BranchAndroid());
        }

        /// <summary>
        /// branchKey and activity are ignored and only the callback is kept, unlike Branch, which
        /// identifies the app by its key.
        /// </summary>
        public static void Init(Activity activity, string branchKey, IBranchBUOSessionInterface callback) => Branch.Auto().session = callback;

        public void OnActivityResumed(Activity activity)
        {
            if (seen.Add(activity.Intent))
            {
                Branch.GetInstance().StartSession(activity.Intent);
            }
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }
}
