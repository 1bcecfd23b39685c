/*
 * Backs a DNN module control where a user enters a license key and registers it online or offline.
 * Page load shows the evaluation or registration state through setLabelInfo. The Check button
 * validates the inputs, verifies the offline keys or asks the licensing helper for the
 * installation status. On success it saves the key, replaces the domain's entry in the local
 * license-domain store with a fresh valid one and removes two cached license entries. Other
 * outcomes are reported through the status literal, module warnings or the registration-link row.
 */
#region

using System;
using System.Globalization;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using ZalneLix.Fusion.LS.Client;
using LicService = ZalneLix.Fusion.LS.Client.LicService;

using DotNetNuke.Entities.Host;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Exceptions;

using Fusion.PhotoAlbum.Components;
using Fusion.PhotoAlbum.Components.Licensing;

#endregion

namespace Fusion.PhotoAlbum.Views.UserControls
{
    public class FPALicense : PortalModuleBase
    {
        /// <summary>
        /// The single status output: evaluation days, registration results and exception messages
        /// all overwrite or append to its Text.
        /// </summary>
        protected Literal _litEvaldDaysInUse;
        protected TextBox _txtLicenseKey;
        protected Button _btnCheck;
        protected Label _lblRegisterInfo;
        protected Label _lblProperLicense;
        protected HtmlTableRow _trRegisterLinkPanel;
        protected HtmlTableRow _trProperLicense;
        protected HyperLink _hlRegisterLink;
        protected HyperLink _hlProperLicense;
        protected HyperLink _hlBuyLicense;
        protected Panel _pnlBuyLicense;
        /// <summary>
        /// The offline key and verify key boxes are required only when _chkOffline is checked. The
        /// online path ignores them.
        /// </summary>
        protected TextBox _txtLicenseOfflineKey;
        protected TextBox _txtEnterVerifyKey;
        protected CheckBox _chkOffline;

        /// <summary>
        /// Wires the Load and Click handlers during Init, so they are attached before the load and
        /// postback-event stages in which they fire.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        #region Event Handlers

        private void InitializeComponent()
        {
            //load event
            this.Load += this.page_Load;

            //check button event
            this._btnCheck.Click += this._btnCheck_Click;
        }

