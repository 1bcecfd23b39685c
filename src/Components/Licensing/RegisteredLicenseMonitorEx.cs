/*
 * Builds the current license state during construction. It reads the license key and feature from
 * the XML key file, then takes the domain list from the database through
 * FusionPA_LicenseDomainsController. If that table is empty, domains are first migrated from an
 * encrypted isolated-storage file and the file is deleted. checkAllDomains then rebuilds the
 * in-memory list from the database, re-querying installation status through LicenseUtility for
 * entries older than seven days, and clears the cached domain dictionary. LicenseTools reads the
 * result through RegisteredDomainsPairs and LicenseFeature. Any failure during construction is
 * logged and leaves whatever state was reached.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using System.Globalization;
using System.Web;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Portals;
using ZalneLix.Fusion.LS.Client;
using System.Reflection;
using ZalneLix.Fusion.LS.Client.LicService;

namespace Fusion.PhotoAlbum.Components.Licensing
{
	public class RegisteredLicenseMonitorEx : IDisposable
	{
		private static byte[] _desKey = Encoding.ASCII.GetBytes("REPLACE_WITH_24_BYTE_KEY");
		private static byte[] _desIV = Encoding.ASCII.GetBytes("REPLACE8");

		private const string _c_LicenseData = "LicenseData";
		private const string _c_pregisteredDomains = "pregisteredDomains";
		private const string _c_plicenseKey = "licenseKey";
		private const string _c_lastDateCheck = "lastDateCheck";
		private const string _c_registeredDomainsStatuses = "registeredDomainsStatuses";
		private const string _c_DomainsFileName = "seodomains.rgv";
		/// <summary>
		/// ReadDomains gives up once its retry count reaches this value, so at most five attempts
		/// are made.
		/// </summary>
		private const int MAX_ISO_STORE_FILE_OPEN_TRIES = 4;

		#region private members
		/// <summary>
		/// Both are created by ReadDomains; _isoStore stays null unless ReadDomains ran, which
		/// Dispose checks.
		/// </summary>
		private TripleDESCryptoServiceProvider _tripleDes = null;
		private IsolatedStorageFile _isoStore = null;

		private string _licenseKey;
		private bool _invalid = false;
		private DateTime _lastDateCheck;
		private Features _licenseFeature = Features.PerDomain;

		/// <summary>
		/// In-memory domain list, replaced as a whole by ReadDomains and by checkAllDomains.
		/// </summary>
		LicenseDomainsInfo _domainsAll;
		#endregion

		#region constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="RegisteredLicenseMonitorEx"/> class.
		/// </summary>
		public RegisteredLicenseMonitorEx()
		{
			_licenseKey = string.Empty;
			_lastDateCheck = DateTime.Now.AddDays(-7);
			_domainsAll = new LicenseDomainsInfo();

			try
			{
				// read stored data
				ReadLicenseKeyFile();

                // read stored data
				FusionPA_LicenseDomainsController _licDomainsControl = new FusionPA_LicenseDomainsController();
				
				// An empty table means the domains have not been moved to the database yet: they
				// are copied from the isolated-storage file, and then the file is deleted.
				if (_licDomainsControl.CountAll() == 0)
				{
					ReadDomains(0);
					foreach (LicenseDomain _licDomain in _domainsAll._listDomains)
					{
						FusionPA_LicenseDomainsInfo _infoDomain = new FusionPA_LicenseDomainsInfo {EncryptInput = true};
                        _infoDomain.Domain = _licDomain.DomainAlias;
						_infoDomain.DomainStatus = _licDomain.DomainStatus;
						// Dates are written here and parsed later with the en-US culture, so they
						// round-trip whatever the server culture is.
						_infoDomain.LastCheck = _licDomain.LastDateCheck.ToString(new CultureInfo("en-US"));
						_licDomainsControl.Add(_infoDomain);
					}
					DeleteData(_c_DomainsFileName);
				}
				else
				{
					// Loads the existing rows; checkAllDomains rebuilds _domainsAll from the
					// database straight afterwards, so this list is replaced.
					foreach (FusionPA_LicenseDomainsInfo _licDomain in _licDomainsControl.GetAll())
					{
						_domainsAll.AddEditDomain(_licDomain.DecryptedDomain.ToLower(), Convert.ToDateTime(_licDomain.DecryptedDomainLastCheck, new CultureInfo("en-US")), _licDomain.DecryptedDomainDomainStatus);
					} 
				}
				
				checkAllDomains();
			}
			catch (Exception err)
			{
				// Any failure, including a failed migration or recheck, is logged and not
				// rethrown. Callers get an object with an empty key or a partial list rather than
				// an exception.
				Exceptions.LogException(err);
			}
		}
		#endregion

		#region Domains

		#region public members
		/// <summary>
		/// Gets the last date check.
		/// </summary>
		/// <value>The last date check.</value>
		public DateTime LastDateCheck
		{
			get
			{
				return _lastDateCheck;
			}
		}

		/// <summary>
		/// Gets or sets the license key.
		/// </summary>
		/// <value>The license key.</value>
		public string LicenseKey
		{
			get
			{
				return _licenseKey;
			}
			set
			{
				_licenseKey = value;
			}
		}

		/// <summary>
		/// Gets the type of the license feature.
		/// </summary>
		/// <value>The type of the license feature.</value>
		public Features LicenseFeature
		{
			get
			{
				return _licenseFeature;
			}
			set
			{
				_licenseFeature = value;
			}
		}

		/// <summary>
		/// Gets or sets the list of registered domains.
		/// </summary>
		/// <value>The list of registered domains.</value>
		public LicenseDomainsInfo Domains
		{
			get
			{
				return _domainsAll;
			}
			set
			{
				_domainsAll = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is invalid.
		/// </summary>
		/// <value><c>true</c> if this instance is invalid; otherwise, <c>false</c>.</value>
		public bool Invalid
		{
			get
			{
				return _invalid;
			}
		}

		/// <summary>
		/// Maps each lowercased, non-empty alias to its parsed status; when two aliases differ only
		/// by case, the first one wins. Enum.Parse throws for a status string that is not an
		/// InstallationStatus name.
		/// </summary>
		public Dictionary<string, InstallationStatus> RegisteredDomainsPairs
		{
			get
			{
				Dictionary<string, InstallationStatus> listPairs = new Dictionary<string, InstallationStatus>();

				foreach (LicenseDomain dom in _domainsAll._listDomains)
				{
					if (!string.IsNullOrEmpty(dom.DomainAlias))
					{
						if (!listPairs.ContainsKey(dom.DomainAlias.ToLower()))
						{
							listPairs.Add(dom.DomainAlias.ToLower(), (InstallationStatus)Enum.Parse(typeof(InstallationStatus), dom.DomainStatus));
						}
					}
				}

				return listPairs;
			}
		}
		#endregion
        #endregion

		#region Internal implementation

		/// <summary>
		/// Relies on the store opened by ReadDomains; every error, including a null store, is
		/// swallowed.
		/// </summary>
		protected void DeleteData(string productId)
		{
			try
			{
				if (_isoStore.GetFileNames(_c_DomainsFileName).Length != 0)
				{
					_isoStore.DeleteFile(productId);
				}
			}
			catch
			{ }
			// nothing to do
		}

		#endregion Internal implementation

		#region IDisposable Members

		/// <summary>
		/// Dispose of this license key
		/// </summary>
		public void Dispose()
		{
			// _isoStore is null when ReadDomains never ran, for example when the database table
			// already had rows.
			if (_isoStore != null)
			{
				_isoStore.Close();
			}
		}

		#endregion

		#region internal methods
		/// <summary>
		/// Dropping the cached domain dictionary makes the next ReturnAllLicensedDomains call
		/// construct a fresh monitor.
		/// </summary>
		private void writeInternal()
		{
			HttpContext.Current.Cache.Remove(LicenseConsts._c_FusionPA_License_Domains_Cache);
		}

		#region Domains

		protected void ReadLicenseKeyFile()
		{
			LicenseKeyInfo _licInfo = new LicenseKeyInfo();

			string _fileName = LicenseUtilsConfig.ReturnLicenseKeyFileName();

			// Without a key file, the key stays empty and the feature stays PerDomain.
			if (File.Exists(_fileName))
			{
				_licInfo = (LicenseKeyInfo)LicenseUtilsConfig.Deserialize(_fileName, _licInfo);
				_licenseKey = _licInfo.LicenseKey;
				_licenseFeature = _licInfo.LicenseFeature;
			}
		}

		/// <summary>
		/// Writes the current key and feature as plain XML, replacing the file. LicenseTools keeps
		/// returning its cached feature until that cache entry expires.
		/// </summary>
		public void SaveLicenseKey()
		{
			LicenseKeyInfo _licInfo = new LicenseKeyInfo{ LicenseKey = _licenseKey , LicenseFeature = _licenseFeature};

			string _fileName = LicenseUtilsConfig.ReturnLicenseKeyFileName();
			LicenseUtilsConfig.Serialize(_fileName, _licInfo);
		}

		/// <summary>
		/// count is the retry depth, and callers start it at 0.
		/// </summary>
		protected void ReadDomains(int count)
		{
			// get current padding mode
			PaddingMode savedMode = PaddingMode.PKCS7;

			try
			{
				// open the store
				_isoStore = IsolatedStorageFile.GetMachineStoreForDomain();

				// create TripleDES
				_tripleDes = new TripleDESCryptoServiceProvider	{	Key = _desKey, IV = _desIV	};

				// The padding is read right after the provider is created and restored in finally,
				// so the provider ends in the mode it started with.
				savedMode = _tripleDes.Padding;

				// check if file exists first
				if (_isoStore.GetFileNames(_c_DomainsFileName).Length != 0)
				{
					// open the stream
					using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(_c_DomainsFileName, FileMode.Open, _isoStore))
					{
						// create crypto stream
						using (CryptoStream crStream = new CryptoStream(isoStream, _tripleDes.CreateDecryptor(), CryptoStreamMode.Read))
						{
							StreamReader strRead = new StreamReader(crStream);
							object obj = new LicenseDomainsInfo();

							XmlSerializer xmlSer = new XmlSerializer(obj.GetType());

							obj = xmlSer.Deserialize(strRead);

							strRead.Close();
							_domainsAll = (LicenseDomainsInfo)obj;

							crStream.Close();
						}
						isoStream.Close();
					}
				}
			}
			catch (IsolatedStorageException)
			{
				// just ignore the first time it happens since the crypto service may be locking the file
				Thread.Sleep(100);
				// Each retry waits 100 ms and then reopens the store. Trace: a failure at count 0
				// to 3 recurses, while a failure at count 4 is rethrown and passes out through
				// every outer frame to the constructor's handler. Exceptions of other types are
				// not retried.
				if (count >= MAX_ISO_STORE_FILE_OPEN_TRIES)
				{
					throw;
				}
				this.ReadDomains(count + 1);
			}
			finally 
			{ 
				if (_tripleDes != null)
				{
					_tripleDes.Padding = savedMode;
				}
			}
		}

		private void checkAllDomains()
		{
			// Starts from an empty list, so only rows present in the database end up in
			// _domainsAll.
			_domainsAll = new LicenseDomainsInfo();
            FusionPA_LicenseDomainsController _licDomainsControl = new FusionPA_LicenseDomainsController();

            foreach (FusionPA_LicenseDomainsInfo _licDomain in _licDomainsControl.GetAll())
            {
				// TimeSpan.Days counts whole days. A check 7 days and 23 hours old gives 7 and is
				// kept; one 8 days old is refreshed.
				if ((DateTime.Now - Convert.ToDateTime(_licDomain.DecryptedDomainLastCheck, new CultureInfo("en-US"))).Days > 7)
				{
					try
					{
						// If the status query throws, the error is logged and this domain is left
						// out of _domainsAll for this instance. Its row keeps the old date, so it
						// is queried again next time.
						InstallationStatus instStatus = new LicenseUtility(Assembly.GetExecutingAssembly(), _licenseKey, _licDomain.DecryptedDomain.ToLower()).GetInstallationStatus();
						_domainsAll.AddEditDomain(_licDomain.DecryptedDomain.ToLower(), DateTime.Now, instStatus.ToString());

						_licDomain.EncryptInput = true;
						_licDomain.LastCheck = DateTime.Now.ToString(new CultureInfo("en-US"));
						_licDomain.DomainStatus = instStatus.ToString();

						_licDomainsControl.Update(_licDomain);
					}
					catch(Exception err)
					{
						Exceptions.LogException(err);
					}
				}
				else
				{
					// Entries checked recently are copied as stored.
					_domainsAll.AddEditDomain(_licDomain.DecryptedDomain.ToLower(), Convert.ToDateTime(_licDomain.DecryptedDomainLastCheck, new CultureInfo("en-US")), _licDomain.DecryptedDomainDomainStatus);
				}
			}

            // Clearing the cached dictionary makes LicenseTools rebuild it from this refreshed
            // state.
            if (HttpContext.Current.Cache[LicenseConsts._c_FusionPA_License_Domains_Cache] != null)
			{
				HttpContext.Current.Cache.Remove(LicenseConsts._c_FusionPA_License_Domains_Cache);
			}
		}

		#endregion

		#endregion
	}
}
