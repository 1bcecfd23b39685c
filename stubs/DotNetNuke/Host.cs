// Stand-in for the DotNetNuke host itself (DotNetNuke.dll, Default.aspx, Global.asax): it installs
// the module's SQL script on the first start, maps the modules' Web API routes, and shows one module
// control per request, chosen from the module's manifest by ?ctl= for the module ?mid= (1 when absent).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Compilation;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Dapper;
using DotNetNuke.Common;
using DotNetNuke.Data;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;
using DotNetNuke.Web.Api;

namespace DotNetNuke.Framework
{
    internal class ModuleManifest
    {
        /// <summary>The site holds one module; its manifest is the .dnn file under DesktopModules.</summary>
        public static XmlDocument Load()
        {
            var document = new XmlDocument();
            document.Load(Directory.GetFiles(Path.Combine(Globals.ApplicationMapPath, "DesktopModules"), "*.dnn", SearchOption.AllDirectories).First());
            return document;
        }
    }

    public class DefaultPage : Page
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            string key = Request.QueryString["ctl"] ?? "";
            int moduleId;
            if (!int.TryParse(Request.QueryString["mid"], out moduleId))
            {
                moduleId = 1;
            }
            var source = ModuleManifest.Load().SelectNodes("//moduleControl").Cast<XmlNode>()
                .Where(node => (node.SelectSingleNode("controlKey")?.InnerText ?? "") == key)
                .Select(node => node.SelectSingleNode("controlSrc").InnerText).FirstOrDefault();
            if (source == null)
            {
                throw new HttpException(404, "No module control for key: " + key);
            }
            var control = (PortalModuleBase)LoadControl("~/" + source);
            control.ID = "ModuleControl";
            control.ModuleConfiguration = new ModuleInfo { ModuleID = moduleId };
            FindControl("ContentPane").Controls.Add(control);

            var actionable = control as IActionable;
            if (actionable != null)
            {
                // A user who is not a host gets only View actions here; DotNetNuke also shows Edit
                // actions to users with edit permission.
                var level = UserController.Instance.GetCurrentUserInfo().IsSuperUser ? SecurityAccessLevel.Host : SecurityAccessLevel.View;
                foreach (var action in actionable.ModuleActions.Where(a => a.Visible && a.Secure <= level))
                {
                    FindControl("ActionsPane").Controls.Add(new HyperLink { Text = action.Title, NavigateUrl = action.Url, CssClass = "dnnModuleAction" });
                }
            }
        }
    }
}

namespace DotNetNuke.Web.Common.Internal
{
    public class DotNetNukeHttpApplication : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            InstallScripts();
            foreach (var type in BuildManager.GetReferencedAssemblies().Cast<Assembly>().SelectMany(LoadableTypes)
                .Where(t => typeof(IServiceRouteMapper).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract))
            {
                ((IServiceRouteMapper)Activator.CreateInstance(type)).RegisterRoutes(new ServicesRoutingManager());
            }
            GlobalConfiguration.Configuration.EnsureInitialized();
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(t => t != null).ToArray();
            }
        }

        /// <summary>
        /// Creates the host's own tables, then runs each install script of the manifest that has not
        /// run yet, with its tokens replaced and split into batches at GO lines, as DNN does.
        /// </summary>
        private static void InstallScripts()
        {
            var provider = DataProvider.Instance();
            string prefix = provider.ObjectPrefix;
            using (var connection = provider.OpenConnection())
            {
                connection.Execute("CREATE TABLE IF NOT EXISTS " + prefix + "ModuleSettings (ModuleID INT NOT NULL, SettingName VARCHAR(50) NOT NULL, SettingValue TEXT, PRIMARY KEY (ModuleID, SettingName))");
                connection.Execute("CREATE TABLE IF NOT EXISTS " + prefix + "InstalledScripts (Name VARCHAR(200) NOT NULL PRIMARY KEY)");
                var manifest = DotNetNuke.Framework.ModuleManifest.Load();
                foreach (XmlNode scripts in manifest.SelectNodes("//component[@type='Script']/scripts"))
                {
                    string basePath = scripts.SelectSingleNode("basePath").InnerText;
                    foreach (XmlNode script in scripts.SelectNodes("script[@type='Install']"))
                    {
                        string name = script.SelectSingleNode("name").InnerText;
                        // Scripts are skipped by file name alone, while DotNetNuke decides by
                        // comparing script versions with the installed module version.
                        if (connection.ExecuteScalar<int>("SELECT COUNT(*) FROM " + prefix + "InstalledScripts WHERE Name = @name", new { name }) > 0)
                        {
                            continue;
                        }
                        string file = Path.Combine(Globals.ApplicationMapPath, basePath.Replace('\\', '/'), script.SelectSingleNode("path").InnerText.Replace('\\', '/'), name);
                        string sql = File.ReadAllText(file).Replace("{databaseOwner}", provider.DatabaseOwner).Replace("{objectQualifier}", provider.ObjectQualifier);
                        foreach (string batch in Regex.Split(sql, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Where(b => b.Trim().Length > 0))
                        {
                            connection.Execute(batch);
                        }
                        connection.Execute("INSERT INTO " + prefix + "InstalledScripts (Name) VALUES (@name)", new { name });
                    }
                }
            }
        }
    }
}