        private void _btnCheck_Click(object sender, EventArgs e)
        {
            try
            {
                // The status helper is built from the key box before the empty-key check, so it is
                // created even when the box is blank. The check then stops with a prompt in the
                // status literal.
                string FusionTypedomainAlias = LicenseUtilsConfig.ReturnProperAlias(Request);

                var licUtilInfo = LicenseUtilsConfig.ReturnLicenseInstallationStatus(Request, this._txtLicenseKey.Text);

                if(String.IsNullOrEmpty(this._txtLicenseKey.Text))
                {
                    this._litEvaldDaysInUse.Text = @"Please Enter License Key";
                    return;
                }
                
                LicService.InstallationStatus status = LicService.InstallationStatus.NotRegistered;

                // Offline path: both extra keys must be entered, and then OfflineRegistration
                // decides. A false result ends with the invalid-verification message and stores
                // nothing.
                if(this._chkOffline.Checked)
                {
                    if(String.IsNullOrEmpty(this._txtLicenseOfflineKey.Text))
                    {
                        DotNetNuke.UI.Skins.Skin.AddModuleMessage(this, this.LocalizeString("EnterLicenseOfflineKey.Text"), DotNetNuke.UI.Skins.Controls.ModuleMessage.ModuleMessageType.YellowWarning);
                        return;   
                    }

                    if(String.IsNullOrEmpty(this._txtEnterVerifyKey.Text))
                    {
                        DotNetNuke.UI.Skins.Skin.AddModuleMessage(this, this.LocalizeString("EnterVerifyKey.Text"), DotNetNuke.UI.Skins.Controls.ModuleMessage.ModuleMessageType.YellowWarning);
                        return;   
                    }

                    if(licUtilInfo.OfflineRegistration(this._txtLicenseOfflineKey.Text, this._txtEnterVerifyKey.Text, this._txtLicenseKey.Text, FusionTypedomainAlias))
                    {
                        RegisteredLicenseMonitorEx reg = new RegisteredLicenseMonitorEx { LicenseKey = this._txtLicenseKey.Text};

                        // The license is recorded as per-domain unless FeatureLicensed reports
                        // feature 1 as not licensed for this key, in which case it becomes
                        // per-host.
                        reg.LicenseFeature = Features.PerDomain;

                        if(!licUtilInfo.FeatureLicensed(this._txtLicenseKey.Text, 1))
                        {
                            reg.LicenseFeature = Features.PerHost;
                        }

                        reg.SaveLicenseKey();

                        // For a per-host license the host GUID replaces the site alias. The domain
                        // list and the stored row below then identify the installation instead of
                        // the domain.
                        if(reg.LicenseFeature == Features.PerHost)
                        {
                            FusionTypedomainAlias = global::DotNetNuke.Entities.Host.Host.GUID;
                        }

                        reg.Domains.AddEditDomain(FusionTypedomainAlias, DateTime.Now, LicService.InstallationStatus.InstallationIsValid.ToString());
                       
                        FusionPA_LicenseDomainsController fpalcon = new FusionPA_LicenseDomainsController();

                        var licenses = fpalcon.GetAll();

                        bool isAdd = false;

                        int i = -1;

                        // isAdd keeps only the last comparison. It is true, with i set to that
                        // row's id, when the loop breaks on the first match, and false when no row
                        // matches. Only that one row is deleted, so the add below replaces the
                        // entry instead of adding a second one for the same alias.
                        foreach(FusionPA_LicenseDomainsInfo item in licenses)
                        {
                            isAdd = (item.DecryptedDomain.ToLower() == FusionTypedomainAlias);

                            if(isAdd)
                            {
                                i = item.DomainLicId;
                                break;
                            }
                        }

                        if(isAdd)
                        {
                            fpalcon.Delete(i);
                        }

                        // LastCheck is stored as text formatted with the en-US culture, so its
                        // form does not depend on the server's culture.
                        FusionPA_LicenseDomainsInfo fpalInfo = new FusionPA_LicenseDomainsInfo { EncryptInput = true, Domain = FusionTypedomainAlias, DomainStatus = LicService.InstallationStatus.InstallationIsValid.ToString(), LastCheck = DateTime.Now.ToString(new CultureInfo("en-US"))};

                        fpalcon.Add(fpalInfo);

                        // Success shows the proper-license row linking to the download URL, then
                        // refreshes the status literal through setLabelInfo.
                        this._trProperLicense.Visible = true;

                        this._lblProperLicense.Text = this.LocalizeString("_lblProperLicense.Text");
                        this._hlProperLicense.Text = this.LocalizeString("_hlProperLicense.Text");
                        this._hlProperLicense.NavigateUrl = licUtilInfo.GetApplicationDownloadUrl();

                        this.setLabelInfo();

                        // Both cached license entries are dropped when present, so values cached
                        // before this registration are no longer read from the cache.
                        if(HttpContext.Current.Cache["FusionPA_License_IsExpired_Cache"] != null)
                        {
                            HttpContext.Current.Cache.Remove("FusionPA_License_IsExpired_Cache");
                        }

                        if(HttpContext.Current.Cache["FusionPA_License_Domains_Cache"] != null)
                        {
                            HttpContext.Current.Cache.Remove("FusionPA_License_Domains_Cache");
                        }

                        // Returning here skips the URL that the end of the handler appends to the
                        // status literal.
                        return;
                    }

                    this._litEvaldDaysInUse.Text = @"Your verification code is invalid! Offline license registration process incomplete";
                    return;
                }

                //online license registration
                status = licUtilInfo.GetInstallationStatus();

                if(status == LicService.InstallationStatus.NotRegistered)
                {
                    // NotRegistered writes a registration link and then falls through to the URL
                    // append at the end. The literal then holds the link plus a second URL as
                    // text.
                    this._litEvaldDaysInUse.Text = $@"Please register your license at: <a href=""{licUtilInfo.GetApplicationRegistrationUrl()}"">Register</a>";
                }
                else if(status == LicService.InstallationStatus.LocationInvalid)
                {
                    // LocationInvalid shows the registration row naming the current alias and
                    // returns, skipping the URL append.
                    this._trRegisterLinkPanel.Visible = true;
                    this._lblRegisterInfo.Text = this.LocalizeString("_lblRegisterInfo.Text") + " " + FusionTypedomainAlias;
                    this._hlRegisterLink.Text = this.LocalizeString("_hlRegisterLink.Text");
                    this._hlRegisterLink.NavigateUrl = licUtilInfo.GetApplicationRegistrationUrl();

                    return;
                }
                else if(status == LicService.InstallationStatus.InstallationIsValid)
                {
                    // Online success always records a per-domain license under the site alias,
                    // with no per-host check. The remaining steps mirror the offline success
                    // branch.
                    RegisteredLicenseMonitorEx reg = new RegisteredLicenseMonitorEx { LicenseKey = this._txtLicenseKey.Text, LicenseFeature = Features.PerDomain };

                    reg.SaveLicenseKey();

                    reg.Domains.AddEditDomain(FusionTypedomainAlias, DateTime.Now, LicService.InstallationStatus.InstallationIsValid.ToString());

                    FusionPA_LicenseDomainsController fpalcon = new FusionPA_LicenseDomainsController();

                    var licenses = fpalcon.GetAll();

                    bool isAdd = false;

                    int i = -1;

                    foreach(FusionPA_LicenseDomainsInfo item in licenses)
                    {
                        isAdd = (item.DecryptedDomain.ToLower() == FusionTypedomainAlias);

                        if(isAdd)
                        {
                            i = item.DomainLicId;
                            break;
                        }
                    }

                    if(isAdd)
                    {
                        fpalcon.Delete(i);
                    }

                    FusionPA_LicenseDomainsInfo fpalInfo = new FusionPA_LicenseDomainsInfo { EncryptInput = true, Domain = FusionTypedomainAlias, DomainStatus = LicService.InstallationStatus.InstallationIsValid.ToString(), LastCheck = DateTime.Now.ToString(new CultureInfo("en-US"))};

                    fpalcon.Add(fpalInfo);

                    this._trProperLicense.Visible = true;

                    this._lblProperLicense.Text = this.LocalizeString("_lblProperLicense.Text");
                    this._hlProperLicense.Text = this.LocalizeString("_hlProperLicense.Text");
                    this._hlProperLicense.NavigateUrl = licUtilInfo.GetApplicationDownloadUrl();

                    this.setLabelInfo();

                    if(HttpContext.Current.Cache["FusionPA_License_IsExpired_Cache"] != null)
                    {
                        HttpContext.Current.Cache.Remove("FusionPA_License_IsExpired_Cache");
                    }

                    if(HttpContext.Current.Cache["FusionPA_License_Domains_Cache"] != null)
                    {
                        HttpContext.Current.Cache.Remove("FusionPA_License_Domains_Cache");
                    }

                    return;
                }
                else
                {
                    string additionalInfo = "";
                    
                    // A status without a case here leaves additionalInfo empty, so the literal
                    // reads "License status: " with nothing after it.
                    switch(status)
                    {
                        case LicService.InstallationStatus.InstallationIsExpired:
                            additionalInfo = "License expired";
                            break;
                        case LicService.InstallationStatus.InstallationIsInvalid:
                            additionalInfo = "License invalid";
                            break;
                        case LicService.InstallationStatus.LocationInvalid:
                            additionalInfo = "Location invalid";
                            break;
                        case LicService.InstallationStatus.Pending:
                            additionalInfo = "Pending";
                            break;
                        case LicService.InstallationStatus.NotRegistered:
                            additionalInfo = "Not Registered";
                            break;
                    }

                    this._litEvaldDaysInUse.Text = $@"License status: {additionalInfo}";
                }

                // Reached only for NotRegistered and the statuses handled by the switch. It
                // appends the download URL when the helper reports a valid installation and the
                // registration URL otherwise, as plain text after a <br>.
                if(licUtilInfo.InstallationIsValid())
                {
                    this._litEvaldDaysInUse.Text += @"<br>" + licUtilInfo.GetApplicationDownloadUrl();
                }
                else
                {
                    this._litEvaldDaysInUse.Text += @"<br>" + licUtilInfo.GetApplicationRegistrationUrl();
                }
            }
            catch(Exception ex)
            {
                // Any exception is logged and its message replaces the status literal's text.
                Exceptions.LogException(ex);
                this._litEvaldDaysInUse.Text = ex.Message;
            }
        }

