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
	/// Code-behind for the first wizard step, where the child table moniker and class name are
	/// picked.
	/// </summary>
	public class DetailPageLinkInfo : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		/// <summary>
		/// The control ids GdChildTblMoniker and ebClassName are looked up by name in the wizard,
		/// so renaming them breaks it.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid GdChildTblMoniker;
		protected Welririx.UI.Web.Controls.EditBox ebClassName;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate2;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;
		protected Welririx.UI.Web.Controls.Label label1;
		protected Welririx.UI.Web.Controls.Label label2;
		protected Welririx.UI.Web.Controls.Label label4;
		protected Welririx.UI.Web.Controls.Label label5;
		protected Welririx.UI.Web.Controls.GroupBox GroupBoxInstructions;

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
