using System;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;

namespace Welririx.Core.AgencyUtils
{
	/// <summary>
	/// Page for entering the new search form name; the applet reads the name from ebFormName.
	/// </summary>
	public class CreateAgencySearchForm : Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbNavBar;
		protected Welririx.UI.Web.Controls.EditBox ebFormName;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;

		public CreateAgencySearchForm()
		{
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so header settings and the Load handler
			// exist before the base page initializes.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HasHeader = false ;
			this.HasMenu = false ;
            this.HeaderTitle = "Create Search Form";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
