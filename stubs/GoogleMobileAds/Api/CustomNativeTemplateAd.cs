// Stands in for the Google Mobile Ads plugin's CustomNativeTemplateAd; only its name is used.
namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd { }
}
