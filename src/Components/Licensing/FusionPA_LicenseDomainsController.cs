using System.Collections.Generic;
using System.Linq;

namespace Fusion.PhotoAlbum.Components.Licensing
{
	public class FusionPA_LicenseDomainsController
	{
		/// <summary>
		/// Each controller builds its own repository; no instance is shared between controllers.
		/// </summary>
		private readonly EntityRepository<FusionPA_LicenseDomainsInfo> _repository = new EntityRepository<FusionPA_LicenseDomainsInfo>();

		public int CountAll()
		{
			return _repository.GetItems().Count();
		}

		public IEnumerable<FusionPA_LicenseDomainsInfo> GetAll()
		{
			return _repository.GetItems();
		}

		public void Add(FusionPA_LicenseDomainsInfo info)
		{
			_repository.InsertItem(info);
		}

		public void Update(FusionPA_LicenseDomainsInfo info)
		{
			_repository.UpdateItem(info);
		}

		public void Delete(int domainLicId)
		{
			_repository.DeleteItem(domainLicId);
		}
	}
}
