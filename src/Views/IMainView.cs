using DotNetNuke.Web.Mvp;
using Fusion.PhotoAlbum.Models;

namespace Fusion.PhotoAlbum.Views
{
    /// <summary>
    /// Carries only MainViewModel through IModuleView; declares no members of its own.
    /// </summary>
    public interface IMainView : IModuleView<MainViewModel>
    {
    }
}
