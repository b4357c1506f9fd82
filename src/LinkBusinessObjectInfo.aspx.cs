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
	/// Code-behind for a page that links a business object, with a component tree and child moniker
	/// grid.
	/// </summary>
	public class LinkBusinessObjectInfo : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Tree trComp;
		protected Welririx.UI.Web.Controls.GroupBox GroupBoxTree;
		/// <summary>
		/// This shares the GdChildTblMoniker and ebClassName ids with DetailPageLinkInfo, so
		/// lookups by id resolve on either page.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid GdChildTblMoniker;
		protected Welririx.UI.Web.Controls.GroupBox GroupBoxGrid;
		protected Welririx.UI.Web.Controls.Splitter Splitter1;
		protected Welririx.UI.Web.Controls.EditBox ebClassName;
		protected Welririx.UI.Web.Controls.Label lblPageName;
		protected Welririx.UI.Web.Controls.Label lblPrimaryComponent;
		protected Welririx.UI.Web.Controls.Label Label3;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate2;
		protected Welririx.UI.Web.Controls.EditBox ebDispName;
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
