using System;
using System.Text;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Xml;
using System.Globalization;


namespace Fusion.PhotoAlbum.Components.Licensing
{
	/// <summary>
	/// Keeps track of an evaluation license.
	/// </summary>
	public class EvaluationLicenseMonitor : IDisposable
	{
		// setup key and initialization vector
		private static byte[] _desKey = Encoding.ASCII.GetBytes( "REPLACE_WITH_24_BYTE_KEY" );
		/// <summary>
		/// The key must be 24 bytes and the IV 8 bytes for TripleDES; a different length makes the
		/// Key or IV setter throw.
		/// </summary>
		private static byte[] _desIV = Encoding.ASCII.GetBytes( "REPLACE8" );

		private TripleDESCryptoServiceProvider _tripleDes = null;
		private IsolatedStorageFile _isoStore = null;

		private DateTime _firstUseDate;
		private DateTime _lastUseDate;
		private bool _invalid = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="EvaluationLicenseMonitor"/> class.
		/// </summary>
		public EvaluationLicenseMonitor()
		{
			// initialize to today
			_firstUseDate = DateTime.UtcNow;
			_lastUseDate = _firstUseDate;

			// read usage data
			try
			{
				// The same file name is used for reading and writing, so changing it here without
				// changing the write loses the stored dates.
				this.ReadData( "SEO.evl", ref _firstUseDate, ref _lastUseDate );
			}
			catch
			{
				// do not throw if no data found, just ignore
				// we remain with todays date
			}

			// check if time was changed
			double hoursFromLastUse = DateTime.UtcNow.Subtract( _lastUseDate ).TotalHours;
			// Starts as the stored value, so the file is rewritten unchanged unless more than 24
			// hours have passed.
			DateTime updateLastUseDate = _lastUseDate;

			// invalid use if date goes back in time
			if ( hoursFromLastUse < -6 )
			{
				// A clock up to 6 hours behind the last use is tolerated, which allows for time
				// zone shifts; beyond that the evaluation is marked invalid.
				_invalid = true;
			}
			// update last use date everytime usage is more than 24hours
			else if ( hoursFromLastUse > 24 )
			{
				updateLastUseDate = DateTime.UtcNow;
			}

			// write out data
			try
			{
				// Only the last use date may move forward; the first use date is written back as
				// read, so the trial start never resets while the file survives.
				this.WriteData( "SEO.evl", _firstUseDate, updateLastUseDate );
			}
			catch
			{
				// just ignore any errors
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
		/// Gets the first use date.
		/// </summary>
		/// <value>The first use date.</value>
		public DateTime FirstUseDate
		{
			get
			{
				return _firstUseDate;
			}
		}

		/// <summary>
		/// Gets the last use date.
		/// </summary>
		/// <value>The last use date.</value>
		public DateTime LastUseDate
		{
			get
			{
				return _lastUseDate;
			}
		}

		/// <summary>
		/// Gets the days in use.
		/// </summary>
		/// <value>The days in use.</value>
		public int DaysInUse
		{
			get
			{
				// Counts the first day as day 1: 30 hours after first use gives 1 + 1 = 2.
				return DateTime.UtcNow.Subtract( _firstUseDate ).Days + 1;
			}
		}

		#region Internal implementation

		/// <summary>
		/// Read usage data.
		/// </summary>
		protected void ReadData( string productId, ref DateTime firstUseDate, ref DateTime lastUseDate )
		{
			// open the store
			_isoStore = IsolatedStorageFile.GetMachineStoreForDomain();

			// create TripleDES
			_tripleDes = new TripleDESCryptoServiceProvider();

			// assign key and IV
			_tripleDes.Key = _desKey;
			_tripleDes.IV = _desIV;
			
			// check if file exists first
			if ( _isoStore.GetFileNames( productId ).Length != 0 )
			{
				// open the stream
				using ( IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream( productId, FileMode.Open, _isoStore ) )
				{
					// create crypto stream
					using ( CryptoStream crStream = new CryptoStream( isoStream, _tripleDes.CreateDecryptor(), CryptoStreamMode.Read ) )
					{
						// create xml reader
						using ( XmlTextReader reader = new XmlTextReader( crStream, XmlNodeType.Element, null ) )
						{
							// read data
							reader.ReadStartElement( "EvaluationData" );
							// Dates are parsed with the invariant culture to match how WriteData
							// formats them; mixing cultures would break the round trip.
							firstUseDate = DateTime.Parse( reader.ReadElementString( "FirstUseDate" ), CultureInfo.InvariantCulture );
							lastUseDate = DateTime.Parse( reader.ReadElementString( "LastUseDate" ), CultureInfo.InvariantCulture );
							reader.ReadEndElement();
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes usage data.
		/// </summary>
		protected void WriteData( string productId, DateTime firstUseDate, DateTime lastUseDate )
		{
			// open the stream
			using ( IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream( productId, FileMode.OpenOrCreate, _isoStore ) )
			{
				// create crypto stream
				using ( CryptoStream crStream = new CryptoStream( isoStream, _tripleDes.CreateEncryptor(), CryptoStreamMode.Write ) )
				{
					// create xml writer
					using ( XmlTextWriter writer = new XmlTextWriter( crStream, Encoding.UTF8 ) )
					{
						// write out data
						writer.WriteStartElement( "EvaluationData" );
						writer.WriteElementString( "FirstUseDate", firstUseDate.ToString( CultureInfo.InvariantCulture ) );
						writer.WriteElementString( "LastUseDate", lastUseDate.ToString( CultureInfo.InvariantCulture ) );
						writer.WriteEndElement();
					}
				}
			}
		}

		/// <summary>
		/// Deletes usage data.
		/// </summary>
		protected void DeleteData( string productId )
		{
			// Relies on ReadData having opened _isoStore; calling this first throws.
			_isoStore.DeleteFile( productId );
		}

		#endregion Internal implementation

		#region IDisposable Members

		/// <summary>
		/// Dispose of this evaluation license
		/// </summary>
		public void Dispose()
		{
			// Assumes ReadData opened the store; if it threw before that, _isoStore is null here.
			_isoStore.Close();
		}

		#endregion
	}
}
