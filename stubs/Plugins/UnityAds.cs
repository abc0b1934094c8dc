// Stand-in for Unity Ads (UnityEngine.Advertisements): a rewarded video whose outcome the viewer
// types on standard input.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>
        /// Plays the video of the placement: prints [ads] placement, then reads how the viewer left
        /// it (finished, skipped or failed) as the next input line and reports that result. End of
        /// input, or any other answer, is a failed video.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("[ads] " + placementId);

            string answer = Console.In.ReadLine();
            ShowResult result = ShowResult.Failed;
            if (answer != null)
            {
                answer = answer.Trim();
                if (answer.Equals("finished", StringComparison.OrdinalIgnoreCase))
                {
                    result = ShowResult.Finished;
                }
                else if (answer.Equals("skipped", StringComparison.OrdinalIgnoreCase))
                {
                    result = ShowResult.Skipped;
                }
            }

            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(result);
            }
        }
    }
}
