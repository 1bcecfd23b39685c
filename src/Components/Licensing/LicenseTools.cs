/*
 * Static entry points that answer licensing questions, each caching its answer in the ASP.NET
 * application cache for the 15-minute absolute timeout set in LicenseConsts. Trial answers come
 * from a TrialChecker built on the executing assembly. Domain and feature answers come from
 * constructing a RegisteredLicenseMonitorEx, whose constructor loads and rechecks the stored
 * domains. IsDomainRegistered and IsAnyDomainRegistered build on ReturnAllLicensedDomains and
 * ReturnLicenseFeatureType, so they share those caches. Every method needs HttpContext.Current to
 * be set.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ZalneLix.Fusion.LS.Client;
using System.Reflection;
using ZalneLix.Fusion.LS.Client.LicService;
using DotNetNuke.Entities.Portals;

namespace Fusion.PhotoAlbum.Components.Licensing
{
	public abstract class LicenseTools
	{
		private const int _trialDays = 14;
		private const int _extendedTrialDays = 14;

		#region real methods

		/// <summary>
		/// The cache key does not include pHostUrl, so the result computed for the first caller's
		/// host is returned for any host until the entry expires.
		/// </summary>
		public static bool IsEvaluationExpired(string pHostUrl)
		{
			bool expired = false;

			if (HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_IsExpired_Cache] == null)
			{
				TrialChecker dt = new TrialChecker(Assembly.GetExecutingAssembly(), pHostUrl);
				dt.Check();
				expired = dt.IsExpired;

				DateTime oAbsoluteCacheExpiration = DateTime.Now.AddMinutes(LicenseConsts._c_FusionPA_License_CacheTimeout);

				// Checked again before Add so that a value a concurrent request stored in the
				// meantime is kept; the locally computed result is still returned.
				if (HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_IsExpired_Cache] == null)
				{
					HttpContext.Current.Cache.Add(LicenseConsts._c_FusionPA_License_IsExpired_Cache, expired, null, oAbsoluteCacheExpiration, TimeSpan.Zero, System.Web.Caching.CacheItemPriority.High, null);
				}
			}
			else
			{
				expired = (bool)HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_IsExpired_Cache];
			}

			return expired;
		}

		public static int ReturnEvaluationDaysLeft(string pHostUrl)
		{
			int daysLeft = 0;

			if (HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_NoOfDaysLeft_Cache] == null)
			{
				TrialChecker dt = new TrialChecker(Assembly.GetExecutingAssembly(), pHostUrl);
				dt.Check();
				// Rounds the remaining TotalDays to the nearest whole day through the "0" format,
				// so 3.6 days gives "4" and then 4. As above, the cache key ignores pHostUrl.
				daysLeft = Convert.ToInt32(dt.ExpireTime.TotalDays.ToString("0"));

				DateTime oAbsoluteCacheExpiration = DateTime.Now.AddMinutes(LicenseConsts._c_FusionPA_License_CacheTimeout);

				if (HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_NoOfDaysLeft_Cache] == null)
				{
					HttpContext.Current.Cache.Add(LicenseConsts._c_FusionPA_License_NoOfDaysLeft_Cache, daysLeft, null, oAbsoluteCacheExpiration, TimeSpan.Zero, System.Web.Caching.CacheItemPriority.High, null);
				}
			}
			else
			{
				daysLeft = (int)HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_NoOfDaysLeft_Cache];
			}


			return daysLeft;
		}

		/// <summary>
		/// The cached dictionary instance is handed to every caller, so any change made to the
		/// returned dictionary is seen by all later callers until the entry expires.
		/// </summary>
		public static Dictionary<string, InstallationStatus> ReturnAllLicensedDomains()
		{
			Dictionary<string, InstallationStatus> _baseListDomains;
			if (HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_Domains_Cache] == null)
			{
				RegisteredLicenseMonitorEx _baseLicCollection = new RegisteredLicenseMonitorEx();

				_baseListDomains = _baseLicCollection.RegisteredDomainsPairs;

				DateTime oAbsoluteCacheExpiration = DateTime.Now.AddMinutes(LicenseConsts._c_FusionPA_License_CacheTimeout);

				if (HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_Domains_Cache] == null)
				{
					HttpContext.Current.Cache.Add(LicenseConsts._c_FusionPA_License_Domains_Cache, _baseListDomains, null, oAbsoluteCacheExpiration, TimeSpan.Zero, System.Web.Caching.CacheItemPriority.High, null);
				}
			}
			else
			{
				_baseListDomains = (Dictionary<string, InstallationStatus>)HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_Domains_Cache];
			}

			return _baseListDomains;
		}

		public static bool IsDomainRegistered(string domainName)
		{
			Dictionary<string, InstallationStatus> _baseListDomains = ReturnAllLicensedDomains();

			// With a per-host license, the lookup key becomes the lowercased host GUID, whatever
			// domainName was passed.
			if (ReturnLicenseFeatureType() == Features.PerHost)
			{
				domainName = DotNetNuke.Entities.Host.Host.GUID.ToLower();
			}

			// Keys are lowercased in RegisteredDomainsPairs, so a mixed-case domainName only
			// matches if the caller lowercased it.
			if (_baseListDomains.ContainsKey(domainName))
			{
				return (_baseListDomains[domainName] == InstallationStatus.REGISTERED);
			}
			else
			{
				// Fallback: walks every portal alias and returns the status of the first alias
				// found in the list, or false if none is found.
				PortalAliasCollection portalAliases = PortalAliasController.Instance.GetPortalAliases();
				bool found = false;
				foreach (PortalAliasInfo pai in portalAliases.Values)
				{
					if (_baseListDomains.ContainsKey(pai.HTTPAlias.ToLower())) 
						return (_baseListDomains[pai.HTTPAlias.ToLower()] == InstallationStatus.REGISTERED);
				}

				return found;
			}
		}

		/// <summary>
		/// An empty list gives false; the loop stops at the first REGISTERED entry.
		/// </summary>
		public static bool IsAnyDomainRegistered()
		{
			Dictionary<string, InstallationStatus> _baseListDomains = ReturnAllLicensedDomains();

			bool HasRegistered = false;
			foreach (KeyValuePair<string, InstallationStatus> item in _baseListDomains)
			{
				if (item.Value == InstallationStatus.REGISTERED)
				{
					HasRegistered = true;
					break;
				}
			}
			return HasRegistered;
		}

		public static Features ReturnLicenseFeatureType()
		{
			// Default used before anything is cached; the monitor also reports PerDomain when no
			// key file exists.
			Features _baseLicFeature = Features.PerDomain;
			if (HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_Feature_Cache] == null)
			{
				// This monitor is separate from the one ReturnAllLicensedDomains builds, so a
				// cache miss here repeats the key file read and the domain recheck.
				RegisteredLicenseMonitorEx _licMonitor = new RegisteredLicenseMonitorEx();

				_baseLicFeature = _licMonitor.LicenseFeature;

				DateTime oAbsoluteCacheExpiration = DateTime.Now.AddMinutes(LicenseConsts._c_FusionPA_License_CacheTimeout);

				if (HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_Feature_Cache] == null)
				{
					HttpContext.Current.Cache.Add(LicenseConsts._c_FusionPA_License_Feature_Cache, _baseLicFeature, null, oAbsoluteCacheExpiration, TimeSpan.Zero, System.Web.Caching.CacheItemPriority.High, null);
				}
			}
			else
			{
				_baseLicFeature = (Features)HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_Feature_Cache];
			}

			return _baseLicFeature;
		}
		#endregion real methods
	}
}
