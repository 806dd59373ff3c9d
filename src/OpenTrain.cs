/*
 * Initializes Unity Ads where supported and offers showAd, which plays a rewarded video and
 * reports through a callback whether it finished.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class OpenTrain : MonoBehaviour
{
	void Awake(){
		if (Advertisement.isSupported) {
			Advertisement.Initialize("YOUR_GAME_ID", false);
		} else {
			Debug.Log("Platform not supported");
		}

	}

    /// <summary>
    /// Generic callback type; showAd uses it with bool.
    /// </summary>
    public delegate void UnityAdsCallback<T>(T value);

    public static void showAd(UnityAdsCallback<bool> onVideoPlayed)
    {
                string zoneId = "rewardedVideo";
                ShowOptions options = new ShowOptions();
       // Only Finished reports true; Skipped and Failed report false.
       options.resultCallback = result => {
                    switch(result)
                    {
                        case UnityEngine.Advertisements.ShowResult.Finished:
                            onVideoPlayed(true);
                            break;
                        case UnityEngine.Advertisements.ShowResult.Skipped:
                            onVideoPlayed(false);/* Your code's response to a skipped video */
                            break;
                        case UnityEngine.Advertisements.ShowResult.Failed:
                            onVideoPlayed(false);/* Your code's response to a failed show */
                            break;
                    }
                };
		onVideoPlayed (false);
                
                // The video plays only if the placement is ready; otherwise the result callback
                // above never fires.
                if (Advertisement.IsReady (zoneId))
                        Advertisement.Show (zoneId, options);
        

    }
}
