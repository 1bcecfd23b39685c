// Stand-in for DotNetNuke's host, portal, user, role and folder services (DotNetNuke.dll). No
// registry serves DotNetNuke; this serves one portal, whose aliases, host GUID and allowed file
// extensions come from web.config, and one signed-in host user.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;
using DotNetNuke.Entities.Portals;

namespace DotNetNuke.Common
{
    public class Globals
    {
        /// <summary>The site's folder (the application's base folder), without a trailing separator.</summary>
        public static string ApplicationMapPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); }
        }

        /// <summary>The page that shows the current module's view.</summary>
        public static string NavigateURL()
        {
            string mid = HttpContext.Current.Request.QueryString["mid"];
            return VirtualPathUtility.ToAbsolute("~/Default.aspx") + (string.IsNullOrEmpty(mid) ? "" : "?mid=" + HttpUtility.UrlEncode(mid));
        }
    }
}

namespace DotNetNuke.Entities.Host
{
    public class FileExtensionWhitelist
    {
        private readonly string[] extensions;

        public FileExtensionWhitelist(string extensionList)
        {
            extensions = (extensionList ?? "").Split(',').Select(x => x.Trim().TrimStart('.').ToLowerInvariant()).ToArray();
        }

        public bool IsAllowedExtension(string extension)
        {
            return extensions.Contains((extension ?? "").TrimStart('.').ToLowerInvariant());
        }
    }

    public class Host
    {
        public static string GUID
        {
            get { return ConfigurationManager.AppSettings["HostGUID"]; }
        }

        public static FileExtensionWhitelist AllowedExtensionWhitelist
        {
            get { return new FileExtensionWhitelist(ConfigurationManager.AppSettings["FileExtensions"]); }
        }
    }
}

namespace DotNetNuke.Entities.Portals
{
    public class PortalSettings
    {
        public int PortalId { get; set; }

        /// <summary>Physical folder of HomeDirectory, with a trailing separator.</summary>
        public string HomeDirectoryMapPath { get; set; }

        public static PortalSettings Current
        {
            get
            {
                // Every call builds portal 0, with its home folder under the site's Portals/0,
                // whatever the request; DotNetNuke's PortalSettings.Current gives the settings of
                // the request's own portal.
                return new PortalSettings
                {
                    PortalId = 0,
                    HomeDirectoryMapPath = Path.Combine(DotNetNuke.Common.Globals.ApplicationMapPath, "Portals", "0") + Path.DirectorySeparatorChar
                };
            }
        }
    }

    public class PortalAliasInfo
    {
        public string HTTPAlias { get; set; }
    }

    public class PortalAliasCollection : Dictionary<string, PortalAliasInfo>
    {
        public PortalAliasCollection() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    public interface IPortalAliasController
    {
        PortalAliasInfo GetPortalAlias(string alias);
        PortalAliasCollection GetPortalAliases();
    }

    /// <summary>The aliases are web.config's comma-separated PortalAliases setting.</summary>
    public class PortalAliasController : DotNetNuke.Framework.ServiceLocator<IPortalAliasController, PortalAliasController>, IPortalAliasController
    {
        protected override Func<IPortalAliasController> GetFactory()
        {
            return () => new PortalAliasController();
        }

        public PortalAliasInfo GetPortalAlias(string alias)
        {
            PortalAliasInfo info;
            return GetPortalAliases().TryGetValue(alias, out info) ? info : null;
        }

        public PortalAliasCollection GetPortalAliases()
        {
            var aliases = new PortalAliasCollection();
            foreach (string alias in (ConfigurationManager.AppSettings["PortalAliases"] ?? "").Split(','))
            {
                aliases[alias.Trim()] = new PortalAliasInfo { HTTPAlias = alias.Trim() };
            }
            return aliases;
        }
    }
}

namespace DotNetNuke.Entities.Users
{
    public class UserInfo
    {
        public int UserID { get; set; }

        public bool IsSuperUser { get; set; }
    }

    public interface IUserController
    {
        UserInfo GetCurrentUserInfo();
    }

    /// <summary>The site has one user, the host, who is always signed in.</summary>
    public class UserController : DotNetNuke.Framework.ServiceLocator<IUserController, UserController>, IUserController
    {
        protected override Func<IUserController> GetFactory()
        {
            return () => new UserController();
        }

        public UserInfo GetCurrentUserInfo()
        {
            // Always a superuser with ID 1, even for an anonymous visitor; DotNetNuke gives the
            // request's user, and UserID -1 when nobody is signed in.
            return new UserInfo { UserID = 1, IsSuperUser = true };
        }
    }
}

namespace DotNetNuke.Entities.Controllers
{
    public interface IHostController
    {
    }

    public class HostController : IHostController
    {
    }
}

namespace DotNetNuke.Security.Roles
{
    public interface IRoleController
    {
    }

    public class RoleController : DotNetNuke.Framework.ServiceLocator<IRoleController, RoleController>, IRoleController
    {
        protected override Func<IRoleController> GetFactory()
        {
            return () => new RoleController();
        }
    }
}

namespace DotNetNuke.Services.FileSystem
{
    public interface IFolderInfo
    {
    }

    public class FolderInfo : IFolderInfo
    {
    }

    public interface IFolderManager
    {
        bool FolderExists(int portalId, string folderPath);
        IFolderInfo GetFolder(int portalId, string folderPath);
        IFolderInfo AddFolder(int portalId, string folderPath);
    }

    /// <summary>Folders of the one portal, under its home directory.</summary>
    public class FolderManager : IFolderManager
    {
        private static string PhysicalPath(string folderPath)
        {
            return Path.Combine(PortalSettings.Current.HomeDirectoryMapPath, folderPath.Trim('/'));
        }

        /// <summary>
        /// The portalId argument is ignored in this stub, and every path is taken under portal 0's
        /// home folder; DotNetNuke's FolderManager looks folders up per portal.
        /// </summary>
        public bool FolderExists(int portalId, string folderPath)
        {
            return Directory.Exists(PhysicalPath(folderPath));
        }

        public IFolderInfo GetFolder(int portalId, string folderPath)
        {
            return FolderExists(portalId, folderPath) ? new FolderInfo() : null;
        }

        public IFolderInfo AddFolder(int portalId, string folderPath)
        {
            Directory.CreateDirectory(PhysicalPath(folderPath));
            return GetFolder(portalId, folderPath);
        }
    }
}
