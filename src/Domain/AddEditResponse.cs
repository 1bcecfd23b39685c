/*
 * Result of an add or edit: a success flag plus message text.
 */
namespace Fusion.PhotoAlbum.Domain
{
    public class AddEditResponse
    {
        public bool OK { get; set; }
        public string Message { get; set; }
    }
}
