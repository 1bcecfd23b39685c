/*
 * License key and feature, stored as XML in the license key file.
 */
using System;


namespace Fusion.PhotoAlbum.Components.Licensing
{
	[Serializable]
	public class LicenseKeyInfo
	{
		public string LicenseKey { get; set; }

		public Features LicenseFeature { get; set; }		
	}
}
