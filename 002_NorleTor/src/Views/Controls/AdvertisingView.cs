/*
 * Ad banner control that adds nothing to its plugin MTAdView base.
 */
namespace NorleTor.Views.Controls
{
    using Plugin.MauiMTAdmob;
    using Plugin.MauiMTAdmob.Controls;

    public class AdvertisingView : MTAdView
    {
        public AdvertisingView() : base()
        {

        }


    }//class

}//namespace
