using Android.Gms.Ads;
using Android.Gms.Common.Apis;
using Android.Gms.Games;
using Android.OS;
using Microsoft.Xna.Framework;
using SpaceInvaders;

namespace InvadersAndroidGame
{
    /// <summary>
    /// The app's launcher activity: it signs in to Play Games and then creates and runs the game.
    /// </summary>
    public class Activity1 : AndroidGameActivity
    {
        /// <summary>
        /// Static, so the screens reach the Play Games client without the activity. It is
        /// connected before the game runs.
        /// </summary>
        public static GoogleApiClient googleapiclient;

        protected override void OnCreate(Bundle i_SavedInstanceState)
        {
            base.OnCreate(i_SavedInstanceState);
            googleapiclient = new GoogleApiClient.Builder(this).AddApi(GamesClass.API).Build();
            googleapiclient.Connect();
            InvadersGame game = new InvadersGame(this);
            game.Run();
        }

        /// <summary>
        /// Shows an interstitial ad; the play screen calls it once a game over.
        /// </summary>
        public void adView()
        {
            InterstitialAd interstitialAd = new InterstitialAd(this);
            interstitialAd.AdUnitId = "YOUR_AD_UNIT_ID";
            interstitialAd.LoadAd(new AdRequest.Builder().Build());
            interstitialAd.Show();
        }
    }
}
