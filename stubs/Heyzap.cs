// Stand-in for the Heyzap ads SDK, plain: after Fetch a rewarded video is ready (and stays ready);
// Show, as an ad does on a phone, sends the app to the background and back, then tells the display
// listener "audio_finished" and the result: complete, or incomplete when SkipNext closed it early.
// Banner calls are printed.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int options) => Engine.Print("[ads] started");
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static bool fetched, skip;
        static AdDisplayListener listener;

        internal static void Reset()
        {
            fetched = false;
            skip = false;
            listener = null;
        }

        public static void Fetch()
        {
            fetched = true;
            Engine.Print("[ads] rewarded video fetched");
        }

        public static bool IsAvailable() => fetched;

        /// <summary>The next video shown is closed before its end.</summary>
        public static void SkipNext() => skip = true;

        public static void SetDisplayListener(AdDisplayListener adDisplayListener) => listener = adDisplayListener;

        public static void Show()
        {
            if (!fetched) return;
            Engine.Print("[ads] rewarded video shown" + (skip ? ", closed before its end" : string.Empty));
            Engine.Pause(true);
            Engine.Pause(false);
            listener?.Invoke("audio_finished", string.Empty);
            listener?.Invoke(skip ? "incentivized_result_incomplete" : "incentivized_result_complete", string.Empty);
            skip = false;
        }
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";

        public string Position = POSITION_BOTTOM;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions showOptions) => Engine.Print("[ads] banner shown at the " + showOptions.Position);

        public static void Hide() => Engine.Print("[ads] banner hidden");
    }
}
