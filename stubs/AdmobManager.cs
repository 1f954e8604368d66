// Stand-in for the AdMob ad service: no ad is loaded or shown; showing or hiding one prints a line. Turning ads
// off is kept in PlayerPrefs.
using UnityEngine;

public class AdmobManager : MonoBehaviour
{
    public static AdmobManager Instance;

    public bool isAdvertsDisabled;

    private void Awake()
    {
        Instance = this;
    }

    public void Init(bool testing)
    {
        isAdvertsDisabled = PlayerPrefs.GetInt("adverts_disabled", 0) == 1;
    }

    public void LoadBanner(bool show)
    {
    }

    public void ShowInterstitial()
    {
        Debug.Log("Ad: interstitial shown");
    }

    public void ShowBanner()
    {
        Debug.Log("Ad: banner shown");
    }

    public void HideBanner()
    {
        Debug.Log("Ad: banner hidden");
    }

    public void DisableAllAds()
    {
        isAdvertsDisabled = true;
        PlayerPrefs.SetInt("adverts_disabled", 1);
    }
}
