// Stand-in for Unity Ads (UnityEngine.Advertisements): always ready; a shown ad is recorded and reported Finished, banner visibility is recorded.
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

        public static bool IsReady() => true;
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId) => Show(placementId, null);

        /// <summary>The ad plays at once and reports Finished.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Shown.Add(placementId);
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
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
