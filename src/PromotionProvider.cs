using UnityEngine;

/// <summary>
/// Common contract for promotion sources: check with hasInterstitial before showInterstitial, and
/// AdIsShowing reports whether one is on screen.
/// </summary>
public abstract class PromotionProvider : MonoBehaviour {

    //Show a promotional ad.
    public abstract void showInterstitial();

    //Check if there is an interstitial to be shown
    public abstract bool hasInterstitial();

    public abstract bool AdIsShowing();
};
