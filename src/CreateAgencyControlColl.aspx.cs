/*
 * Declares a page that holds a grid, a grid column, a drop-down box, buttons, labels, a group box
 * and a navigation bar, and adds no behavior of its own: OnInit hooks an empty load handler, then
 * defers to the base page.
 */
using System;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.AgencyUtils
{
    public class CreateAgencyControlColl : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.Label Label4;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Grid gdColumns;
        protected Welririx.UI.Web.Controls.NavigationBar NBCreateASCX;
        protected Welririx.UI.Web.Controls.DropDownBox DDBControlType;
        protected Welririx.UI.Web.Controls.Label Label1;
        protected Welririx.UI.Web.Controls.GridColumn ColumnDescription;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        /// <summary>
        /// Attached to Load by InitializeComponent, but its body is empty, so loading the page
        /// changes none of the controls.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        override protected void OnInit(EventArgs e)
        {
            // Runs before base.OnInit, so Page_Load is attached to Load before the base page's own
            // initialization.
            InitializeComponent();
            base.OnInit(e);

        }
        
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
