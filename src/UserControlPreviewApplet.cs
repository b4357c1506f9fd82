/*
 * Shows a generated user control in a modal preview window. InitView stores the .ascx path in
 * state and opens UserControlPreview.aspx. InitialLoad swaps the control into
 * UserControlContainer1 and then removes the generated files from disk.
 */
using System.IO;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Core.AgencyUtils
{
	public class UserControlPreviewApplet : Welririx.UI.Web.ChildVisualApplet
	{
		private const string m_SessionPagePath = "SessionPagePathInfo";

		protected override string PageUrl
		{
			get
			{
				return this.PagePath + "/PersPagePreview.aspx";
			}
		}

		public UserControlPreviewApplet(){}

		public Result InitView(string ascxPath)
		{
			Result theResult = Result.Success;
			// Read back by InitialLoad on the next request and cleared in CleanUpStateSettings.
			this.SaveStateValue(m_SessionPagePath, ascxPath);

			string modTitle = "";
			ServerApplication.Strings.LoadLocalString(ref modTitle, this, "PagePreview");
			theResult = OpenModalWindow(this.PagePath + "/UserControlPreview.aspx", 715, 436, modTitle);

			return theResult;
		}

		protected override Result InitialLoad()
		{
			Result theResult = Result.Success;
			try
			{
				theResult = base.InitialLoad();
				string ascxPath = (string)GetStateValue(m_SessionPagePath);
				// The files are deleted only after the base load and SwapView succeed, so a failed
				// preview leaves them in place. The .cs file is removed only when the .ascx file existed.
				theResult += SwapView("UserControlContainer1", ascxPath);

				if(theResult.IsSuccess)
				{
					if(File.Exists(Page.MapPath(ascxPath)))
					{
                        File.Delete(Page.MapPath(ascxPath));
						if(File.Exists(Page.MapPath(ascxPath) + ".cs"))
						{
                            File.Delete(Page.MapPath(ascxPath) +".cs");
						}
					}
				}
			}
			catch(System.Exception e)
			{
				string unableToCreate =  "";
				ServerApplication.Strings.LoadLocalString(ref unableToCreate, this, "AgencyControlCollectionPreview");
				// Any exception from the base load, the view swap or the file deletes becomes
				// localized error 52006.
				theResult = new Result(52006, ResultSeverity.Error, unableToCreate, e);
			}
			return theResult;
		}
		
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue(m_SessionPagePath);
		}

		/// <summary>
		/// Closes the preview window, passing false to CloseModalView.
		/// </summary>
		public void Close()
		{
			CloseModalView(false);
		}

	}
}
