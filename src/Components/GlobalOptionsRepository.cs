using DotNetNuke.Data;
using Fusion.PhotoAlbum.Entities;

namespace Fusion.PhotoAlbum.Components
{
    internal class GlobalOptionsRepository : EntityRepository<GlobalOptionsInfo>, IGlobalOptionsRepository
    {
        public GlobalOptionsInfo GetItem(string itemId)
        {
            using (var db = DataContext.Instance())
            {
                // The string key is passed straight to GetById; the data context is disposed when
                // the using block ends.
                return db.GetRepository<GlobalOptionsInfo>().GetById<string>(itemId);
            }
        }
    }
}
