// Stand-in for DotNetNuke's module framework (DotNetNuke.dll and DotNetNuke.Web.Mvp.dll): service
// locators, module controls, module context and settings, actions and the MVP base classes.
// No registry serves DotNetNuke; this keeps module settings in MariaDB for a one-portal site.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Web;
using System.Web.UI;
using Dapper;
using DotNetNuke.Data;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;
using WebFormsMvp;

namespace DotNetNuke.Framework
{
    public abstract class ServiceLocator<TContract, TSelf> where TSelf : ServiceLocator<TContract, TSelf>, new()
    {
        private static readonly Lazy<TContract> instance = new Lazy<TContract>(() => new TSelf().GetFactory()());

        public static TContract Instance
        {
            get { return instance.Value; }
        }

        protected abstract Func<TContract> GetFactory();
    }
}

namespace DotNetNuke.ComponentModel
{
    public abstract class ComponentBase<TContract, TType> where TType : class, TContract, new()
    {
        private static readonly Lazy<TContract> instance = new Lazy<TContract>(() => new TType());

        public static TContract Instance
        {
            get { return instance.Value; }
        }
    }
}

namespace DotNetNuke.Security
{
    public enum SecurityAccessLevel
    {
        View = 0,
        Edit = 1,
        /// <summary>
        /// Only three levels exist in this stub; DotNetNuke also has others, such as Admin at 2.
        /// </summary>
        Host = 3
    }
}

namespace DotNetNuke.Entities.Modules.Actions
{
    public class ModuleAction
    {
        public ModuleAction(int id, string title, string cmdName, string cmdArg, string icon, string url, string clientScript, bool useActionEvent, DotNetNuke.Security.SecurityAccessLevel secure, bool visible, bool newWindow)
        {
            // Only title, url, secure and visible are kept; the id, command, icon, script and
            // window arguments are dropped, while DotNetNuke's ModuleAction stores them.
            Title = title;
            Url = url;
            Secure = secure;
            Visible = visible;
        }

        public string Title { get; set; }
        public string Url { get; set; }
        public DotNetNuke.Security.SecurityAccessLevel Secure { get; set; }
        public bool Visible { get; set; }
    }

    public class ModuleActionCollection : Collection<ModuleAction>
    {
    }
}

namespace DotNetNuke.Entities.Modules
{
    public interface IActionable
    {
        DotNetNuke.Entities.Modules.Actions.ModuleActionCollection ModuleActions { get; }
    }

    public class ModuleInfo
    {
        private Hashtable moduleSettings;

        public int ModuleID { get; set; }

        /// <summary>Read from the ModuleSettings table once per request.</summary>
        public Hashtable ModuleSettings
        {
            get { return moduleSettings ?? (moduleSettings = ModuleController.GetModuleSettings(ModuleID)); }
        }
    }

    public interface IModuleController
    {
        void UpdateModuleSetting(int moduleId, string settingName, string settingValue);
    }

    public class ModuleController : DotNetNuke.Framework.ServiceLocator<IModuleController, ModuleController>, IModuleController
    {
        protected override Func<IModuleController> GetFactory()
        {
            return () => new ModuleController();
        }

        public void UpdateModuleSetting(int moduleId, string settingName, string settingValue)
        {
            var provider = DataProvider.Instance();
            using (var connection = provider.OpenConnection())
            {
                // A ModuleInfo that has already read its settings keeps the old values afterwards;
                // DotNetNuke clears its settings cache on update.
                connection.Execute("INSERT INTO " + provider.ObjectPrefix + "ModuleSettings (ModuleID, SettingName, SettingValue) VALUES (@moduleId, @settingName, @settingValue)"
                    + " ON DUPLICATE KEY UPDATE SettingValue = @settingValue", new { moduleId, settingName, settingValue });
            }
        }

        internal static Hashtable GetModuleSettings(int moduleId)
        {
            var settings = new Hashtable();
            var provider = DataProvider.Instance();
            using (var connection = provider.OpenConnection())
            {
                foreach (var row in connection.Query<(string Name, string Value)>("SELECT SettingName, SettingValue FROM " + provider.ObjectPrefix + "ModuleSettings WHERE ModuleID = @moduleId", new { moduleId }))
                {
                    settings[row.Name] = row.Value;
                }
            }
            return settings;
        }
    }

    public class ModuleInstanceContext
    {
        private readonly PortalModuleBase control;
        private int nextActionId;

        public ModuleInstanceContext(PortalModuleBase control)
        {
            this.control = control;
        }

        public ModuleInfo Configuration
        {
            get { return control.ModuleConfiguration; }
        }

        public int ModuleId
        {
            get { return Configuration.ModuleID; }
        }

        public Hashtable Settings
        {
            get { return Configuration.ModuleSettings; }
        }

        public int GetNextActionID()
        {
            return ++nextActionId;
        }

        /// <summary>The host page shows the control that the key names for this module.</summary>
        public string EditUrl(string controlKey)
        {
            return VirtualPathUtility.ToAbsolute("~/Default.aspx") + "?ctl=" + HttpUtility.UrlEncode(controlKey) + "&mid=" + ModuleId;
        }
    }

    public class PortalModuleBase : UserControl
    {
        private ModuleInstanceContext moduleContext;

        public ModuleInfo ModuleConfiguration { get; set; }

        public ModuleInstanceContext ModuleContext
        {
            get { return moduleContext ?? (moduleContext = new ModuleInstanceContext(this)); }
        }

        /// <summary>App_LocalResources/&lt;control file&gt;.resx beside the control.</summary>
        public string LocalResourceFile
        {
            get { return TemplateSourceDirectory + "/App_LocalResources/" + Path.GetFileName(AppRelativeVirtualPath) + ".resx"; }
        }

        public string LocalizeString(string key)
        {
            return Localization.GetString(key, LocalResourceFile);
        }
    }
}

namespace DotNetNuke.Web.Mvp
{
    public interface IModuleView<TModel> where TModel : class, new()
    {
        TModel Model { get; set; }
    }

    internal interface IModulePresenter
    {
        void Initialize(ModuleInstanceContext moduleContext);
    }

    public abstract class ModulePresenter<TView, TModel> : IModulePresenter
        where TView : class, IModuleView<TModel>
        where TModel : class, new()
    {
        protected ModulePresenter(TView view)
        {
            View = view;
        }

        public TView View { get; private set; }

        public ModuleInstanceContext ModuleContext { get; private set; }

        protected virtual void OnInit()
        {
        }

        void IModulePresenter.Initialize(ModuleInstanceContext moduleContext)
        {
            ModuleContext = moduleContext;
            OnInit();
        }
    }

    /// <summary>
    /// Creates its Model and the presenter that [PresenterBinding] names, and runs the presenter's
    /// OnInit during the control's Init, so before the view's Page_Load.
    /// </summary>
    public abstract class ModuleView<TModel> : PortalModuleBase, IModuleView<TModel> where TModel : class, new()
    {
        public TModel Model { get; set; }

        protected override void OnInit(EventArgs e)
        {
            Model = new TModel();
            var binding = (PresenterBindingAttribute)Attribute.GetCustomAttribute(GetType(), typeof(PresenterBindingAttribute), true);
            if (binding != null)
            {
                var presenter = (IModulePresenter)Activator.CreateInstance(binding.PresenterType, this);
                presenter.Initialize(ModuleContext);
            }
            base.OnInit(e);
        }
    }
}
