/*
 * Drives a modal wizard that links a business component to a page applet. InitView records the
 * page items and the target applet, then opens LinkBusinessObjectInfo.aspx, whose initial load
 * fills a tree with the linkable business objects. Clicking a tree node maps its ID back to a
 * moniker and fills the child table grid. The Next path gathers the selected parent moniker and
 * grid row, may detour through a synchronize prompt when the table is not deployed, and then
 * builds a ComponentLinkGenerator that creates one applet per page item. The page items,
 * generator, target applet name and table key are carried between requests in state, so every
 * handler relies on SaveStateSettings and RetrieveStateSettings around it.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.MetaData;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Core.AgencyUtils
{
	public class LinkComponentToPageApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region member variables
		private const string m_IdDec = "-_-";

		/// <summary>
		/// State keys for the fields below. m_AllowControl holds the flag that InitView writes and
		/// CreateComponentLink reads back.
		/// </summary>
		private const string m_SessionPageItem = "SessionPageItem";
		private const string m_SessionCompLink = "SessionCompLink";
		private const string m_SessionPagesApplet = "SessionPagesApplet";
		private const string m_SessionTableKey = "SessionTableKey";
		private const string m_SessionRootBind = "SessionRootBind";
		private const string m_SessionRootMoniker = "SessionRootMoniker";
		private const string m_AllowControl = "AllowControlCreation";

		/// <summary>
		/// Default text for the select-a-node message box, passed by ref as the starting value of
		/// the localized string lookup.
		/// </summary>
		private const string m_SelectTreeRecordMessage = "Select a Contoso business object from the tree";


		/// <summary>
		///  defines the business objects labels, ids, and description
		///  used by this applet.
		/// </summary>
		private IList<BusObjPageItem> m_PageItems;

		/// <summary>
		/// Built by CreateComponentLink and later handed to the control collection child applet, so
		/// that step needs a completed link first.
		/// </summary>
		private Welririx.UI.Web.Agency.ComponentLinkGenerator m_CompLinkMan;

		/// <summary>
		/// The pages applet uses this obj and component link generator to sync an Agency Applet and it's
		///     resulting asp page
		/// </summary>
		private String m_PagesApplet;

		/// <summary>
		/// Holds the table key for the linked business component.
		/// </summary>
		private int m_TableKey;
		#endregion


		public void LinkComponentsToPageApplet()
		{
			m_PageItems = null;
			m_CompLinkMan = null;
			m_PagesApplet = null;
		}

		/// <summary>
		/// Wraps a single page item in a list and uses the default of allowing control creation.
		/// </summary>
		public Result InitView(BusObjPageItem pageItem, string pagesApplet)
		{
			List<BusObjPageItem> pageItems = new List<BusObjPageItem>();
			pageItems.Add(pageItem);
			return this.InitView(pageItems, pagesApplet);
		}

		/// <summary>
		/// Defaults allowControlCreation to true.
		/// </summary>
		public Result InitView(IList<BusObjPageItem> pageItems, string pagesApplet)
		{
			return this.InitView(pageItems, pagesApplet, true);
		}

        public Result InitView(BusObjPageItem pageItem, string pagesApplet, bool allowControlCreation)
		{
			List<BusObjPageItem> pageItems = new List<BusObjPageItem>();
			pageItems.Add(pageItem);
			return this.InitView(pageItems, pagesApplet, allowControlCreation);
        }


        /// <summary>
        /// Stores the page items and target applet name, then test-creates the target applet to
        /// check that it can be instantiated. On success the control-creation flag is saved to
        /// state and the wizard window opens; otherwise a localized 53015 error naming the applet
        /// is added to the result.
        /// </summary>
        public Result InitView(IList<BusObjPageItem> pageItems, string pagesApplet, bool allowControlCreation)
		{
			Result theResult = Result.Success;

			m_PageItems = pageItems;
			m_PagesApplet = pagesApplet;
            VisualApplet tstObj = null;

            theResult = VisualApplet.GetAppletInstance(out tstObj, new VisualContext(null, this.Page, null, null, pagesApplet), false);

            if ((theResult.IsSuccess) && (tstObj != null))
            {
                //this is a control collection (needs to load the grids, which aren't known until the LoadControl())
                if ((tstObj.ToString().IndexOf("SearchApplet") != -1) || (tstObj.GetType().BaseType.ToString().IndexOf("SearchApplet") != -1))
                {
                    allowControlCreation = false;
                }

                // Saved directly rather than in SaveStateSettings. CreateComponentLink casts it
                // back to bool, and a missing value would throw there and end in the 52004 error.
                SaveStateValue(m_AllowControl, allowControlCreation);
                theResult = this.OpenModalWindow(this.PagePath + "/LinkBusinessObjectInfo.aspx", 800, 636, "Link Component To Page Wizard");
            }
            else
            {
                string unableToCreateLocal = "";
                ServerApplication.Strings.LoadLocalString(ref unableToCreateLocal, this, "UnableToCreateInstance", pagesApplet);
                theResult += new Result(53015, ResultSeverity.Error, unableToCreateLocal);
            }

			return theResult;
        }


		/// <summary>
		/// Sets the browser title on every load, but fills the page label and the component tree
		/// only when the request is for LinkBusinessObjectInfo.aspx.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result theResult = Result.Success;

			theResult = Page.AddCommand(new CmdRenderScript("document.title='Link Component To Page Wizard';"));
			if (this.Page.Request.Path.IndexOf("LinkBusinessObjectInfo") != -1)
			{
				Label pgLabel = this.FindControl("lblPageName") as Label;
				if (pgLabel != null)
				{
					// Takes the title from the first page item, so m_PageItems must hold at least
					// one entry.
					pgLabel.Text += m_PageItems[0].PageTitle;
				}

				Tree compTree = this.FindControl("trComp") as Tree;
				int i = 0;

				if (compTree != null)
				{
					compTree.ShowRootNode = false;
					compTree.RootNode.IsSortedByText = true;
					compTree.RootNode.ID = "Root";


					foreach (BusObjPageItem pageItem in m_PageItems)
					{
						foreach (KeyValuePair<string, string> busPair in pageItem.BusinessObjects)
						{
							// Only objects flagged in CanLink under the same key become nodes.
							if (pageItem.CanLink[busPair.Key] == true)
							{
								i++;
								// The node ID is the business object key, which
								// GetMonikerForNodeId later looks up. The text shows key and
								// value, so key Orders with value A.B.Orders displays as
								// Orders(A.B.Orders).
								TreeNodeWeb objNode = new TreeNodeWeb(busPair.Key, busPair.Key + "(" + busPair.Value + ")");

								objNode.MightHaveChildren = false;
								objNode.IconUrl = "none";
								this.Page.AddCommand(new CmdAddTreeNode(compTree.ID, compTree.RootNode.ID, objNode));
							}
						}

                        // Leaves after the first page item, so only its business objects appear in
                        // the tree even when several page items were passed.
                        break;
					}
				}
			}

			return theResult;
		}

		/// <summary>
		/// Persists the wizard fields so that the next request's RetrieveStateSettings can restore
		/// them.
		/// </summary>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);

			this.SaveStateValue(m_SessionPageItem, m_PageItems);
			this.SaveStateValue(m_SessionCompLink, m_CompLinkMan);
			this.SaveStateValue(m_SessionPagesApplet, m_PagesApplet);
            this.SaveStateValue(m_SessionTableKey, m_TableKey);
		}

		protected override Result RetrieveStateSettings()
		{
			Result theResult = base.RetrieveStateSettings();

			try
			{
				m_PageItems = (IList<BusObjPageItem>)GetStateValue(m_SessionPageItem);
				m_CompLinkMan = (Welririx.UI.Web.Agency.ComponentLinkGenerator)GetStateValue(m_SessionCompLink);
				m_PagesApplet = (string)this.GetStateValue(m_SessionPagesApplet);

				// The table key is restored only when one is stored; otherwise m_TableKey keeps
				// its current value.
				if (GetStateValue(m_SessionTableKey) != null)
				{
					this.m_TableKey = (int)GetStateValue(m_SessionTableKey);

				}
			}
			catch (Exception e)
			{
				// Any failure while restoring, such as a stored value of the wrong type for its
				// cast, is reported as a localized 52000 error with the exception attached.
				string unableToGetLocal = "";
				ServerApplication.Strings.LoadLocalString(ref unableToGetLocal, this, "UnableToGetInformation");
				theResult = new Result(52000, ResultSeverity.Error, unableToGetLocal, e);
			}

			return theResult;
		}

		/// <summary>
		/// Clears every key this applet uses. That includes the control-creation flag and the two
		/// root keys, which SaveStateSettings does not write.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue(m_SessionPageItem);
			this.ClearStateValue(m_SessionCompLink);
			this.ClearStateValue(m_SessionPagesApplet);
			this.ClearStateValue(m_SessionTableKey);
			this.ClearStateValue(m_SessionRootBind);
			this.ClearStateValue(m_SessionRootMoniker);
			this.ClearStateValue(m_AllowControl);
		}

		/// <summary>
		/// Loads the linked table by m_TableKey and closes the modal view, passing back one string
		/// made of the product family owner, the family name and the table CommonID joined with
		/// dots. A failed load leaves the view open and returns the failure.
		/// </summary>
		public Result FinishLink()
		{
			Result theResult = Result.Success;
			ITable tbl = (ITable)ServerApplication.NewComponent("Welririx.MetaData.Table", null, this.CurrentUser);
			tbl.Key = m_TableKey;
			theResult = tbl.LoadByKey();

			if (theResult.IsSuccess)
			{
				theResult = this.CloseModalView(true, new object[1] { tbl.ProductFamily.Owner + "." + tbl.ProductFamily.Name + "." + tbl.CommonID});
			}
			return theResult;
		}


		/// <summary>
		/// Resolves the clicked tree node to its moniker and fills the child table grid with
		/// monikers linked to it. A missing grid gives a localized 52005 error.
		/// </summary>
		public Result OnClickComponentNode()
		{
			Result theResult = Result.Success;
			TreeSelectionState tvStateObj = (TreeSelectionState)GetControlValue("trComp");
			if (tvStateObj != null)
			{
				string moniken;
				theResult = GetMonikerForNodeId(tvStateObj.ActionNodeId, out moniken);
				if (theResult.IsSuccess)
				{
					GridState gridState = GetControlValue("GdChildTblMoniker") as GridState;
					if (gridState != null)
					{
						// Case-insensitive check. Remove then drops the last ten characters, the
						// length of Collection, so A.B.OrderCollection becomes A.B.Order.
						if (moniken.ToUpper().EndsWith("COLLECTION"))
						{
							moniken = moniken.Remove (moniken.Length - 10, 10); // remove trailing "Collection"
						}
						AgencyWizardUtils.PopulateLinkedMonikerGrid(moniken, gridState, CurrentUser);
					}
					else
					{
						string gridFailLocals = "";
						ServerApplication.Strings.LoadLocalString(ref gridFailLocals, this, "GridMonikerLoadInfo");
						theResult = new Result(52005,
							ResultSeverity.Error,
							gridFailLocals);
					}
				}
			}
			return theResult;
		}


		/// <summary>
		/// Opens the control collection child applet with the generator and table key from the last
		/// CreateComponentLink. When that applet closes, ControlCollectionAppletClosed closes this
		/// applet and returns the target page applet name.
		/// </summary>
		public Result NextCreateContButtonClicked()
		{
			Result theResult = Result.Success;

			theResult = this.CallChildApplet("Welririx.Core.AgencyUtils.CreateAgencyControlCollectionApplet",
				new EventDelegate(ControlCollectionAppletClosed),
				new object[2] { m_CompLinkMan, this.m_TableKey });
			return theResult;
		}

		public Result ControlCollectionAppletClosed(params object[] vals)
		{
			return this.CloseApplet(true, this.m_PagesApplet);
		}

		/// <summary>
		/// Runs the link with deployment validation, which may divert through the synchronize
		/// prompt before the link is made.
		/// </summary>
		public Result NextButtonClicked()
		{
			Result theResult = Result.Success;

			theResult = this.CreateComponentLink(true);

			return theResult;
		}

        /// <summary>
        /// Opens the add-table wizard for the moniker of the selected tree node, or shows a
        /// select-a-node message when the node matches no business object. AddTableClosed refreshes
        /// the grid afterwards.
        /// </summary>
        public Result OnAddTableClick()
        {
            Result retVal = Result.Success;
            string comptMoniken = null;

            // Obtain selected component node.
            TreeSelectionState tvStateObj = (TreeSelectionState)this.GetControlValue("trComp");
            if (tvStateObj != null)
            {
                retVal = this.GetMonikerForNodeId(tvStateObj.ActionNodeId, out comptMoniken);
                if (retVal.IsSuccess) // No failures or NoDataFound
                {
                    if (retVal.IsNoDataFound)
                    {
                        string selectLinkTreenode = m_SelectTreeRecordMessage;
                        ServerApplication.Strings.LoadLocalString(ref selectLinkTreenode, this, "SelectLinkTreeNode");
                        retVal = this.OpenMessageBox(selectLinkTreenode);
                    }
                    else
                    {
                        retVal = this.CallChildApplet("Welririx.MetaData.MetaDataWizards.AddTableWizard",
                                                   new EventDelegate(this.AddTableClosed), new object[1] { comptMoniken });
                    }
                }
            }

            return retVal;
        }


        /// <summary>
        /// Refreshes the child table grid for the selected node once the add-table wizard closes. A
        /// missing tree gives a 52003 error and a missing grid gives a 52005 error.
        /// </summary>
        public Result AddTableClosed(params object[] vals)
        {
            Result retVal = Result.Success;

            TreeSelectionState tvStateObj = (TreeSelectionState)this.GetControlValue("trComp");

            if (tvStateObj != null)
            {
                string nodeId = tvStateObj.ActionNodeId;
                string moniken = null;
                GetMonikerForNodeId(nodeId, out moniken);


                GridState gridState = this.GetControlValue("GdChildTblMoniker") as GridState;
                if (gridState != null)
                {
                    AgencyWizardUtils.PopulateLinkedMonikerGrid(moniken, gridState, this.CurrentUser);
                }
                else
                {
                    string gridFailLocals = "";
                    ServerApplication.Strings.LoadLocalString(ref gridFailLocals, this,"GridMonikerLoadInfo");

                    retVal = new Result(52005,
                        ResultSeverity.Error,
                        gridFailLocals);
                }
            }
            else
            {
                string refreshFailedLocal = "";
                ServerApplication.Strings.LoadLocalString(ref refreshFailedLocal, this,"RefreshTableGrid");
                retVal = new Result(52003, ResultSeverity.Error, refreshFailedLocal);
            }
            return retVal;
        }


        /// <summary>
        /// Uses the selected tree node and grid row to open table content editing for the row's
        /// table key.
        /// </summary>
        public Result OnEditTableClicked()
        {
            Result retVal = Result.Success;

            int tableKey = -1;
            string[] parentMoniker = null;
            string[] childMoniker = null;
            string childLinkProp = null;
            string parentLinkProp = null;
            string defaultMsg = "";
            string productFamMsg = "";

            retVal = this.GetLinkedComponentInfo(out tableKey, out parentMoniker, out childMoniker, out childLinkProp, out parentLinkProp);

            if (retVal.IsSuccess && !retVal.IsNoDataFound)
            {
                // A child moniker whose family is "WELRIRIX" shows a message and does not open
                // table editing.
                if (childMoniker[0].ToUpper() == "WELRIRIX")
                {
                    ServerApplication.Strings.LoadLocalString(ref defaultMsg, this, "SystemRequirement");
                    ServerApplication.Strings.LoadLocalString(ref productFamMsg, this, "AgencyCreation");
                    retVal = this.OpenMessageBox(defaultMsg + productFamMsg);
                }
                else
                {
                    retVal = this.CallChildApplet("Welririx.MetaData.MetaDataWizards.TableContentApplet", null, tableKey, true);
                }
            }
            return retVal;
        }

		/// <summary>
		/// This function completes the component linking process by synchronizing the new components via a
		///     tables applet.
		/// </summary>
		/// <returns></returns>
		public Result OnSaveSynchClick()
		{
			Result theResult = Result.Success;

			// Load the new table
			ITable theTable = (ITable)ServerApplication.NewComponent("Welririx.MetaData.Table", null, this.CurrentUser);
			theTable.Key = m_TableKey;
			theResult = theTable.LoadByKey();

			// Synchronization runs only when the table record was found. A NoDataFound load falls
			// through with its result and, since that counts as success, still closes the modal
			// view.
			if (theResult.IsSuccess && !theResult.IsNoDataFound)
			{
				theResult = this.CallChildApplet(new VisualDelegate("", "Welririx.MetaData.MetaDataWizards.TableContentApplet", null),
					"SynchronizeTable", theTable);
			}

			if (theResult.IsSuccess)
			{
				// Names SynchWindowClosed as the callback, which re-runs CreateComponentLink
				// without deployment validation so the link can finish after the prompt.
				this.CloseModalView("SynchWindowClosed");
			}
			// Codes 510041 and 510042 are reported to the caller as success. This happens after
			// the close check, so for these codes the view stays open unless the result had
			// already counted as success.
			if ((theResult.Code == 510041) || (theResult.Code == 510042))
			{
				theResult = Result.Success;
			}


			return theResult;
		}


		/// <summary>
		/// Cancelling also goes through SynchWindowClosed, so the link is still created when the
		/// table is not synchronized.
		/// </summary>
		public Result OnCancelSynchClick()
		{
			return this.CloseModalView("SynchWindowClosed");
		}


		public Result SynchWindowClosed()
		{
			return this.CreateComponentLink(false);
		}

		/// <summary>
		/// Collects what a link needs. The parent is the selected node's moniker, split by
		/// ParseMoniker; the table key, child moniker and the two link properties come from the
		/// selected grid row. Outputs start as -1 and null and keep those values on early paths.
		/// When no node or grid row is selected it shows a message box and returns NoDataFound,
		/// which callers treat as nothing to do.
		/// </summary>
		private Result GetLinkedComponentInfo(out int tableKey, out string[] parentMoniker, out string[] childMoniker,
			out string childLinkProp, out string parentLinkProp)
		{
			Result theResult = Result.Success;

			parentMoniker = null;
			childMoniker = null;
			childLinkProp = null;
			parentLinkProp = null;
			tableKey = -1;

			string dispMsg = "";

			//check for a valid tree node
			TreeSelectionState treeNode = (TreeSelectionState)GetControlValue("trComp");
			string selCompMoniken = null;

			if (treeNode != null)
			{
				string nodeId = treeNode.ActionNodeId;

				theResult = GetMonikerForNodeId(nodeId, out selCompMoniken);
				if (theResult.IsNoDataFound)
				{
					dispMsg = m_SelectTreeRecordMessage;
					ServerApplication.Strings.LoadLocalString(ref dispMsg, this,"SelectRecord");

					this.OpenMessageBox(dispMsg);
				}
				else  // Something was selected
				{
					parentMoniker = AgencyCompLinkManager.ParseMoniker(selCompMoniken);

					//retrieve info from the moniker text box
					GridState gridState = this.GetControlValue("GdChildTblMoniker") as GridState;
					theResult = AgencyWizardUtils.GetLinkedCompGridInfo(gridState, this.VContext.Page,
						out tableKey, out childMoniker, out childLinkProp, out parentLinkProp);
					if (theResult.IsSuccess && theResult.IsNoDataFound)
					{
						ServerApplication.Strings.LoadLocalString(ref dispMsg, this, "SelectRecord");
						this.OpenMessageBox(dispMsg);
					}
				}
			}
			else
			{
				ServerApplication.Strings.LoadLocalString(ref dispMsg, this, "LocateTree");
				this.OpenMessageBox(dispMsg);
			}
			return theResult;
		}


		/// <summary>
		/// Searches the page items in order and returns the value stored under the first key equal
		/// to nodeId. With no match, or no page items, moniker is null and the result is
		/// NoDataFound.
		/// </summary>
		private Result GetMonikerForNodeId(string nodeId, out string moniker)
		{
			Result theResult = Result.NoDataFound;

			moniker = null;

			// Find the moniker that corresponds to the node ID
			foreach(BusObjPageItem pageItem in m_PageItems)
			{
				if(pageItem.BusinessObjects.ContainsKey(nodeId))
				{
					moniker = pageItem.BusinessObjects[nodeId];
					theResult = Result.Success;
					break;
				}
			}

			return theResult;
		}


		/// <summary>
		/// Looks up the Moniker object for a moniker string and loads its assembly only when the
		/// lookup succeeded.
		/// </summary>
		private Result LoadComponentMoniker(string compMoniker, out Moniker mon)
		{
			Result theResult = Result.Success;
			mon = null;

			theResult = ServerApplication.GetMoniker(compMoniker, false, ref mon);

			if (theResult.IsSuccess)
			{
				// Load component based on id
				theResult = ServerApplication.LoadMonikerAssembly(mon);
			}
			return theResult;
		}

		/// <summary>
		/// This function finishes the creation of the component link.
		/// </summary>
		/// <returns></returns>
		private Result CreateComponentLink(bool valDeployment)
		{
			Result theResult = Result.Success;
			try
			{
				int tableKey = -1;
				string[] parentMoniker = null;
				string[] childMoniker = null;
				string childLinkProp = null;
				string parentLinkProp = null;
				string dispMsg = "";

                theResult = GetLinkedComponentInfo(out tableKey, out parentMoniker, out childMoniker, out childLinkProp, out parentLinkProp);
				if (theResult.IsSuccess && !theResult.IsNoDataFound)
				{
					// Kept in the field so that FinishLink, OnSaveSynchClick and the control
					// collection step all use the table chosen here.
					this.m_TableKey = tableKey;

					// A null edit box value makes Trim throw, which ends in the 52004 error below.
					string compLinkName = (String)this.GetControlValue("ebClassName");
					compLinkName = compLinkName.Trim();
					string dispName = (String)this.GetControlValue("ebDispName");
					dispName = dispName.Trim();
					// if the component Name is valid (must be unique, no spaces, etc.)
					if (compLinkName.IndexOf(" ") == -1)
					{
						// Ask to deploy the table if it doesn't exist in the database
						if(valDeployment)
						{
							// When validation is off, theResult still holds the successful result
							// from GetLinkedComponentInfo, so the link proceeds.
							theResult = AgencyWizardUtils.ValidateObjectExists(this.CurrentUser, tableKey);
						}
						
						// A table missing from the database opens the synchronize prompt. The
						// prompt's buttons later lead to SynchWindowClosed, which repeats this
						// method with validation off.
						if (theResult.IsNoDataFound)
						{
							ServerApplication.Strings.LoadLocalString(ref dispMsg, this, "LinkComponentDeployTable");

							this.OpenModalWindow(this.PagePath + "/SynchronizePrompt.aspx", 400, 336, dispMsg);
							dispMsg = "";
						}

						// NoDataFound from validation skips link creation on this request.
						if (theResult.IsSuccess && !theResult.IsNoDataFound)
						{
							TreeSelectionState treeNode = (TreeSelectionState)GetControlValue("trComp");
							if (treeNode == null || treeNode.ActionNodeId == null)
							{
								// Caught below and returned as the 52004 error.
								throw new NoNullAllowedException("Unexpected error obtaining action node from tree");
							}
							// The copy goes to IsCollectionLink, so parentMoniker keeps its own
							// contents for the generator. CopyTo throws if the parsed moniker has
							// more than three parts.
							string[] parentMonikCopy = new string[3];
							parentMoniker.CopyTo(parentMonikCopy, 0);

							if (AgencyWizardUtils.IsCollectionLink(VContext.CurrentUser, parentMonikCopy,
							parentLinkProp, childMoniker, childLinkProp, tableKey))
							{
                                // For a collection link the child's third part gets a Collection
                                // suffix, so A.B.Order reaches the generator as
                                // A.B.OrderCollection.
                                childMoniker[2] += "Collection"; // Manual construction
							}

							// Parent and child are passed as dotted three-part monikers.
							m_CompLinkMan = new Welririx.UI.Web.Agency.ComponentLinkGenerator(parentMoniker[0] + "." + parentMoniker[1] + "."
								+ parentMoniker[2], childMoniker[0] + "." + childMoniker[1] + "."
								+ childMoniker[2], childLinkProp, parentLinkProp);

							// Each page item gets its own applet class name. The first uses the
							// entered name and later ones add _1, _2 and so on, e.g. Link, Link_1,
							// Link_2.
							int index = 0;
							foreach (BusObjPageItem pageItem in m_PageItems)
							{
								string classname = compLinkName;
								if (index != 0)
								{
									classname += "_" + index;
								}
								index++;
								// Each call's Result is added into theResult, so the success check
								// after the loop covers every creation.
								theResult += m_CompLinkMan.CreateEnhAgencyApplet
									(classname, dispName, m_PagesApplet, treeNode.ActionNodeId, pageItem, this.Page);

								if (pageItem.SharedBy != null && pageItem.SharedBy.Length > 0)
								{
									// Pages listed in SharedBy get an applet with the same class
									// name and reuse the extension class. The flag is not reset in
									// this loop, so later page items also run with it set.
									m_CompLinkMan.ReuseExtClass = true;
									foreach (string sb in pageItem.SharedBy)
									{
										// Shared pages reuse the extension class.
										theResult += m_CompLinkMan.CreateEnhAgencyApplet
											(classname, dispName, sb, treeNode.ActionNodeId, pageItem, this.Page);
									}
								}
							}

							if (theResult.IsSuccess)
							{
								// Reads the flag saved by InitView to choose between the full and
								// the lite confirmation page.
								bool allowContrlCreation = (bool)this.GetStateValue(m_AllowControl);
								if (allowContrlCreation)
								{
									this.SetViewPage(this.PagePath + "/ComponentLinkAdded.aspx");
								}
								else
								{
									this.SetViewPage(this.PagePath + "/ComponentLinkAddedLite.aspx");
								}
							}
							else if (theResult.Code == 53001) // Applet name taken
							{
								// Shows a pick-a-unique-name message and returns success, so the
								// wizard stays on the current page for another try.
								ServerApplication.Strings.LoadLocalString(ref dispMsg, this, "LinkComponentSelectUniqueName");
								this.OpenMessageBox(dispMsg);
								theResult = Result.Success;
							}
						}
					}
					else
					{
						// A name with an inner space is rejected with a message; leading and
						// trailing spaces were already trimmed.
						ServerApplication.Strings.LoadLocalString(ref dispMsg, this, "LinkComponentEnterAnotherName");
						theResult = this.OpenMessageBox(dispMsg);
					}
				}
			}
			catch (Exception e)
			{
				// Any exception in the steps above becomes a localized 52004 error carrying the
				// exception.
				string genCompStatus = "";
				ServerApplication.Strings.LoadLocalString(ref genCompStatus, this, "UnableToCreateAgencyBusiness");
				theResult = new Result(52004, ResultSeverity.Error, genCompStatus, e);
			}
			return theResult;
		}
	}
}
