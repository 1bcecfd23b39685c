/*
 * Cache keys, the license cache timeout and the license key file name, shared by LicenseTools,
 * RegisteredLicenseMonitorEx and LicenseUtilsConfig.
 */
namespace Fusion.PhotoAlbum.Components.Licensing
{
	public abstract class LicenseConsts
	{
		/// <summary>
		/// Used as an absolute expiry, so an entry is dropped 15 minutes after it is added, however
		/// often it is read.
		/// </summary>
		public const int _c_FusionPA_License_CacheTimeout	= 15; //  minutes

		public const string _c_FusionPA_TabsPortalAlias_Cache = "FusionPA_TabsPortalAlias_Cache";
		public const string _c_FusionPA_License_IsExpired_Cache = "FusionPA_License_IsExpired_Cache";
		public const string _c_FusionPA_License_Domains_Cache = "FusionPA_License_Domains_Cache";

		// Constants
		public const string _c_FusionPA_License_Trial_Guid = "50554cb2-b1e6-4cef-a6ec-fca08293ff5c";

		public const string _c_FusionPA_License_NoOfDaysLeft_Cache = "FusionPA_License_NoOfDaysLeft_Cache";

		public const string _c_LicenseKeyFileName = "fpalic.rgv";

		public const string _c_FusionPA_License_Feature_Cache = "FusionPA_License_Feature_Cache";
	}
}
