using Welririx.UI.Web.Controls;

namespace Welririx.Core.AgencyUtils
{
	/// <summary>
	///		Summary description for CreatePersonalizedWebForm.
	/// </summary>
	public class PreviewPersPagePage : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Button button4;
		protected Welririx.UI.Web.Controls.NavigationBar NBCreateASCX;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
		protected Welririx.UI.Web.Controls.Button button1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// This header text is fixed and is not loaded from localized strings.
			this.HeaderTitle = "Preview";
		}

		#region Web Form Designer generated code
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ID = "CreatePersonalizedWebForm";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
