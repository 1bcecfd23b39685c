/*
 * Response pairing a total page count with a list of photos.
 */
using System.Collections.Generic;
using Fusion.PhotoAlbum.Entities;

namespace Fusion.PhotoAlbum.Domain
{
    public class GetImagesResponse
    {
        public int TotalPages {get; set;}
        public List<PhotoInfo> Photos { get; set; }
    }
}
