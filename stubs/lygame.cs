// Stand-in for the lygame SDK (ads, toast, vibration, sign-in), which can't be had here. Ads print
// what opens and report that it opened, and a video (an ad with a closed callback) that it closed;
// toasts print; there is no WeChat here, so sign-in is not supported.
using System;

namespace lygame
{
    public delegate void OpenAdResultCallback(bool isSuccess);
    public delegate void OnAdClosedCallback(bool isReward);
    public delegate void OnLoginSuccessListener(LoginInfo data);
    public delegate void OnLoginFailListener(string data);

    public class LoginInfo { public string openId; }

    public static class LyAds
    {
        public static void openAd(string adId, OpenAdResultCallback openCallback = null, OnAdClosedCallback closedCallback = null)
        {
            Console.WriteLine("[ad] open " + adId);
            openCallback?.Invoke(true);
            closedCallback?.Invoke(true);
        }

        public static void openExpressAd(string adId, int width, int height, int left, int top, OpenAdResultCallback openCallback, OnAdClosedCallback closedCallback)
        {
            Console.WriteLine($"[ad] open {adId} width {width} height {height} left {left} top {top} (per mille)");
            openCallback?.Invoke(true);
        }

        public static void loadExpressAd(string adId, int width, int height) { Console.WriteLine($"[ad] load {adId} width {width} height {height}"); }
        public static void closeAd(string adId) { Console.WriteLine("[ad] close " + adId); }
    }

    public static class LyGames
    {
        public static void showToast(string text) { Console.WriteLine("[toast] " + text); }
        public static void vibrate(int milliseconds, int amplitude) { Console.WriteLine("[vibrate] " + milliseconds + " ms"); }
    }

    public static class LyAccount
    {
        public static bool isSupportLogin(string platform) => false;
        public static void login(string platform, OnLoginSuccessListener onSuccess, OnLoginFailListener onFail) { onFail?.Invoke("no " + platform + " here"); }
    }
}
