// Stand-in for Google's mobile ads: an interstitial ad that prints a line where it would show.
using System;
using Android.Content;

namespace Android.Gms.Ads
{
    /// <summary>
    /// A full-screen ad.
    /// </summary>
    public class InterstitialAd
    {
        private string m_AdUnitId;
        private bool m_IsLoaded;

        public InterstitialAd(Context i_Context)
        {
        }

        public string AdUnitId
        {
            get { return m_AdUnitId; }
            set { m_AdUnitId = value; }
        }

        public void LoadAd(AdRequest i_Request)
        {
            m_IsLoaded = true;
        }

        public void Show()
        {
            if (m_IsLoaded)
            {
                Console.WriteLine("Ads: interstitial ad {0} shown", m_AdUnitId);
            }
        }
    }

    /// <summary>
    /// What an ad is loaded for.
    /// </summary>
    public class AdRequest
    {
        /// <summary>
        /// Builds a request.
        /// </summary>
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
