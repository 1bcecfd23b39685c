/*
 * Maps rows of Fusion_PA_GlobalOptions as name/value string pairs, keyed by SettingName, which the
 * caller assigns rather than the database.
 */
namespace Fusion.PhotoAlbum.Entities
{
    [DotNetNuke.ComponentModel.DataAnnotations.TableName("Fusion_PA_GlobalOptions")]
    [DotNetNuke.ComponentModel.DataAnnotations.PrimaryKey("SettingName", AutoIncrement = false)]
    public class GlobalOptionsInfo
    {
        public string SettingName { get; set; }
        public string SettingValue { get; set; }
    }
}
