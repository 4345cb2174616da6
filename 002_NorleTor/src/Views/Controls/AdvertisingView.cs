namespace NorleTor.Views.Controls
{
    using Plugin.MauiMTAdmob;
    using Plugin.MauiMTAdmob.Controls;
    using Plugin.MauiMTAdmob.Extra;

    public class AdvertisingView : MTAdView
    {
        public AdvertisingView() : base()
        {

        }


    }//class

}//namespace
