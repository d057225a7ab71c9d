// Stand-in for Unity Ads (UnityEngine.Advertisements): ready, and a shown ad is recorded and reported Finished, unless a test sets Ready or Result; banner visibility is recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Placement ids of the ads shown, in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>Whether an ad is ready to show, and how a shown ad ends; a test's own call may change either.</summary>
        public static bool Ready = true;
        public static ShowResult Result = ShowResult.Finished;

        public static bool IsReady() => Ready;
        public static bool IsReady(string placementId) => Ready;

        public static void Show(string placementId) => Show(placementId, null);

        /// <summary>The ad plays at once and reports Result.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Shown.Add(placementId);
            showOptions?.resultCallback?.Invoke(Result);
        }

        public static class Banner
        {
            /// <summary>Whether the banner is on screen.</summary>
            public static bool Visible { get; private set; }

            public static void Show(string placementId) => Visible = true;
            public static void Hide(bool destroy = false) => Visible = false;
        }
    }
}
