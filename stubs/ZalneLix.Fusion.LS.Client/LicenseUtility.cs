// Stand-in for the ZalneLix licence client library (the maker's own, not obtainable).
// Replaces the client's LicenseUtility, which asked the maker's licence server about a key.
// That server can't be had, so this stand-in behaves as a server that always refuses: every key
// is NotRegistered and every check answers false. Its addresses come from the appSetting
// "LicenseServerUrl".
using System;
using System.Configuration;
using System.Reflection;
using ZalneLix.Fusion.LS.Client.LicService;

namespace ZalneLix.Fusion.LS.Client
{
    public class LicenseUtility
    {
        private readonly string productName;

        public LicenseUtility(Assembly assembly, string licenseKey, string alias)
        {
            productName = assembly.GetName().Name;
        }

        public InstallationStatus GetInstallationStatus()
        {
            return InstallationStatus.NotRegistered;
        }

        public bool InstallationIsValid()
        {
            return false;
        }

        public bool OfflineRegistration(string offlineKey, string verifyKey, string licenseKey, string alias)
        {
            return false;
        }

        public bool FeatureLicensed(string licenseKey, int feature)
        {
            return false;
        }

        public string GetApplicationRegistrationUrl()
        {
            return ReturnServerUrl() + "/register?product=" + Uri.EscapeDataString(productName);
        }

        public string GetApplicationDownloadUrl()
        {
            return ReturnServerUrl() + "/download?product=" + Uri.EscapeDataString(productName);
        }

        private static string ReturnServerUrl()
        {
            return (ConfigurationManager.AppSettings["LicenseServerUrl"] ?? string.Empty).TrimEnd('/');
        }
    }
}
