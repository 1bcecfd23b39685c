/*
 * Helpers for license handling. They reduce a request URL to a portal alias, locate the license
 * key file, serialize objects to and from XML files, build a LicenseUtility for the current
 * request, and read the machineKey decryption key from web.config. ReturnLicenseInstallationStatus
 * chains ReturnProperAlias into ReturnAliasFromUrl.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using ZalneLix.Fusion.LS.Client;
using System.Web;
using DotNetNuke.UI.Skins.Controls;
using DotNetNuke.Entities.Portals;


namespace Fusion.PhotoAlbum.Components.Licensing
{
	public abstract class LicenseUtilsConfig
	{
		// Returns proper url without extra data on url being passed
		public static string ReturnAliasFromUrl(string inputUrl, string pScheme, bool replaceScheme)
		{
			string aliasView = "";
			string[] spStr = inputUrl.Split(Convert.ToChar("/"));
			DotNetNuke.Entities.Portals.PortalAliasInfo portalAlias = null;
			if (spStr.Length > 0)
			{
				foreach (string itm in spStr)
				{
					if (!(itm.Contains("http") || string.IsNullOrEmpty(itm)))
					{
						if (aliasView == "")
						{
							aliasView = itm;
						}
						else
						{
							aliasView = aliasView + "/" + itm;
						}
						if (portalAlias == null)
						{
							portalAlias = PortalAliasController.Instance.GetPortalAlias(aliasView);                            
						}
						else
						{
							if (PortalAliasController.Instance.GetPortalAlias(aliasView) == null)
							{
								aliasView = aliasView.Replace("/" + itm, "");
							}
							break;
						}
					}
				}
			}

			if (replaceScheme)
			{
				aliasView = aliasView.Replace(pScheme + "://", "");
			}

			return aliasView;                        
		}

		public static string ReturnLicenseKeyFileName()
		{
			string dir = HttpRuntime.AppDomainAppPath + "\\DesktopModules\\.Fusion.PhotoAlbum\\Config\\" + LicenseConsts._c_LicenseKeyFileName;

			// Creating the folder lets Serialize write the key file later; the file itself is not
			// created here.
			string folder = HttpRuntime.AppDomainAppPath + "\\DesktopModules\\.Fusion.PhotoAlbum\\Config\\";

			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}

			return dir;
		}

		public static object Deserialize(string file, object o)
		{
			// o only supplies the type to deserialize. It is not filled, and the caller casts the
			// new object that is returned.
			XmlSerializer xmlSer = new XmlSerializer(o.GetType());
			StreamReader sr = File.OpenText(file);
			object tmp = xmlSer.Deserialize(sr);
			sr.Close();
			return tmp;
		}

		public static void Serialize(string file, object o)
		{
			XmlSerializer xmlSer = new XmlSerializer(o.GetType());
			// File.CreateText replaces any existing file at this path.
			StreamWriter writer = File.CreateText(file);
			xmlSer.Serialize(writer, o);
			writer.Flush();
			writer.Close();
		}

        public static LicenseUtility ReturnLicenseInstallationStatus(HttpRequest request, string pLicenseKey)
        {
            // Only builds the utility for this request's alias; the caller still has to query its
            // status.
            return new LicenseUtility(Assembly.GetExecutingAssembly(), pLicenseKey, ReturnProperAlias(request));
        }

        public static string ReturnProperAlias(HttpRequest request)
        {
            string r = request.Url.AbsoluteUri;
            return ReturnAliasFromUrl(r, request.Url.Scheme, true);            
        }

		public static string GetMachineDecryptionKey()
		{
			string fileName = DotNetNuke.Common.Globals.ApplicationMapPath + "\\web.config";
			XmlDocument webConfigDoc = new XmlDocument();
			// FileShare.ReadWrite lets this read succeed while another process holds web.config
			// open for writing.
			FileStream fileReader = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			try
			{
				webConfigDoc.Load(fileReader);
				XmlNode node = webConfigDoc.SelectSingleNode("//configuration/system.web/machineKey");
				// A missing machineKey element or decryptionKey attribute yields an empty string.
				// Load errors propagate after finally has closed the stream.
				if (node != null)
				{
					XmlAttribute xAttribute = node.Attributes["decryptionKey"];
					if (xAttribute != null)
					{
						return xAttribute.Value;
					}
				}
				return string.Empty;
			}
			finally
			{
				fileReader.Close();
				fileReader.Dispose();
			}
		}
	}
}
