/*
 * Repository for PhotoInfo that adds a paged query taking sort, search field, operator, filter and
 * album arguments.
 */
using System.Collections.Generic;
using Fusion.PhotoAlbum.Entities;

namespace Fusion.PhotoAlbum.Components
{
    internal interface IPhotoRepository : IEntityRepository<PhotoInfo>
    {
        List<PhotoInfo> GetAll(int PageNumber, string Sort, int RowsPerPage, string searchFieldName, string searchFieldValue, string searchFieldOperator, string searchFilter, int AlbumId);
    }
}
