/*
 * Loads and shows one Google Mobile Ads interstitial, only while GlobalManager.IS_DEMO is true. A
 * single instance survives scene loads; Start asks CheckInterstitial for the first load. ShowAd
 * shows the ad if it is ready and always arms a 20-second timer. When that timer runs out, Update
 * reloads the ad if it is not loaded. OnDestroy releases the ad object.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour {
    public static AdManager Instance = null;

    InterstitialAd m_interstitial;

    float m_checkRequestTimer;

	private void Awake()
	{
		// A later duplicate destroys its whole GameObject and returns before touching Instance, so
		// the first manager stays the one in use.
		if (Instance != null)
		{
			Debug.LogWarning("AdManager Error!");

			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);
		Instance = this;
	}
    // Use this for initialization
    void Start ()
    { 
        CheckInterstitial();
    }

    public void CheckInterstitial()
    {
        if (!GlobalManager.IS_DEMO)
        {
            return;
        }

        // The ad object is created only once; after that, reloads come from the timer in Update.
        if(m_interstitial==null)
        {
            string adUnitId = "YOUR_AD_UNIT_ID";

            m_interstitial = new InterstitialAd(adUnitId);
            AdRequest request = new AdRequest.Builder().Build();
            m_interstitial.LoadAd(request);
        }
    }

    public void ShowAd()
    {
        if (!GlobalManager.IS_DEMO)
        {
            return;
        }

        if (m_interstitial!=null)
        {
            if (m_interstitial.IsLoaded())
            {
                m_interstitial.Show();
                m_checkRequestTimer = 20f;
            }
            else
            {
                // Whether or not the ad was shown, the same 20-second retry is armed for the
                // existing ad object.
                m_checkRequestTimer = 20f;
            }
        }
        else
        {
            CheckInterstitial();
        }
    }

    public void OnDestroy()
    {
        if(m_interstitial!=null)
        {
            m_interstitial.Destroy();
        }
    }


    private void Update()
    {
        if (!GlobalManager.IS_DEMO)
        {
            return;
        }

        if (m_interstitial == null)
        {
            return;
        }

        if (m_checkRequestTimer > 0)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is 0.
            m_checkRequestTimer -= Time.unscaledDeltaTime;
            if(m_checkRequestTimer<=0)
            {
                // This check runs only on the frame the timer crosses zero; the timer then stays
                // at or below zero until ShowAd arms it again.
                if (!m_interstitial.IsLoaded())
                {
                    AdRequest request = new AdRequest.Builder().Build();
                    m_interstitial.LoadAd(request);
                }
            }
        }
    }
}
