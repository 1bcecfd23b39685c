// Stand-in for DotNetNuke's page helpers (DotNetNuke.dll and DotNetNuke.Web.dll): module messages,
// the exception log, script registration, the services framework and resource strings. No registry
// serves DotNetNuke; the exception log is App_Data/exceptions.log under the site.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Xml;
using DotNetNuke.Common;
using DotNetNuke.Framework.JavaScriptLibraries;

namespace DotNetNuke.UI.Skins.Controls
{
    public class ModuleMessage
    {
        public enum ModuleMessageType
        {
            YellowWarning,
            RedError
        }
    }
}

namespace DotNetNuke.UI.Skins
{
    public class Skin
    {
        /// <summary>Shows the message in the host page's MessagePane, beside the module.</summary>
        public static void AddModuleMessage(Control control, string message, DotNetNuke.UI.Skins.Controls.ModuleMessage.ModuleMessageType messageType)
        {
            var pane = control.Page.FindControl("MessagePane") ?? control;
            pane.Controls.Add(new LiteralControl("<div class=\"dnnModuleMessage " + messageType + "\">" + HttpUtility.HtmlEncode(message) + "</div>"));
        }
    }
}

namespace DotNetNuke.Services.Exceptions
{
    public class Exceptions
    {
        private static readonly object logLock = new object();

        public static string LogFile
        {
            get { return Path.Combine(Globals.ApplicationMapPath, "App_Data", "exceptions.log"); }
        }

        public static void LogException(Exception exception)
        {
            lock (logLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, DateTime.Now.ToString("o") + " " + exception + Environment.NewLine);
            }
        }
    }
}

namespace DotNetNuke.Services.Localization
{
    public class Localization
    {
        /// <summary>The value of the key in a .resx file, given by its virtual path.</summary>
        public static string GetString(string key, string resourceFile)
        {
            var document = new XmlDocument();
            document.Load(HostingEnvironment.MapPath(resourceFile));
            var node = document.SelectSingleNode("/root/data[@name='" + key + "']/value");
            return node == null ? null : node.InnerText;
        }
    }
}

namespace DotNetNuke.Framework.JavaScriptLibraries
{
    public class CommonJs
    {
        public const string jQuery = "jQuery";
        public const string Knockout = "knockout";
    }

    public class JavaScript
    {
        private static readonly Dictionary<string, string> libraries = new Dictionary<string, string>
        {
            { CommonJs.jQuery, "~/Resources/Libraries/jQuery/jquery.min.js" },
            { CommonJs.Knockout, "~/Resources/Libraries/Knockout/knockout.js" }
        };

        /// <summary>Puts the library's script in the page's head, once per request.</summary>
        public static void RequestRegistration(string library)
        {
            var page = HttpContext.Current.Handler as Page;
            string key = "JavaScript." + library;
            if (page == null || HttpContext.Current.Items.Contains(key))
            {
                return;
            }
            HttpContext.Current.Items[key] = true;
            page.Header.Controls.Add(new LiteralControl("<script src=\"" + VirtualPathUtility.ToAbsolute(libraries[library]) + "\"></script>\n"));
        }
    }
}

namespace DotNetNuke.Framework
{
    public interface IServicesFramework
    {
        void RequestAjaxScriptSupport();
        void RequestAjaxAntiForgerySupport();
    }

    /// <summary>
    /// Script support is jQuery, which the module's service calls use. The host has one signed-in
    /// user and checks no anti-forgery token, so that request adds nothing more.
    /// </summary>
    public class ServicesFramework : ServiceLocator<IServicesFramework, ServicesFramework>, IServicesFramework
    {
        protected override Func<IServicesFramework> GetFactory()
        {
            return () => new ServicesFramework();
        }

        public void RequestAjaxScriptSupport()
        {
            JavaScript.RequestRegistration(CommonJs.jQuery);
        }

        public void RequestAjaxAntiForgerySupport()
        {
            RequestAjaxScriptSupport();
        }
    }
}
