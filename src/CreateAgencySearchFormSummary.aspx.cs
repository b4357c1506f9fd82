using System;
using System.ComponentModel;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Web.UI;

namespace Welririx.Core.AgencyUtils
{
	/// <summary>
	/// Code-behind for the agency search form summary page; it adds no behaviour of its own beyond
	/// the base page.
	/// </summary>
	public class CreateAgencySearchFormSummary : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Label Label1;
 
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
			// The designer wiring runs before the base init so Page_Load is hooked up in time for
			// the load phase.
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
		#endregion
	}
}
