/*
 * Lets the user set the display title of one personalized page extension in the agency
 * configuration document. InitView stores the current title, page name, applet moniker and class
 * name in state and opens SetPageTitle.aspx. InitialLoad copies the stored title into the
 * ebDispName box. OnPageTitleSave writes the edited value back as the title attribute of the
 * matching EXTAUTO element and saves the document.
 */
using System;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.AgencyUtils
{
	public class SetPageTitleApplet : Welririx.UI.Web.ChildVisualApplet
	{

		/// <summary>
		/// These hold state keys, not values. InitView stores its arguments under them and
		/// CleanUpStateSettings clears them.
		/// </summary>
		private string m_PageTitle		= "PageTitle";
		private string m_PageName		= "PageName";
		private string m_Applet			= "PageApplet";
		private string m_ClassName		= "ClassName";

		public SetPageTitleApplet(){}

		public Result InitView(string sPageTitle, string sPageName, string sPageApplet, string sClassName)
		{
			Result theResult = Result.Success;

			SaveStateValue(m_PageTitle, sPageTitle);
			SaveStateValue(m_PageName, sPageName);
			SaveStateValue(m_Applet, sPageApplet);
			SaveStateValue(m_ClassName, sClassName);

			theResult = OpenModalWindow(PagePath + "/SetPageTitle.aspx", 400, 236, "Set Page Title");

			return theResult;
		}

		protected override Result InitialLoad()
		{

			string sPageTitle = "";
			// A title that was never stored leaves the box empty.
			if( GetStateValue(m_PageTitle) != null )
				sPageTitle = (string)GetStateValue(m_PageTitle);

			SetControlValue("ebDispName", sPageTitle);

			return base.InitialLoad();
		}

		protected override void CleanUpStateSettings()
		{
			ClearStateValue(m_PageTitle);
			ClearStateValue(m_PageName);
			ClearStateValue(m_Applet);
			ClearStateValue(m_ClassName);
			base.CleanUpStateSettings ();
		}

		/// <summary>
		/// Runs only when page validation passes, and nothing is written unless all four values are
		/// non-empty.
		/// </summary>
		public Result OnPageTitleSave()
		{
			Result theResult = Result.Success;

			if (ValidatePageControls() == true)
			{
				XmlDocument doc = null;
				try
				{
					doc = AgencyConfig.OpenDocToWrite();

					if (doc != null)
					{
						string sApplet = (string)GetStateValue(m_Applet);
						string sName = (string)GetControlValue("ebDispName");
						string sPageName = (string)GetStateValue(m_PageName);
						string sClassName = (string)GetStateValue(m_ClassName);

						if (sPageName.Length > 0 && sApplet.Length > 0 && sClassName.Length > 0 && sName.Length > 0)
						{
							XmlNode node = AgencyConfig.GetWelririxPageNode(doc,	Moniker.GetFamilyName(sApplet), Moniker.GetCompName(sApplet), sPageName);
							if (node != null)
							{
                                // Selects the EXTAUTO child whose class attribute equals the
                                // stored class name, e.g. EXTAUTO[@class='OrderExt']. When none
                                // matches, nothing is saved and the window stays open with a
                                // success result.
                                XmlNode extAutoNode = node.SelectSingleNode("EXTAUTO[@class='" + sClassName + "']");
								if (extAutoNode != null)
								{
                                    // Updates an existing title attribute or appends a new one.
                                    if (extAutoNode.Attributes.GetNamedItem("title") != null)
									{
                                        extAutoNode.Attributes["title"].Value = sName;
									}
									else
									{
										XmlAttribute attr = doc.CreateAttribute("title");
										attr.Value = sName;
                                        extAutoNode.Attributes.Append(attr);
									}

									AgencyConfig.SaveDocument(doc);
                                    // The window closes only after the document has been saved.
                                    CloseModalView();
								}
							}
							else
							{
								theResult = new Result(53004, ResultSeverity.Error, "Unable to create or find page node in agency configuration file"); 
							}
						}
					}
				}
				catch(Exception e)
				{
					// Any exception while opening, editing or saving the document becomes error
					// 53028.
					theResult = new Result(53028, ResultSeverity.Error, "An unexpected error occurred while attempting to open the agency personalization file for writing", e); 
				}
			}
			return theResult;
		}
	}
}
