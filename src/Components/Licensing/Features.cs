/*
 * License scope; with PerHost, LicenseTools checks the host GUID instead of a domain.
 */
namespace Fusion.PhotoAlbum.Components.Licensing
{
	public enum Features : byte
	{
		PerDomain = 1,
		PerHost = 2
	}
}
