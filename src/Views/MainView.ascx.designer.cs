namespace Fusion.PhotoAlbum.Views
{
  public partial class MainView
  {
    protected global::System.Web.UI.WebControls.Literal _litNGItems;
    protected global::System.Web.UI.WebControls.Panel _pnlTrial;
    protected global::System.Web.UI.WebControls.Literal _litTrialInfo;
    protected global::System.Web.UI.WebControls.Panel _pnlContainer;
  }
}
