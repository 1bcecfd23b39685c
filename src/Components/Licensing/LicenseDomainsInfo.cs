/*
 * Serializable list of licensed domains, each with a status and a last check date. The XmlArray
 * attributes give the Domains/Domain layout that RegisteredLicenseMonitorEx.ReadDomains reads back
 * from the isolated-storage file.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Fusion.PhotoAlbum.Components.Licensing
{
	[Serializable]
	public class LicenseDomainsInfo
	{
		[XmlArray("Domains"), XmlArrayItem("Domain", typeof(LicenseDomain))]
		public List<LicenseDomain> _listDomains;

		/// <summary>
		/// Initializes a new instance of the LicenseDomainsInfo class.
		/// </summary>
		public LicenseDomainsInfo()
		{
			_listDomains = new List<LicenseDomain>();
		}

		/// <summary>
		/// Inserts or updates by exact, case-sensitive alias match. Callers pass lowercased aliases
		/// so that entries differing only in case do not pile up.
		/// </summary>
		public void AddEditDomain(string domainAlias, DateTime pLastDateCheck, string pDomainStatus)
		{
			LicenseDomain domain = _listDomains.Find(p => p.DomainAlias == domainAlias);
			if (domain != null)
			{
				domain.DomainStatus = pDomainStatus;
				domain.LastDateCheck = pLastDateCheck;
			}
			else
			{
				LicenseDomain newDomain = new LicenseDomain();
				newDomain.DomainAlias = domainAlias;
				newDomain.LastDateCheck = pLastDateCheck;
				newDomain.DomainStatus = pDomainStatus;
				_listDomains.Add(newDomain);
			}
		}
	}
	
	public class LicenseDomain
	{
		public string DomainAlias { get; set; }
		public DateTime LastDateCheck { get; set; }
		public string DomainStatus { get; set; }
	}
}
