/*
 * Checks the licence panel on the settings screen by posting its form back with different field
 * sets, and expects each refusal message with no new exception in the site's log. It also tests
 * the licence classes directly in the test process: how the domain list matches and updates
 * entries, how the registered-domain pairs are built and checked, and how a second evaluation
 * monitor reads back the first use that the first one stored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Fusion.PhotoAlbum.Components.Licensing;
using Xunit;
using ZalneLix.Fusion.LS.Client.LicService;

namespace Fusion.PhotoAlbum.Tests
{
    /// <summary>The licence panel on the running site, and the rules its domain list rests on.</summary>
    public class LicenseTests
    {
        /// <summary>
        /// This is the form name of the panel's Check button. Posting it with a value makes the
        /// server treat the request as a click on that button.
        /// </summary>
        private const string Check = "ModuleControl$_ctlFPALicense$_btnCheck";

        /// <summary>
        /// The settings page for module 5 is fetched and then posted back with the given fields
        /// plus the button. The event target stays empty because the click comes from the button's
        /// own field.
        /// </summary>
        private static string CheckKey(Dictionary<string, string> fields)
        {
            string path = "/Default.aspx?ctl=ModuleSettings&mid=5";
            fields[Check] = "Check";
            return Site.PostBack(path, Site.Get(path), "", fields);
        }

        [Fact]
        public void CheckAsksForAKeyIsRefusedOnlineAndNeedsBothOfflineFields()
        {
            // A snapshot of the exception log, compared at the end to show that none of these
            // refusals logged an exception.
            string log = Site.ExceptionLog;
            Assert.Contains("Please Enter License Key", CheckKey(new Dictionary<string, string>()));

            string online = CheckKey(new Dictionary<string, string> { { "ModuleControl$_ctlFPALicense$_txtLicenseKey", "TEST-KEY-1" } });
            Assert.Contains("Please register your license at: <a href=\"http://127.0.0.1:8080/license-server/register?product=Fusion.PhotoAlbum\">Register</a><br>http://127.0.0.1:8080/license-server/register", online);

            var offline = new Dictionary<string, string> { { "ModuleControl$_ctlFPALicense$_txtLicenseKey", "TEST-KEY-1" }, { "ModuleControl$_ctlFPALicense$_chkOffline", "on" } };
            // With the offline box ticked, the fields are asked for one at a time: first the
            // offline key, then the verification key, and only then is the code itself checked.
            Assert.Contains("YellowWarning\">Please enter the offline license key.", CheckKey(offline));
            offline["ModuleControl$_ctlFPALicense$_txtLicenseOfflineKey"] = "OFFLINE-1";
            Assert.Contains("YellowWarning\">Please enter the verification key.", CheckKey(offline));
            offline["ModuleControl$_ctlFPALicense$_txtEnterVerifyKey"] = "VERIFY-1";
            string refused = CheckKey(offline);
            Assert.Contains("Your verification code is invalid! Offline license registration process incomplete", refused);

            // The refused checks must leave the trial in force on the gallery page.
            Assert.Contains("Your evaluation will expire in", Site.Get("/Default.aspx"));
            Assert.Equal(log, Site.ExceptionLog);
        }

        [Fact]
        public void DomainListMatchesCaseSensitivelyAndUpdatesInPlace()
        {
            var domains = new LicenseDomainsInfo();
            domains.AddEditDomain("example.com", new DateTime(2026, 1, 1), "Pending");
            // A name that differs only in case is added as a second entry.
            domains.AddEditDomain("Example.com", new DateTime(2026, 1, 2), "NotRegistered");
            // An exact match updates the first entry in place, replacing its status and check
            // date, so the list still holds two entries.
            domains.AddEditDomain("example.com", new DateTime(2026, 1, 3), "LocationInvalid");

            Assert.Equal(2, domains._listDomains.Count);
            Assert.Equal("LocationInvalid", domains._listDomains[0].DomainStatus);
            Assert.Equal(new DateTime(2026, 1, 3), domains._listDomains[0].LastDateCheck);
        }

        [Fact]
        public void RegisteredPairsAreLowercaseKeepTheFirstAndRefuseAnUnknownStatus()
        {
            // The constructor reads the site's storage; only the property's rules are wanted here.
            var monitor = (RegisteredLicenseMonitorEx)FormatterServices.GetUninitializedObject(typeof(RegisteredLicenseMonitorEx));
            monitor.Domains = new LicenseDomainsInfo();
            monitor.Domains.AddEditDomain("Example.com", DateTime.Now, "Pending");
            monitor.Domains.AddEditDomain("example.com", DateTime.Now, "NotRegistered");
            monitor.Domains.AddEditDomain("", DateTime.Now, "Pending");

            // The pairs lowercase each name and keep the first status per lowercased name, so
            // "Example.com" gives Pending and the later NotRegistered entry is dropped. The entry
            // with an empty name is left out.
            var pairs = monitor.RegisteredDomainsPairs;
            Assert.Equal(new Dictionary<string, InstallationStatus> { { "example.com", InstallationStatus.Pending } }, pairs);

            monitor.Domains.AddEditDomain("other.example", DateTime.Now, "Bogus");
            // A status string that matches no InstallationStatus name makes the property throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => monitor.RegisteredDomainsPairs);
        }

        [Fact]
        public void EvaluationMonitorKeepsItsFirstUse()
        {
            // The first use is stored to the second, so a later instance reads it back to the second.
            using (var first = new EvaluationLicenseMonitor())
            using (var second = new EvaluationLicenseMonitor())
            {
                Assert.InRange((second.FirstUseDate - first.FirstUseDate).Duration(), TimeSpan.Zero, TimeSpan.FromSeconds(1));
                Assert.False(second.Invalid);
                // A first use made just now must still count as at least one day.
                Assert.True(second.DaysInUse >= 1);
                Assert.True(second.FirstUseDate <= DateTime.UtcNow);
            }
        }
    }
}
