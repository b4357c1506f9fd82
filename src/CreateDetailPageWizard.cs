/*
 * Runs a modal wizard that links a primary component to a child table chosen in a grid and then
 * produces a detail page for that link. InitView stores the caller's inputs and opens
 * DetailPageLinkInfo. InitialLoad fills the controls of whichever wizard page is being rendered,
 * and the Next and Previous handlers move between DetailPageLinkInfo, DetailPageType,
 * SelectExistingDetailPage and DetailPageSummary with SetViewPage. Every private field is written
 * by SaveStateSettings and read back by RetrieveStateSettings under the key constants, so handlers
 * on later requests see values set on earlier ones. The link itself is made either by
 * CreateAgencyPageLink or by the control-collection child applet.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using Welririx.MetaData.Data;
using Welririx.MetaData;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Application;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Utils;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.UI.Web.Agency;

namespace Welririx.Core.AgencyUtils
{

	public class CreateDetailPageWizard : Welririx.UI.Web.ChildVisualApplet 
	{
		/* State Variables */
		private string m_DetailTitle;
		private string m_PrimaryCompMon;
		private string m_DetailPopupMon;
		private string m_RootPath;
		private string m_ChildMoniker;
		/// <summary>
		/// Starts at -1 and is filled from the selected grid row by ProcessLinkCompChoice or
		/// OnDuplicateDetailPage. OnSaveSynchClick and IsCollectionLink use it as the table key.
		/// </summary>
		private int m_TableKey = -1;
		private string m_ParentProp;
		private string m_ChildProp;
		private string m_ClassName;
		private string m_DetailPageType;
		private string m_CopyLinkMoniker;
		/// <summary>
		/// State keys; the same constant must be used in the save, retrieve and clear methods or a
		/// field comes back null or stays behind.
		/// </summary>
		private const string m_WIZTITLE = "WizardTitle";
		private const string m_COMPMON = "ComponentMoniker";
		private const string m_POPUPMON = "PopupDetailPageMoniker";
		private const string m_ROOTPATH = "RootPathCompile";
		private const string m_CHILDMON = "ChildTableMoniker";
		private const string m_PARENTPROP = "ParentTableProp";
		private const string m_CHILDPROP = "ChildTableProp";
		private const string m_CLASSLINKNAME = "ClassName";
		/// <summary>
		/// Its value also serves as the path fragment InitialLoad looks for to detect the page-type
		/// page, so changing it changes that detection too.
		/// </summary>
		private const string m_DPAGETYPE = "DetailPageType";
		private const string m_COPYLINKMON = "CopyLinkMonker";
		private const string m_METATABLEKEY = "SessionTableKey";

		/* InitView */
		public Result InitView(string detailPageTitle, string compMoniker, string detailPagePopup, string rootPath)
		{		
			m_DetailTitle = detailPageTitle;
			m_PrimaryCompMon = compMoniker;
			m_DetailPopupMon = detailPagePopup;
			m_RootPath = rootPath;			
			// The fields set above reach the later pages only through the state save that follows;
			// the dialog is 720 by 436 and uses the page title as its caption.
			return base.OpenModalWindow(PagePath + @"/DetailPageLinkInfo.aspx", 720, 436, detailPageTitle);
		}

		protected override Result InitialLoad() 
		{
			Result myResult = Result.Success;
			// Runs on every wizard page, so each page shows the wizard title.
			this.Page.AddCommand(new CmdRenderScript("document.title='" + m_DetailTitle + "';"));
			// The page is chosen by substring of the request path; the first match wins, so the
			// link-info page is tested before the others.
			if (Page.Request.Path.IndexOf("DetailPageLinkInfo") != -1)
			{
				Label lblCompName;
				string errMessage;
				
				//Set the component in the label
				lblCompName = FindControl("lblCompName") as Label;
				if (lblCompName != null)
				{
					lblCompName.Text = Moniker.GetCompName(m_PrimaryCompMon);
				}
				else
				{
					errMessage = "";
					ServerApplication.Strings.LoadLocalString(ref errMessage, this, "UnableToFindComponentLabel");
					// Code 52012 marks the missing component label; the class-name step below is
					// skipped when it is set.
					myResult = new Result(52012, ResultSeverity.Error, errMessage);
				}

				//Set the class name
				if (myResult.IsSuccess)
				{
					EditBox ebClassName = FindControl("ebClassName") as EditBox;
					// A class name is restored only when one was entered earlier, for example
					// after Previous on the page-type page.
					if (ebClassName != null && m_ClassName != null && m_ClassName.Length > 0)
					{
						ebClassName.Text = m_ClassName;
					}
				}

				//Set the child moniker grid
				Grid grid = FindControl("GdChildTblMoniker") as Grid;
				if (grid != null)
				{
					// Reloads the child-table choices for the primary component into the grid's
					// state on each initial load.
					myResult = AgencyWizardUtils.PopulateLinkedMonikerGrid(m_PrimaryCompMon, grid.State, CurrentUser);
				}
				else 
				{
					string errMsg = "";
					ServerApplication.Strings.LoadLocalString(ref errMsg, this, "UnableToFindGridComponent");
					myResult = new Result(52013, ResultSeverity.Error, errMsg);
				}
			}
				//Set the detail page type
			else if (Page.Request.Path.IndexOf(m_DPAGETYPE) != -1)
			{
				RadioButtonArray raType = FindControl("rbaType") as RadioButtonArray;
				// Restores the type chosen before, so coming back from a later page keeps the
				// selection.
				if (raType != null && m_DetailPageType != null)
				{
					raType.Value = m_DetailPageType;
				}
			}
				//Set the copy from field
            else if (Page.Request.Path.IndexOf("SelectExistingDetailPage") != -1 && m_CopyLinkMoniker != null)
			{
				// Only runs once a copy source has been picked, so the edit box shows it again
				// after navigation.
				this.SetControlValue("ebDetailPage",m_CopyLinkMoniker);
			}
			return myResult;
		}

		protected override void SaveStateSettings(bool final) {
			// Base state is saved first, then all eleven fields.
			base.SaveStateSettings (final);

			SaveStateValue(m_WIZTITLE, m_DetailTitle);
			SaveStateValue(m_COMPMON, m_PrimaryCompMon);
			SaveStateValue(m_POPUPMON, m_DetailPopupMon);
			SaveStateValue(m_ROOTPATH, m_RootPath);
			SaveStateValue(m_CHILDMON, m_ChildMoniker);
			SaveStateValue(m_PARENTPROP, m_ParentProp);
			SaveStateValue(m_CHILDPROP, m_ChildProp);
			SaveStateValue(m_CLASSLINKNAME, m_ClassName);
			SaveStateValue(m_DPAGETYPE, m_DetailPageType);
			SaveStateValue(m_COPYLINKMON, m_CopyLinkMoniker);
			SaveStateValue(m_METATABLEKEY, m_TableKey);
		}

		protected override Result RetrieveStateSettings() {
			Result myResult = base.RetrieveStateSettings();

			// The string casts accept a missing null value, but the int cast of a missing table
			// key throws; the catch turns any such failure into error 52000.
			try {
				m_DetailTitle = (string)GetStateValue(m_WIZTITLE);
				m_PrimaryCompMon = (string)GetStateValue(m_COMPMON);
				m_DetailPopupMon = (string)GetStateValue(m_POPUPMON);
				m_RootPath = (string)GetStateValue(m_ROOTPATH);
				m_ChildMoniker = GetStateValue(m_CHILDMON) as string;
				m_ParentProp = (string)GetStateValue(m_PARENTPROP);
				m_ChildProp = (string)GetStateValue(m_CHILDPROP);
				m_ClassName = GetStateValue(m_CLASSLINKNAME) as string;
				m_DetailPageType = GetStateValue(m_DPAGETYPE) as string;
				m_CopyLinkMoniker = GetStateValue(m_COPYLINKMON) as string;
				m_TableKey = (int)GetStateValue(m_METATABLEKEY);
			}
			catch (Exception e) {
				string errMesg = "";
				ServerApplication.Strings.LoadLocalString(ref errMesg, this, "StateInfo");
				myResult = new Result(52000, ResultSeverity.Error, errMesg, e);
			}
			return myResult;
		}

		protected override void CleanUpStateSettings() {
			// Clears the same eleven keys that SaveStateSettings writes.
			base.CleanUpStateSettings ();

			ClearStateValue(m_WIZTITLE);
			ClearStateValue(m_COMPMON);
			ClearStateValue(m_POPUPMON);
			ClearStateValue(m_ROOTPATH);
			ClearStateValue(m_CHILDMON);
			ClearStateValue(m_PARENTPROP);
			ClearStateValue(m_CHILDPROP);
			ClearStateValue(m_CLASSLINKNAME);
			ClearStateValue(m_DPAGETYPE);
			ClearStateValue(m_COPYLINKMON);
			ClearStateValue(m_METATABLEKEY);
		}

		/* OnAddTableClick */
		public Result OnAddTableClick() 
		{
			Result retVal = Result.Success;
			string addTblWiz = "Welririx.MetaData.MetaDataWizards.AddTableWizard";
			Object[] parms = new Object[1];
			parms[0] = m_PrimaryCompMon;
			EventDelegate addTblWizClose = new EventDelegate(AddTableClosed);
			// The add-table wizard gets the primary component moniker; when it closes,
			// AddTableClosed reloads the grid so the new table can be picked.
			retVal = this.CallChildApplet(addTblWiz, addTblWizClose, parms);
			return retVal;
		}

		/* AddTableClosed */
		public Result AddTableClosed(params object[] vals) 
		{
			Result retVal = Result.Success;
			GridState grdChildTblMnk = this.GetControlValue("GdChildTblMoniker") as GridState;
			if (grdChildTblMnk != null) {
				AgencyWizardUtils.PopulateLinkedMonikerGrid(m_PrimaryCompMon, grdChildTblMnk, this.CurrentUser);
			}
			else {
				// Code 52005 is returned when the grid state cannot be read.
				retVal = new Result(52005, ResultSeverity.Error, "Unable to find the grid for moniker loading information.");
			}
			return retVal;
		}

		/* OnEditTableClicked */
		public Result OnEditTableClicked()
		{
			Result myResult = Result.Success;
			GridState grdState = this.GetControlValue("GdChildTblMoniker") as GridState;
			if (grdState != null) {
				int tabKey;
				string[] agencyFamilyComp;
				string detailMon;
				string primaryCompProperty;
				// Reads the selected grid row; with no row selected the result is NoDataFound and
				// nothing is opened.
				myResult = AgencyWizardUtils.GetLinkedCompGridInfo(grdState, this.VContext.Page, out tabKey, out agencyFamilyComp, out detailMon, out primaryCompProperty);
				if (myResult.IsSuccess && !myResult.IsNoDataFound) 
				{
					// Items in the WELRIRIX agency cannot be opened in the content editor, so only
					// a message is shown.
					if (agencyFamilyComp[0].ToUpper() == "WELRIRIX") {
						string errMessage = "";
						string errMesageRecord = "";
						ServerApplication.Strings.LoadLocalString(ref errMessage, this, "ObjectSelection");
						ServerApplication.Strings.LoadLocalString(ref errMesageRecord, this, "RecordSelection");
						myResult = this.OpenMessageBox(errMessage + errMesageRecord);
					}
					else {					
						string contentApplet = "Welririx.MetaData.MetaDataWizards.TableContentApplet";
						object[] parms = new object[2];
						parms[0] = tabKey;
						parms[1] = true;
						// Opens the content editor for the selected table key with no close
						// callback.
						myResult = this.CallChildApplet(contentApplet, null, parms);
					}
				}
			}
			return myResult;
		}

		/* NextButtonClicked */
		public Result NextButtonClicked() 
		{
			// Passing true makes ProcessLinkCompChoice check that the selected table is deployed.
			return ProcessLinkCompChoice(true);
		}

		/* OnPreviousPageTypeClick */
		public Result OnPreviousPageTypeClick() 
		{
			Result retVal = Result.Success;
			// The choice is kept before going back so InitialLoad can restore it when the user
			// returns.
			string detailType = this.GetControlValue("rbaType") as string;
			if (detailType != null && detailType.Length > 0) 
			{
				m_DetailPageType = detailType;
			}
			retVal = SetViewPage(PagePath + @"/DetailPageLinkInfo.aspx");
			return retVal;
		}


		/* OnNextPageTypeClick */
		public Result OnNextPageTypeClick() 
		{
			Result myResult = Result.Success;
			string err = "";
			string detailType = this.GetControlValue("rbaType") as string;
			if (detailType != null && detailType.Length > 0) 
			{
				m_DetailPageType = detailType;
				// Comparison is case-insensitive through ToUpper: EMPTY creates the link at once,
				// WIZARD starts the control-collection applet, and any other value goes to the
				// copy page.
				if(m_DetailPageType.ToUpper() == "EMPTY")
				{
					myResult = CreateAgencyPageLink();
					if (myResult.IsSuccess) 
					{		
						myResult = SetViewPage(PagePath + @"/DetailPageSummary.aspx");
					}
				}
				else if(m_DetailPageType.ToUpper() == "WIZARD")
				{
					// The constructor takes the child property before the parent property, as in
					// CreateAgencyPageLink.
					ComponentLinkGenerator compLink = new ComponentLinkGenerator(m_PrimaryCompMon, m_ChildMoniker, m_ChildProp, m_ParentProp);
					compLink.ClassName = m_ClassName;	
					compLink.RootPath = m_RootPath;
					compLink.ControlGenerator.CopyExtClassMoniker = m_CopyLinkMoniker; 
					string appPath = "Welririx.Core.AgencyUtils.CreateAgencyControlCollectionApplet";
					// When the child applet closes, ControlCollectionAppletClosed moves to the
					// summary page.
					EventDelegate closeEvent = new EventDelegate(ControlCollectionAppletClosed);
					object[] parms = new object[5];
					parms[0] = compLink;
					parms[1] = false;
					parms[2] = true;
					parms[3] = true;
					parms[4] = false;
					myResult = this.CallChildApplet(appPath,closeEvent ,parms);					
				}
				else	//COPY FROM AN EXISTING DETAIL PAGE
				{
					myResult = SetViewPage(PagePath + @"/SelectExistingDetailPage.aspx");
				}
			}
			else 
			{
				ServerApplication.Strings.LoadLocalString(ref err, this, "FindRadioButton");
				// Code 53014 is returned when no type is selected.
				myResult = new Result(53014, ResultSeverity.Error, err);
			}
			return myResult;
		}

		/* SaveSynchClick */
		public Result OnSaveSynchClick() 
		{
			Result myResult = Result.Success;
			
			Table tbl = (Table)ServerApplication.NewComponent("Welririx.MetaData.Table", null, this.CurrentUser);
			tbl.Key = m_TableKey;
			// The table is looked up by the key from the selected grid row; synchronization runs
			// only if it exists.
			myResult = tbl.LoadByKey();
			VisualDelegate loadDelegate = new VisualDelegate("", "Welririx.MetaData.MetaDataWizards.TableContentApplet", null);
			string loadMethod = "SynchronizeTable";
			object[] parms = new Object[1];
			parms[0] = (IComponent)tbl;
			if (myResult.IsSuccess && !myResult.IsNoDataFound)
			{
				myResult = CallChildApplet(loadDelegate, loadMethod, parms);
			}
			if (myResult.IsSuccess)
			{
				// The name passed to CloseModalView is the method that runs after the prompt
				// closes.
				this.CloseModalView("SynchWindowClosed");
			}
			// Results with code 510041 or 510042 are reported to the caller as success after the
			// close step.
			if (myResult.Code == 510041  || myResult.Code == 510042)
			{
				myResult = Result.Success;
			}
			return myResult;
		}

		/* OnCancelSynchClick */
		public Result OnCancelSynchClick() 
		{
			// Uses the same callback name as OnSaveSynchClick, so cancelling also leads to
			// SynchWindowClosed.
			return this.CloseModalView("SynchWindowClosed");
		}

		/* SynchWindowClosed */
		public Result SynchWindowClosed() 
		{
			// Passing false skips ValidateObjectExists, so the synchronize prompt is not shown a
			// second time.
			return ProcessLinkCompChoice(false);
		}

		/* OnSchemaManagerClick */
		public Result OnSchemaManagerClick() 
		{
			string metaApp = "Welririx.MetaData.MetaDataApplet";
			object[] parms = new object[1];
			parms[0] = false;
			return 	CallChildApplet(metaApp, null, parms);
		}

		public Result OnEditDetailPageClick() 
		{
			Result myResult = Result.Success;
			// For example, agency name Site, a child moniker whose family is Orders and class name
			// OrderDetail give Site.OrdersApplet.OrderDetail.
			string detailName = ServerApplication.AgencyName + "." + Moniker.GetFamilyName(m_ChildMoniker) + "Applet." + m_ClassName;
			string detailPageTitle = "";
			string titleAgency = "";
			ServerApplication.Strings.LoadLocalString(ref detailPageTitle, this, "DetailPage");
			ServerApplication.Strings.LoadLocalString(ref titleAgency, this, "DetailPageAgency");
			string pageEditor = "Welririx.Content.Editor.PageEditorApplet";
			object[] parms = new object[4];
			parms[0] = false;
			parms[1] = detailName;
			parms[2] = detailPageTitle;
			parms[3] = titleAgency;
			myResult = CallChildApplet(pageEditor, null, parms);
			return myResult;
		}


		/* OnFinishClick */
		public Result OnFinishDetailPageClick() 
		{
			string agencyPath = ServerApplication.AgencyName + "." + Moniker.GetFamilyName(m_ChildMoniker) + "Applet";			
			// Closes the wizard with true, the agency applet path without the class, and the class
			// name as separate values.
			return CloseModalView(true, agencyPath, m_ClassName);
		}

		/* ControlCollectionAppletClosed */
		public Result ControlCollectionAppletClosed(params object[] vals)
		{
			return SetViewPage(PagePath + @"/DetailPageSummary.aspx");
		}

		public Result OnPopupDetailClick() 
		{
			// The popup applet is named by the moniker given to InitView; its choice comes back in
			// OnPopupDetailClosed.
			return CallChildApplet(m_DetailPopupMon, new EventDelegate(OnPopupDetailClosed));
		}

		public Result OnPopupDetailClosed(params object[] vals)
		{
			Result myResult = Result.Success;
			if (vals != null)
			{
				// Two result shapes are handled: a GridState gives the second cell of its first
				// selected row, otherwise the first two values are joined with a dot, for example
				// Sales and OrderDetail give Sales.OrderDetail.
				if (vals[0] is GridState)
				{
					m_CopyLinkMoniker = (string)((GridState)vals[0]).SelectedRows[0].Cells[1].Value;
					this.SetControlValue("ebDetailPage",m_CopyLinkMoniker);
				}
				else 
				{
					m_CopyLinkMoniker = string.Format("{0}.{1}", (string)vals[0], (string)vals[1]);		
					this.SetControlValue("ebDetailPage", m_CopyLinkMoniker);
				}
			}
			return myResult;
		}
		
		public Result OnPreviousExistingDetailClick() 
		{
			// Back from the copy page returns to the page-type choice.
			return SetViewPage(PagePath + @"/DetailPageType.aspx");
		}

		public Result OnNextExistingDetailClick() 
		{
			Result myResult = Result.Success;	
			// The page link is created before moving on, so a failure keeps the user on the copy
			// page.
			myResult = CreateAgencyPageLink();
			if (myResult.IsSuccess) 
			{		
				myResult = SetViewPage(PagePath + @"/DetailPageSummary.aspx");
			}
			return myResult;
		}

		/* CreateAgencyPageLink */
		private Result CreateAgencyPageLink() 
		{
			Result myResult = Result.Success;
			// Each moniker is split into agency, family and component name for the collection
			// check.
			string[] primaryComp = new string[3];
			primaryComp[0] = Moniker.GetAgencyName(m_PrimaryCompMon);
			primaryComp[1] = Moniker.GetFamilyName(m_PrimaryCompMon);
			primaryComp[2] = Moniker.GetCompName(m_PrimaryCompMon);
			string[] childComp = new string[3];
			childComp[0] = Moniker.GetAgencyName(m_ChildMoniker);
			childComp[1] = Moniker.GetFamilyName(m_ChildMoniker);
			childComp[2] = Moniker.GetCompName(m_ChildMoniker);
			// A collection link adds "Collection" to the child moniker of this link only.
			string childMoniker = m_ChildMoniker;
			if (AgencyWizardUtils.IsCollectionLink(VContext.CurrentUser, primaryComp, m_ParentProp, childComp, m_ChildProp, m_TableKey)) 
			{
				// For example Site.Orders.Line becomes Site.Orders.LineCollection here, while
				// m_ChildMoniker keeps the plain form in state.
				childMoniker += "Collection";
			}
			ComponentLinkGenerator generator = new ComponentLinkGenerator(m_PrimaryCompMon, childMoniker, m_ChildProp, m_ParentProp);
			// The copy moniker is null unless a source page was picked on the copy page.
			myResult = generator.CreateAgencyAppletAndControl(m_ClassName, m_RootPath, false, m_CopyLinkMoniker, this.Page);
			return myResult;
		}

		private bool IsClassNameValid() 
		{
			Regex testRE = new Regex(@"^[a-zA-Z]*$");
			Match match = testRE.Match(m_ClassName.Substring(0, 1));
			return match.Success;
		}

		private void GetNamespaceAndClass()
		{
		}

		private Result ProcessLinkCompChoice(bool valDeployment) 
		{
			Result myResult = Result.Success;
			string errMessage = "";
			string[] agencyFamilyComp;
			string detailMon;
			string primaryCompProperty; 
			string txtValue = this.GetControlValue("ebClassName") as string;
			// Trimming lets leading and trailing spaces pass, but a space inside, as in "Order
			// Detail", is rejected below with EnterAnotherName.
			txtValue = txtValue.Trim();
			
			if (txtValue.IndexOf(" ") == -1) 
			{
				m_ClassName = txtValue;
				GridState grdState = this.GetControlValue("GdChildTblMoniker") as GridState;
				if (grdState != null) 
				{
					// The selected row's table key is written straight into m_TableKey.
					myResult = AgencyWizardUtils.GetLinkedCompGridInfo(grdState, this.VContext.Page, out m_TableKey, out agencyFamilyComp, out detailMon, out primaryCompProperty);
					if (myResult.IsSuccess) 
					{
						// With no row selected the user is told to pick one and the wizard stays
						// on this page.
						if (myResult.IsNoDataFound) 
						{
							ServerApplication.Strings.LoadLocalString(ref errMessage, this, "SelectARecord");
							this.OpenMessageBox(errMessage);   //Inform user that they must select a record.
							errMessage = "";
						}
						else 
						{
							if (valDeployment) 
							{
								myResult = AgencyWizardUtils.ValidateObjectExists(this.CurrentUser, m_TableKey);
							}
							// When valDeployment is false, myResult still holds the grid result,
							// which is not NoDataFound here, so the flow goes straight to the
							// duplicate check.
							if (myResult.IsNoDataFound) 
							{
								ServerApplication.Strings.LoadLocalString(ref errMessage, this, "DeployTable");
								// The synchronize prompt is 400 by 336; its buttons are handled by
								// OnSaveSynchClick and OnCancelSynchClick.
								this.OpenModalWindow(PagePath + @"/SynchronizePrompt.aspx", 400, 336, errMessage);
								errMessage = "";
							}
							else 
							{
								XmlDocument xmlDoc = AgencyConfig.OpenDocToRead();
								// Looks in the agency configuration for an existing class of this
								// name under the family's applet path.
								XmlNode xmlNode = AgencyConfig.GetExtClassNode(xmlDoc, ServerApplication.AgencyName + "." + agencyFamilyComp[1] + "Applet", this.m_ClassName);

								//No duplicate, continue
								if (xmlNode == null) 
								{
									// The child moniker and properties are set only after the
									// duplicate check passes, so a rejected choice leaves earlier
									// values in state.
									m_ChildMoniker = agencyFamilyComp[0] + "." + agencyFamilyComp[1] + "." + agencyFamilyComp[2];
									m_ParentProp = primaryCompProperty;
									m_ChildProp = detailMon;
									string detailPageView = PagePath + @"/DetailPageType.aspx";
									myResult = SetViewPage(detailPageView); 
								}
								else 
								{
									ServerApplication.Strings.LoadLocalString(ref errMessage, this, "SelectUniqueName");
									// OK on this box runs OnDuplicateDetailPage; Cancel changes
									// nothing.
									myResult = OpenMessageBox(errMessage, new EventDelegate(this.OnDuplicateDetailPage), CmdShowMessageBox.MessageBoxButton.OKCancel);
									errMessage = "";
								}
							}
						}
					}				
				}
			}
			else 
			{
				ServerApplication.Strings.LoadLocalString(ref errMessage, this, "EnterAnotherName");
				myResult = this.OpenMessageBox(errMessage);
			}
			return myResult;
		}

		/// <summary>
		/// Only the OK button acts; with no arguments or any other button the result is success and
		/// nothing is deleted.
		/// </summary>
		public Result OnDuplicateDetailPage(params object[] args)
		{
			Result result = Result.Success;
            
			if (args != null && args.Length > 0)
			{
				string buttonEnumValue = args[0].ToString();
				if (buttonEnumValue == CmdShowMessageBox.MessageBoxButton.OK.ToString())
				{
					// Delete the old one, therefore give the option to update a different detail page
					GridState grdChildTblMnk = this.GetControlValue("GdChildTblMoniker") as GridState;
					string[] agencyFamilyComp;
					string detailMon, primaryCompProperty;
					// Rereads the selected row so m_TableKey and the family name match the grid at
					// the time OK is pressed.
					result = AgencyWizardUtils.GetLinkedCompGridInfo(grdChildTblMnk, this.VContext.Page, out m_TableKey, out agencyFamilyComp, out detailMon, out primaryCompProperty);
					this.GetControlValue("ebClassName");
					string agencyPath = ServerApplication.AgencyName + "." + agencyFamilyComp[1] + "Applet"; 
					// Deletes the existing class and its files for the class name stored by
					// ProcessLinkCompChoice; the wizard stays on this page, so Next must be
					// pressed again.
					result = AgencyCompLinkManager.DeleteAgencyClassAndFiles(agencyPath, m_ClassName);
				}
			}
			return result;
		}	
	}
}
