/*
 * Event arguments that carry the CustomNativeTemplateAd instance a custom native ad event refers
 * to.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeEventArgs()
        {
            // the default constructor.
        }
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
