using System;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.AgencyUtils
{
	/// <summary>
	/// Summary description for ComponentLinkAddedLite.
	/// </summary>
	public class ComponentLinkAddedLite : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.SubProcessBox SubProcessBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// The Load handler is attached before base.OnInit runs, so it is in place for the page's
		/// Load event.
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