        /// <summary>
        /// Runs on every request, including the Check button's postback, and before the Click
        /// handler. The two rows it hides are therefore visible only when a Click branch sets them,
        /// and the buy panel stays visible unless setLabelInfo hides it.
        /// </summary>
        private void page_Load(object sender, EventArgs e)
        {
            try
            {
                this._pnlBuyLicense.Visible = true;

                this.setLabelInfo();

                this._trRegisterLinkPanel.Visible = false;
                this._trProperLicense.Visible = false;

                this._hlBuyLicense.NavigateUrl = "http://www.vendor.example/buy-now";
            }
            catch(Exception ex)
            {
                Exceptions.LogException(ex);
                DotNetNuke.UI.Skins.Skin.AddModuleMessage(this, ex.Message, DotNetNuke.UI.Skins.Controls.ModuleMessage.ModuleMessageType.RedError);
            }
        }

        private void setLabelInfo()
        {
            // With no domain registered, it reports the evaluation state looked up by the
            // request's host name, while the message names the alias from ReturnProperAlias. Once
            // any domain is registered, it hides the buy panel and reports the alias as
            // registered.
            string FusionTypedomainAlias = LicenseUtilsConfig.ReturnProperAlias(Request);

            if(!LicenseTools.IsAnyDomainRegistered())
            {
                if(LicenseTools.IsEvaluationExpired(this.Request.Url.Host))
                {
                    this._litEvaldDaysInUse.Text = $@"Evaluation has expired for domain: {FusionTypedomainAlias}";
                }
                else
                {
                    this._litEvaldDaysInUse.Text = $@"Your evaluation will expire in {LicenseTools.ReturnEvaluationDaysLeft(this.Request.Url.Host)} days for domain: {FusionTypedomainAlias}";
                }
            }
            else
            {
                this._pnlBuyLicense.Visible = false;

                this._litEvaldDaysInUse.Text = @"Your domain: " + FusionTypedomainAlias + @" is registered!";
            }
        }

        #endregion
    }
}
