using Fusion.PhotoAlbum.Entities;

namespace Fusion.PhotoAlbum.Components
{
    /// <summary>
    /// Reads and writes settings shared by every module instance, stored in Fusion_PA_GlobalOptions.
    /// </summary>
    public static class GlobalSettingsController
    {
        /// <summary>
        /// Returns the stored value, else the default from Consts._c_Sett_Default_Values, else null.
        /// </summary>
        public static string GetSettingValue(string name)
        {
            IGlobalOptionsRepository repository = new GlobalOptionsRepository();
            GlobalOptionsInfo option = repository.GetItem(name);
            if (option != null)
            {
                return option.SettingValue;
            }

            string value;
            if (Consts._c_Sett_Default_Values.TryGetValue(name, out value))
            {
                return value;
            }
            return null;
        }

        public static void SetSettingValue(string name, string value)
        {
            IGlobalOptionsRepository repository = new GlobalOptionsRepository();
            GlobalOptionsInfo option = repository.GetItem(name);
            if (option == null)
            {
                repository.InsertItem(new GlobalOptionsInfo { SettingName = name, SettingValue = value });
            }
            else
            {
                option.SettingValue = value;
                repository.UpdateItem(option);
            }
        }
    }
}
