using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Joins the ad events with the ad service. PLAY_VIDEO shows the rewarded video when one is
/// ready; a finished video raises VIDEO_WATCHED and any end raises ADS_FINISHED. When a video
/// becomes ready, VIDEO_ADD_AVAILABLE is raised.
/// </summary>
public class AdManager : MonoBehaviour
{
    private const string REWARDED_VIDEO_PLACEMENT = "rewardedVideo";

    private bool videoWasReady;

    private void Awake()
    {
        GlobalEventManager.AddListener(GlobalEvent.PLAY_VIDEO, PlayVideo);
    }

    /// <summary>
    /// Removes the handler so the static event manager holds none for a destroyed manager.
    /// </summary>
    private void OnDestroy()
    {
        GlobalEventManager.RemoveListener(GlobalEvent.PLAY_VIDEO, PlayVideo);
    }

    private void Update()
    {
        bool videoReady = Advertisement.IsReady(REWARDED_VIDEO_PLACEMENT);
        if (videoReady && !videoWasReady)
        {
            GlobalEventManager.Broadcast(GlobalEvent.VIDEO_ADD_AVAILABLE);
        }
        videoWasReady = videoReady;
    }

    private void PlayVideo()
    {
        if (Advertisement.IsReady(REWARDED_VIDEO_PLACEMENT))
        {
            Advertisement.Show(REWARDED_VIDEO_PLACEMENT, new ShowOptions { resultCallback = HandleShowResult });
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        // The shown video is used up, and ADS_FINISHED hides the play-video button, so the next
        // ready video must raise VIDEO_ADD_AVAILABLE again.
        videoWasReady = false;

        if (result == ShowResult.Finished)
        {
            GlobalEventManager.Broadcast(GlobalEvent.VIDEO_WATCHED);
        }

        GlobalEventManager.Broadcast(GlobalEvent.ADS_FINISHED);
    }
}
