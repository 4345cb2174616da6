 /*
  * Android launcher activity, locked to landscape. It handles size, orientation, UI mode, layout
  * and density changes itself instead of being recreated, and on create it starts the mobile ads
  * SDK and hands itself to RequireReview.
  */
 using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Gms.Ads;
using NorleTor.Droid.DependencyServices;

namespace NorleTor;
[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Landscape)]
public class MainActivity : MauiAppCompatActivity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        MobileAds.Initialize(this);
        RequireReview.CurrentActivity = this;
    }

}
