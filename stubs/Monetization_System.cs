// Stand-in for the ad network, the in-app store and the leaderboard: a video is ready (a test may say it is not), nothing is bought, scores are only printed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monetization_System : MonoBehaviour
{
    public static Monetization_System instance;

    public event Action OnReward;
    public event Action OnRewardFail;

    /// <summary>Seconds of game time a rewarded video plays before its result comes.</summary>
    public float videoLength = 1f;
    /// <summary>Set by a test: the next videos fail and raise OnRewardFail instead of OnReward.</summary>
    public bool rewardFails;
    /// <summary>Set by a test: no video is loaded, so Is_RewardReady answers false.</summary>
    public bool rewardReady = true;

    public List<string> calls = new List<string>();

    void Awake()
    {
        instance = this;
    }

    public bool Is_RewardReady()
    {
        return rewardReady;
    }

    /// <summary>
    /// The result comes when the video has played to its end, never during this call, so the
    /// caller hides its offer first.
    /// </summary>
    public void Show_RewardVideo()
    {
        Record("Show_RewardVideo", true);
        StartCoroutine(IE_RewardVideo());
    }

    IEnumerator IE_RewardVideo()
    {
        yield return new WaitForSeconds(videoLength);

        if (rewardFails)
        {
            Record("reward video failed", true);
            if (OnRewardFail != null) OnRewardFail();
        }
        else
        {
            Record("reward video watched", true);
            if (OnReward != null) OnReward();
        }
    }

    public void Check_Inter()
    {
        Record("Check_Inter: no interstitial", false);
    }

    public void Purchase()
    {
        Record("Purchase: not paid, nothing bought", true);
    }

    public void Restore()
    {
        Record("Restore: nothing to restore", true);
    }

    public void Show_LeaderBoard()
    {
        Record("Show_LeaderBoard", true);
    }

    public void Report_Score(int score)
    {
        Record("Report_Score " + score, true);
    }

    void Record(string call, bool print)
    {
        calls.Add(call);
        if (print) Debug.Log("Monetization: " + call);
    }
}
