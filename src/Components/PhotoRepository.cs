using System.Collections.Generic;
using System.Linq;
using Fusion.PhotoAlbum.Entities;

namespace Fusion.PhotoAlbum.Components
{
    internal class PhotoRepository : EntityRepository<PhotoInfo>, IPhotoRepository
    {
        public List<PhotoInfo> GetAll(int PageNumber, string Sort, int RowsPerPage, string searchFieldName, string searchFieldValue, string searchFieldOperator, string searchFilter, int AlbumId)
        {
            // ToList copies the procedure's rows into a list, so callers never hold a lazily read
            // sequence.
            return GetItemsFromProcedure(BuildAdoProcedureName("Fusion_PA_GetPhotos"), PageNumber, Sort, RowsPerPage, searchFieldName, searchFieldValue, searchFieldOperator, searchFilter, AlbumId).ToList();
        }
    }
}
