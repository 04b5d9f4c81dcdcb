/// <summary>
/// kConsumable is 0 and kEternal is 1 by declaration order.
/// </summary>
public enum Category
{
    kConsumable,
    kEternal
}

public static class AppSettings
{
    // common path for the custom UI elements
    public const string kCusomUIElementPath = "FrameworkElements/UIElements/";

    // rating counts
    public const int kRatingDialogKeyEventCount = 11;

    // ad counts
    public const int kAdDialogKeyEventCount = 1;
    /// <summary>
    /// Counts are compared against gameplay and key events elsewhere; changing them changes how
    /// often ratings and ads appear.
    /// </summary>
    public const int kAdFreeGamePlayCount = 4;

    //  store keys
    public const string kGoogleStoreKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    /// <summary>
    /// Placeholder identifiers here must be replaced with real store, ad and notification keys
    /// before a release build.
    /// </summary>
    public const string kAndriodAppId = "com.example.app";
    public const string kIOSAppId = "YOUR_IOS_APP_ID";

    public const bool kIsAmazon = false;
    public const bool kIsDevBuild = false;
    public const int kNewDealCounter = 0;
    /// <summary>
    /// Must match the name of the offer panel object it opens.
    /// </summary>
    public const string kNewDealName = "CoinsBuxTimedOfferContainerPanel";
    public const string kNewDealTitle = "LIMITED TIME OFFER";

    // Cross Promo App Ads(Taplink) Keys
    public const string kPhoneBanner = "YOUR_PHONE_BANNER_KEY";
    public const string kPhoneFullScreen = "YOUR_PHONE_FULLSCREEN_KEY";
    public const string kPhonePremium = "YOUR_PHONE_PREMIUM_KEY";

    public const string kTabletBanner = "YOUR_TABLET_BANNER_KEY";
    public const string kTabletFullScreen = "YOUR_TABLET_FULLSCREEN_KEY";
    public const string kTabletPremium = "YOUR_TABLET_PREMIUM_KEY";

    // Ad SDK keys
    public const string kUnityAds = "YOUR_UNITY_ADS_GAME_ID";

    // Notification SDK keys
    public const string kOneSignalAppId = "YOUR_ONESIGNAL_APP_ID";
    public const string kGoogleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER";

    // Cross Promo Website keys
    public const string kTaplighAds = "YOUR_CROSS_PROMO_KEY";

    // specifies if this is a patched build delivered to Iran in case of Iran sanctions
    public const bool kBuildForIran = false;

    // Database
	public const string kDBName = "SSS.db";
	/// <summary>
	/// Names of resources under the DBScripts folder, loaded without file extensions: the initial
	/// schema, its inserts, and updates run against SSS.db.
	/// </summary>
	public const string kDBResources = "DBScripts";
	public const string kInitDBScript = "initDb";
    public const string kInitDBInsertScripts = "initDbInserts";
	public const string kUpdateDBScripts = "updateDb";
};
