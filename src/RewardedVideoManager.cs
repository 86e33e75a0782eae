/*
 * Wraps Heyzap rewarded (incentivized) video ads. Start registers one display listener that turns
 * Heyzap state strings into calls on the private handlers, then starts the first Fetch.
 * ShowRewardedVideo plays an ad only when one is available. When the ad hides, a short coroutine
 * reports whether the reward was earned. The four private flags are the state shared between the
 * listener, the handlers and the coroutine, so each step relies on the flags set by the one before
 * it.
 */
using UnityEngine;
using System.Collections;
using System;

public class RewardedVideoManager : MonoBehaviour
{

    /// <summary>
    /// Set true when an ad is shown. Cleared on failure or once RecieveReward has reported.
    /// </summary>
    private bool isAdShowing = false;
    /// <summary>
    /// Set only by the "incentivized_result_complete" state. Read and reset in RecieveReward.
    /// </summary>
    private bool rewardRecieved = false;
    /// <summary>
    /// Gates the close handling: a "hide" state arriving without a preceding ShowRewardedVideo
    /// raises no finished event.
    /// </summary>
    private bool videoStarted = false;
    private bool toLoadAd = false;

    /// <summary>
    /// Argument is true only when a complete result arrived before the report. It is false on a
    /// failed show.
    /// </summary>
    public static event Action<bool> RewardedVideoFinishedEvent;
    /// <summary>
    /// Raised with true when an ad is shown, or false when none was available at the call.
    /// </summary>
    public static event Action<bool> RewardedVideoStartedEvent;



    // Use this for initialization
    void Start()
    {

        // Each state string is tested in its own if, so a given state runs at most one branch.
        Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {
            if (adState.Equals("show"))
            {
            }
            if (adState.Equals("hide"))
            {
                // The rewarded ad is no longer visible.
                HandleonRewardedVideoClosedEvent();
            }
            if (adState.Equals("click"))
            {
            }
            // A failed show clears the flags and reports false at once, without the delay used on
            // close.
            if (adState.Equals("failed"))
            {
                HandleonRewardedVideoFailedEvent();
                if (RewardedVideoFinishedEvent != null)
                {
                    RewardedVideoFinishedEvent(false);
                }
            }
            if (adState.Equals("available"))
            {
                HandleonRewardedVideoLoadedEvent(true);
            }
            if (adState.Equals("fetch_failed"))
            {
                HandleonRewardedVideoLoadedEvent(false);
                toLoadAd = true;
            }
            if (adState.Equals("audio_starting"))
            {
                // The ad is about to play audio. You should pause your game and mute any background music or sound effects
                VideoStartEvent();
            }
            if (adState.Equals("audio_finished"))
            {
                // Your game can resume audio playback and un-mute any background music or sound effects
                VideoEndEvent();
            }
            if (adState.Equals("incentivized_result_complete"))
            {
                // The user has watched the entire video and should be given a reward.
                HandleonRewardedVideoReceivedRewardEvent();
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {
                // The user did not watch the entire video and should not be given a reward.
            }
        };

        Heyzap.HZIncentivizedAd.SetDisplayListener(listener);

        Heyzap.HZIncentivizedAd.Fetch();

        RewardedVideoInitSuccessEvent();
    }

    private void RewardedVideoInitSuccessEvent()
    {
        Debug.LogError("RewardedVideoManager RewardedVideoInitSuccessEvent");

    }

    private void HandleonRewardedVideoReceivedRewardEvent()
    {
        Debug.LogError("RewardedVideoManager HandleonRewardedVideoReceivedRewardEvent");
        rewardRecieved = true;
    }

    private void HandleonRewardedVideoLoadedEvent(bool obj)
    {
        Debug.LogError("RewardedVideoManager HandleonRewardedVideoLoadedEvent with: " + obj);
    }



    private void HandleonRewardedVideoLeavingApplicationEvent()
    {
        Debug.LogError("RewardedVideoManager HandleonRewardedVideoLeavingApplicationEvent");

        SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PasswordManager.tableName);
        
    }

    private void VideoStartEvent()
    {
        Debug.LogError("RewardedVideoManager VideoStartEvent");

    }

    private void VideoEndEvent()
    {
        Debug.LogError("RewardedVideoManager VideoEndEvent");

    }

    private void HandleonRewardedVideoFailedEvent()
    {
        Debug.LogError("RewardedVideoManager HandleonRewardedVideoFailedEvent");
        isAdShowing = false;
        videoStarted = false;

    }

    private void HandleonRewardedVideoClosedEvent()
    {
        if (videoStarted)
        {
            videoStarted = false;
            // PosterLoader sets the same SecurePlayerPrefs key when it opens a link.
            SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PasswordManager.tableName);
            StartCoroutine(RecieveReward());
        }
    }

    IEnumerator RecieveReward()
    {
        // The 0.3 second wait lets a completion state that arrives shortly after "hide" still set
        // rewardRecieved before it is read.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.3f));
        // recevie the winning
        Debug.LogError("RewardedVideoManager RecieveReward");
        if (RewardedVideoFinishedEvent != null)
        {
            RewardedVideoFinishedEvent(rewardRecieved);
        }
        // Reset so that the next ad starts with no reward pending.
        rewardRecieved = false;
        isAdShowing = false;
    }


    public void ShowRewardedVideo()
    {
        Debug.LogError("RewardedVideoManager ShowRewardedVideo");
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            if (RewardedVideoStartedEvent != null)
            {
                RewardedVideoStartedEvent(true);
            }
            isAdShowing = true;
            videoStarted = true;
            Heyzap.HZIncentivizedAd.Show();
        }
        else
        {
            if (RewardedVideoStartedEvent != null)
            {
                RewardedVideoStartedEvent(false);
            }
        }
        // Fetch runs after every call, whether or not an ad was shown, to request the next ad.
        Heyzap.HZIncentivizedAd.Fetch();
    }

    public bool IsRewardedVideoAvailable()
    {
        bool hasCompleteAd = Heyzap.HZIncentivizedAd.IsAvailable();
        Debug.LogError("RewardedVideoManager IsRewardedVideoAvailable with: " + hasCompleteAd);
        // Fetches only when nothing is ready, so checking availability also triggers a load.
        if (!hasCompleteAd)
        {
            Heyzap.HZIncentivizedAd.Fetch();
        }
        return hasCompleteAd;
    }

    public bool AdIsShowing()
    {
        return isAdShowing;
    }
}
