using System;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core.AgencyUtils;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.AgencyUtils
{
	/// <summary>
	/// Summary description for ComponentLinkAdded.
	/// </summary>
	public class ComponentLinkAdded : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.Label Label4;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.SubProcessBox SubProcessBox1;

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// InitializeComponent must run before base.OnInit so that the page title and the Load
		/// handler are set before the base page initializes.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);

		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Create Page Link";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
