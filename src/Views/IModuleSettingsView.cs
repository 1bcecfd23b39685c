/*
 * Module view over ModuleSettingsModel whose events signal that settings should be loaded or
 * saved.
 */
using System;
using DotNetNuke.Web.Mvp;
using Fusion.PhotoAlbum.Models;

namespace Fusion.PhotoAlbum.Views
{
    public interface IModuleSettingsView : IModuleView<ModuleSettingsModel>
    {
        event Action SaveModuleSettings;
        event Action LoadModuleSettings;
    }
}
