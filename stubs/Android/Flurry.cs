// Stand-in for the Flurry SDK (Analytics and Ads), an ad service out of reach here: the interstitial is
// ready as soon as it is fetched, and showing it prints a line and closes it.
using System;
using Android.Content;

namespace Flurry.Analytics
{
    public static class FlurryAgent
    {
        public static void Init(Context context, string apiKey) { }
        public static void OnEndSession(Context context) { }
    }
}

namespace Flurry.Ads
{
    public class ErrorEventArgs : EventArgs { }

    public class FlurryAdInterstitial : Java.Lang.Object
    {
        string adSpace;
        public FlurryAdInterstitial(Context context, string adSpace) { this.adSpace = adSpace; }
#pragma warning disable CS0067
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler AppExit;
#pragma warning restore CS0067
        public event EventHandler Close;
        public bool IsReady { get; private set; }
        public void FetchAd() { IsReady = true; Console.WriteLine("ad: " + adSpace + " ready"); }
        public void Destroy() { IsReady = false; }
        public void DisplayAd() { Console.WriteLine("ad: " + adSpace + " shown"); Close?.Invoke(this, EventArgs.Empty); }
    }
}
