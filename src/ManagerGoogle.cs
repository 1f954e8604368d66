/*
 * Wraps billing and AdMob calls for the scene and hides the purchase button once adverts are
 * disabled. Init maps SKUs before it starts billing, then starts ads.
 */
using UnityEngine;

public class ManagerGoogle : MonoBehaviour {
  public static ManagerGoogle Instance;

  public GameObject purchase_btn;

  void Awake() {
    Instance = this;
  }

  public void Init() {
    BillingManager.Instance.MapSKU();

    BillingManager.Instance.Init();

    AdmobManager.Instance.Init(true);

    if (AdmobManager.Instance.isAdvertsDisabled) {
      purchase_btn.SetActive(false);
    }
  }

  /// <summary>
  /// last_time and bannertime limit ShowFullscreenBanner to one interstitial per 90 seconds of
  /// Time.time.
  /// </summary>
  private float last_time = 0.0f;
  private float bannertime = 90.0f;

  private void InitAds() {
    AdmobManager.Instance.Init(true);
  }

  public void InitFacebook() { }
  private void FacebookPost() { }
  public void FacebookButton() {
  }

  public void LoadInterstitialAd() {
    AdmobManager.Instance.LoadBanner(false);
  }

  public void ShowFullscreenBanner() {
    if (!IsAdmobDisabled()) {
      float rtime = Time.time;
      // Because last_time starts at 0, a call before 90 seconds of play shows nothing, and a call
      // at 95 shows one and blocks others until 185.
      if (rtime - last_time >= bannertime) {
        last_time = rtime;
        AdmobManager.Instance.ShowInterstitial();
      }
    }
  }

  public void HideSmallBanner() {
    AdmobManager.Instance.HideBanner();
  }

  public void ShowSmallBanner() {
    if (!IsAdmobDisabled()) {
      AdmobManager.Instance.ShowBanner();
    }
  }

  public void DisableAdmob() {
    AdmobManager.Instance.DisableAllAds();
    purchase_btn.SetActive(false);
  }

  public bool IsAdmobDisabled() {
    return AdmobManager.Instance.isAdvertsDisabled;
  }
}
