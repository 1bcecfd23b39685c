using System;
using System.Security.Cryptography;
using System.Text;
using DotNetNuke.ComponentModel.DataAnnotations;

namespace Fusion.PhotoAlbum.Components.Licensing
{
	/// <summary>
	/// A licensed domain row. The three text values are stored encrypted with AES under a key
	/// derived from web.config's machineKey decryptionKey; the Decrypted getters read them back.
	/// </summary>
	[TableName("FusionPA_LicenseDomains")]
	[PrimaryKey("DomainLicId", AutoIncrement = true)]
	public class FusionPA_LicenseDomainsInfo
	{
		private string _domain;
		private string _domainStatus;
		private string _lastCheck;

		public int DomainLicId { get; set; }

		/// <summary>
		/// Set this first: while true, the setters below encrypt the value they are given; while
		/// false (as when a row is loaded) they keep it as it is.
		/// </summary>
		[IgnoreColumn]
		public bool EncryptInput { get; set; }

		public string Domain
		{
			get { return _domain; }
			set { _domain = EncryptInput ? Encrypt(value) : value; }
		}

		public string DomainStatus
		{
			get { return _domainStatus; }
			set { _domainStatus = EncryptInput ? Encrypt(value) : value; }
		}

		public string LastCheck
		{
			get { return _lastCheck; }
			set { _lastCheck = EncryptInput ? Encrypt(value) : value; }
		}

		[IgnoreColumn]
		public string DecryptedDomain
		{
			get { return Decrypt(_domain); }
		}

		[IgnoreColumn]
		public string DecryptedDomainDomainStatus
		{
			get { return Decrypt(_domainStatus); }
		}

		[IgnoreColumn]
		public string DecryptedDomainLastCheck
		{
			get { return Decrypt(_lastCheck); }
		}

		private static byte[] ReturnKey()
		{
			using (SHA256 sha = SHA256.Create())
			{
				return sha.ComputeHash(Encoding.UTF8.GetBytes(LicenseUtilsConfig.GetMachineDecryptionKey()));
			}
		}

		/// <summary>
		/// Base64 of a random 16-byte IV followed by the AES-256-CBC ciphertext.
		/// </summary>
		private static string Encrypt(string value)
		{
			if (value == null)
			{
				return null;
			}
			using (Aes aes = Aes.Create())
			{
				aes.Key = ReturnKey();
				aes.GenerateIV();
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				{
					byte[] plain = Encoding.UTF8.GetBytes(value);
					byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
					byte[] result = new byte[aes.IV.Length + cipher.Length];
					Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
					Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
					return Convert.ToBase64String(result);
				}
			}
		}

		private static string Decrypt(string value)
		{
			if (value == null)
			{
				return null;
			}
			byte[] data = Convert.FromBase64String(value);
			using (Aes aes = Aes.Create())
			{
				byte[] iv = new byte[aes.BlockSize / 8];
				Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
				aes.Key = ReturnKey();
				aes.IV = iv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}
	}
}
