using System;
using System.Data;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.MetaData;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Agency;

namespace Welririx.Core.AgencyUtils
{
    /// <summary>
    /// Child applet that builds a control collection document from a table's column metadata. Its
    /// fields live in session state between requests, so every field added here must also be saved,
    /// retrieved and cleared in the three state methods below.
    /// </summary>
    public class CreateAgencyControlCollectionApplet : ChildVisualApplet
    {
        private const string m_SessionCompLink = "ComponentLinkSession";
        private const string m_SessionTableKey = "TableKeySession";
        private const string m_SessionAppletCompiled = "AppletCompiled";
        private const string m_SessionCloseApplet = "CloseAppletCall";
		private const string m_SessionIsCollectionObject = "IsCollectionObject";
        private ComponentLinkGenerator m_CompLinkMan = null;
		private int m_TableKey = 0 ;
        private bool m_AppletIsCompiled = true;
        private bool m_CloseApplet = false;
		private bool m_IsCollectionObject = false;
        
        public CreateAgencyControlCollectionApplet() : base()
        {
			m_CompLinkMan = null;
        }

		/// <summary>
		/// Treats the child moniker as a collection object when it ends in "Collection"; that flag
		/// decides whether CreateDataTable lists plain columns or key-constraint columns.
		/// </summary>
		public Result InitView(ComponentLinkGenerator linkManager, int tableKey)
		{
            bool isCollection = false;
            if (linkManager.ChildMoniker.EndsWith("Collection"))
            {
                isCollection = true;
            }
            return InitView(linkManager, tableKey, isCollection);
        }

		/// <summary>
		/// Sets the view page directly and does not look up the table key, so the caller must
		/// supply a valid tableKey. The compiled and close flags keep their current values.
		/// </summary>
		public Result InitView(ComponentLinkGenerator linkManager, int tableKey, bool isCollection)
		{
            // Set the properties for this view.
            m_IsCollectionObject = isCollection;
            m_CompLinkMan = linkManager;
            m_TableKey = tableKey;
			
            // include the collection information.
            return SetViewPage(PagePath + "/CreateAgencyControlColl.aspx");
		}
       
        /// <summary>
        /// Throws a NullReferenceException if linkGenerator is not a ComponentLinkGenerator,
        /// because the cast result is used without a check.
        /// </summary>
        public override Result InitView(object linkGenerator)
        {
            ComponentLinkGenerator linkManager = linkGenerator as ComponentLinkGenerator;
            bool isCollection = false;
            if (linkManager.ChildMoniker.EndsWith("Collection"))
            {
                isCollection = true;
            }

            // The parent object is already compiled, 
            return InitView(linkManager, true, false, false, isCollection);
        }				

        /// <summary>
        /// Looks up the table key from the moniker before storing anything. If the lookup fails, no
        /// field changes and the failed result is returned. When setViewPage is false the page
        /// opens in an 800 by 636 window instead of replacing the current view.
        /// </summary>
        public Result InitView(ComponentLinkGenerator linkManager, bool appletIsCompiled, bool setViewPage, bool closeApplet, bool isCollection)
		{
            int tableKey;
            // The cast requires VContext to be an Welririx.Core.Context; any other context type
            // throws here.
            Result res = GetTableKey(linkManager, ((Welririx.Core.Context)VContext).CurrentUser, out tableKey);

			if (res.IsSuccess)
			{
				// Set the properties for this view.
                m_IsCollectionObject = isCollection;
				m_CompLinkMan = linkManager;
                m_TableKey = tableKey ;
                m_AppletIsCompiled = appletIsCompiled;
                m_CloseApplet = closeApplet;

                // set the view.
                if (setViewPage)
                {
                    res = SetViewPage(PagePath + "/CreateAgencyControlColl.aspx");
                }
                else
                {
                    res = OpenWindow(PagePath + "/CreateAgencyControlColl.aspx", 800, 636 );
                }
			}

            return res ;
		}        

		/// <summary>
		/// The grid is filled only after the title command succeeds, so a failed command leaves the
		/// grid empty.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result res = Result.Success;

			// re-render the buttons.
			res = Page.AddCommand( new CmdRenderScript("document.title='Create Control Collection';") );

            if (res.IsSuccess)
            {
                res = PopulateColumnsGrid(m_TableKey);
            }

			return res ;
		}

        /// <summary>
        /// The keys used here must match the keys in RetrieveStateSettings and
        /// CleanUpStateSettings, or values are lost or left behind in the session.
        /// </summary>
        protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings (final);

			SaveStateValue(m_SessionCompLink, m_CompLinkMan);
			SaveStateValue(m_SessionTableKey, m_TableKey);
			SaveStateValue(m_SessionAppletCompiled, m_AppletIsCompiled);
			SaveStateValue(m_SessionCloseApplet, m_CloseApplet);
			SaveStateValue(m_SessionIsCollectionObject, m_IsCollectionObject);
		}

		/// <summary>
        /// The RetrieveStateSettings method provides a default implementation 
        /// by calling Visual.RetrieveStateSettings to obtain the current state.  
		/// 1. Set the local variables from the session state
		/// </summary>
		/// <returns></returns>
		protected override Result RetrieveStateSettings()
		{
			Result res = base.RetrieveStateSettings();

			// The link manager is read without a null check; later handlers dereference it and
			// assume InitView stored it earlier.
			m_CompLinkMan = (ComponentLinkGenerator)GetStateValue(m_SessionCompLink);
			// Each value is restored only when present, so a missing entry keeps the field default
			// (table key 0, compiled true, close false, collection false).
			if (GetStateValue(m_SessionTableKey) != null)
			{
				m_TableKey = (int)GetStateValue(m_SessionTableKey);
			}
			if (GetStateValue(m_SessionAppletCompiled) != null)
			{
				m_AppletIsCompiled = (bool)GetStateValue(m_SessionAppletCompiled);
			}
            if (GetStateValue(m_SessionCloseApplet) != null)
            {
                m_CloseApplet = (bool)GetStateValue(m_SessionCloseApplet);
            }
            if (GetStateValue(m_SessionIsCollectionObject) != null)
            {
                m_IsCollectionObject = (bool)GetStateValue(m_SessionIsCollectionObject);
            }

			return res ;
		}

		/// <summary>
		/// Remove all the session values for this applet.
		/// </summary>

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(m_SessionCompLink);
			ClearStateValue(m_SessionTableKey);
			ClearStateValue(m_SessionAppletCompiled);
            ClearStateValue(m_SessionCloseApplet);
			ClearStateValue(m_SessionIsCollectionObject);
		}

		/// <summary>
		/// Event handler for saving the control collection.
		/// </summary>
		/// <returns></returns>
		public Result Save()
		{
			// A missing document only shows a message box; the result stays Success, so the caller
			// is not told that nothing was saved.
			Result res = Result.Success;
			string errMsg = "" ;

			try
			{
				if (m_CompLinkMan.ControlGenerator.UserContDoc == null)
				{
					errMsg = "Unable to save control collection.  No controls have been added.";
					ServerApplication.Strings.LoadLocalString(ref errMsg, this, "SaveControl");
					OpenMessageBox(errMsg);
				}
				else
				{
					// A compiled applet only needs its user control extension saved. Otherwise a
					// new applet and control are generated from the document.
					if (m_AppletIsCompiled)
					{
						// Save the user controls to the database.  Since the control(s) will be saved to the database, 
						// the UserControlLinkGenerator Object should also be saved to the database.
						res = m_CompLinkMan.SaveUserContExtension(Page);
					}
					else
					{
						// Generate a new user control.  Save the control 
						res = m_CompLinkMan.CreateAgencyAppletAndControl(Page);
					}
	                        
					if (res.IsSuccess)
					{
						// A caller that launched this applet with closeApplet closes the whole
						// applet; otherwise only the modal view closes.
						if (m_CloseApplet)
						{
							res = CloseApplet(true);
						}
						else
						{
							res = CloseModalView();
						}
					}
				}
			}
			catch (Exception ex)
			{
				errMsg = "Unexpected error while attempting to save the custom control collection.";
				ServerApplication.Strings.LoadLocalString(ref errMsg, this, "SaveCustomControl");
				res = new Result(52007L, ResultSeverity.urgent, errMsg, ex);
			}

			return res;
		}

        /// <summary>
        /// Close the Control Collection Applet
        /// </summary>
        /// <returns></returns>
        public Result Close()
        {
            // CloseView is used because ShowPreview has already launched the applet into an
            // iFrame.
            return CloseView();  // CloseView because the applet is already launched into an iFrame during ShowPreview
        }

        /// <summary>
        /// The Event handler for showing a preview of the generated control collection.
        /// 
        /// 1. Create a temporary user control, so a continued preview can be shown through the applet.
        /// 2. Call the CreateApplet child applet so that the preview window will be shown.
        /// </summary>
        /// <returns></returns>
        public Result ShowPreview()
        {
            // Show the preview as a modal window.
            Result res = Result.Success;
			string errMsg = "";
           
			try
			{
				if (m_CompLinkMan.ControlGenerator.UserContDoc == null)
				{
					errMsg = "Unable to preview control collection.  No controls have been added.";
					ServerApplication.Strings.LoadLocalString(ref errMsg, this, "PreviewControlCollection");
					OpenMessageBox(errMsg);
				}
				else
				{
					string tempFilePath;
					// The temporary control is built from the current in-memory document, so a
					// preview shows unsaved additions.
					res = m_CompLinkMan.ControlGenerator.CreateTempUserControl(out tempFilePath, ((Welririx.Core.Context)VContext).CurrentUser);

					if (res.IsSuccess)
					{
                        // Pass absolute file path.  This is because the cs code file may not be compiled, yet.
                        // Also, this class was designed to provide as absolute file path.  
                        object[] parms = new object[1] { VContext.Page.Request.ApplicationPath + "/" + tempFilePath };
                        res = CallChildApplet("Welririx.Core.AgencyUtils.UserControlPreviewApplet", null, parms);
                    }
				}
			}
			catch (Exception ex)
			{
				errMsg = "Unexpected error while attempting to call child applet and preview control.";
				ServerApplication.Strings.LoadLocalString(ref errMsg, this, "ErrorPreviewControl");
				res = new Result(52006L, ResultSeverity.urgent, errMsg, ex);
			}

            return res;
        }
        /// <summary>
        /// Call when the Add checked columns clicked event occurs.
        /// </summary>
        /// 
        public Result AddControlsClicked()
        {
            Result res = Result.Success;
            
            // 1. Parse ColumnsGrid checked items, and add them to the XML document in memory.
            res = ParseColumnsGrid();

            // 2. Reload the columns grid.  
            if (res.IsSuccess)
            {
                // Any error from reloading the grid is ignored; the add has already been applied
                // to the document.
                PopulateColumnsGrid(m_TableKey);
            }
            return res;
        }


        /// <summary>
        /// The PopulateColumnsGrid method populates the theme table with all the available constraints 
        /// for the input tableKey.
        /// </summary>
        /// <param name="tableKey"></param>
        /// <returns></returns>
        private Result PopulateColumnsGrid(int tableKey)
        {
            Result res = Result.Success ;
		
    	
            try
            {
                DataTable dataTable = null ;
                res = CreateDataTable(tableKey, out dataTable);

                if (res.IsSuccess)
				{
					// get the grid state object.
                    GridState gridState = null;
                    Grid grid = FindControl("gdColumns") as Grid;
                    if (grid != null)
                    {
                        gridState = grid.State;
                    }
                    else
                    {
                        // rendering html...
                        gridState = GetControlValue("gdColumns") as GridState;
					}

					// Must use the grid state object so that the selected items will render.
					// the selected items collection is actually hidden from the aspx page.
					gridState.ClearData();
					gridState.AddData(dataTable);

					// Must use the grid state object so that the selected items will render.
					// the selected items collection is actually hidden from the aspx page.
					GridState viewGridState = null;
					if (System.Web.HttpContext.Current != null)
					{
						// The session copy of the grid state holds the selections the page
						// renders. Clearing it unchecks rows after an add.
						viewGridState = System.Web.HttpContext.Current.Session[gridState.GetGridStateSessionKey()] as GridState;

						
						if (viewGridState != null)
						{						
							viewGridState.ClearSelections();
							viewGridState.SelectedRows.Clear();
						}
					}
                }
	
            }
            catch (Exception ex)
            {
                string errMsg = "";
                ServerApplication.Strings.LoadLocalString(ref errMsg, this, "LoadTableColums");
                res = new Result(52008L, ResultSeverity.urgent, errMsg, ex);
                
            }

            return res ;
        }

        /// <summary>
        /// The CreateDataTable method constructs a data table that contains the available columns
        /// on the table metadata for the input tablekey.
        /// </summary>
        /// <param name="tableKey"></param>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private Result CreateDataTable(int tableKey, out DataTable dataTable)
        {
            Result res = Result.Success ;

            dataTable = new DataTable();
            dataTable.Columns.Add("ColumnKey");
            dataTable.Columns.Add("ColumnName");
            dataTable.Columns.Add("ColumnDescription");

            if (!m_IsCollectionObject)
            {
            	// Load the column collection
                IColumnCollection oColCollection = null;
                oColCollection = (IColumnCollection)NewComponent("Welririx.MetaData.ColumnCollection");
                oColCollection.Table = tableKey;
                oColCollection.Load();

                // Get the columns
                foreach (IColumn oCol in oColCollection)
                {
                    // Columns with an empty CommonID are skipped entirely.
                    if (oCol.CommonID != "")
                    {
                        // When columns have an FK, we need to check the
                        // columns referenced by the FK instead of the column that has the FK itself.
                        int fkCount = 0;
                        // A column with constraint links contributes one row per foreign or
                        // primary key link. A column with a link of any other type adds no row at
                        // all.
                        oCol.ColumnConstraintLinks.GetDatabaseCount(ref fkCount);

                        if (fkCount > 0)
                        {
                            // This column has an FK.  Use the referenced column in place of this column
                            // in the generated table.
                            IColumnConstraintLinkCollection fkColl = oCol.ColumnConstraintLinks;

                            foreach (IColumnConstraintLink link in fkColl)
                            {
                                if (link.Constraint.Type == ConstraintType.Foreign) 
                                {
                                    // Row name example: column "OwnerId" referencing column "Id"
                                    // gives "OwnerId.Id", keyed by the referenced column.
                                    dataTable.Rows.Add(new object[] {
                                       link.ReferencedColumn.Key,
                                       string.Format("{0}.{1}",
                                       oCol.CommonID,
                                       link.ReferencedColumn.CommonID),
                                       link.ReferencedColumn.Description
                                   });
                                }
                                else if (link.Constraint.Type == ConstraintType.PrimaryKey)
                                {
                                    dataTable.Rows.Add(new object[] {
                                       oCol.Key,
                                       oCol.CommonID,
                                       oCol.Description
                                   });
                                }
                            }
                        }
                        else
                        {
        	                //Add the common id to the data table
        	                dataTable.Rows.Add(new object[]  {
        	                    oCol.Key,
        	                    oCol.CommonID,
        	                    oCol.Description
                            });
        	            }
                    }
                }
            }
            else
            {
                // Load the table, then for each table constraint, add the table columns associated 
                // to the constraint.
                ITable aTable = (ITable)NewComponent("Welririx.MetaData.Table");
                aTable.Key = tableKey;
                res = aTable.Load();

                if (res.IsSuccess)
                {
                    // loop through the constraints.
                    foreach (IConstraint constr in aTable.Constraints)
                    {
                        // For collections only primary key and unique constraint columns are
                        // listed. A column in both kinds of constraint appears twice.
                        if (constr.Type == ConstraintType.PrimaryKey ||
                            constr.Type == ConstraintType.Unique)
                        {
                            // add the columns.
                            foreach (IColumnConstraintLink colLink in constr.ColumnConstraintLinks)
                            {
                        	    //Add the common id to the data table
                    	        dataTable.Rows.Add(new object[]  {
                                    colLink.Column.Key,
                        	        colLink.Column.CommonID,
                        	        colLink.Column.Description
                                });
                            }
                        }
                    }
                }
            }

            return res ;
        }
        /// <summary>
        /// The ParseColumnsGrid method retrieves the selected rows from the columns grid, and determines
        /// which items were selected.  It then adds the selections to the user control collection class.
        /// </summary>
        /// <returns>Result</returns>
        private Result ParseColumnsGrid()
        {
            Result res = Result.Success;

            try
            {
                // 1. Get the search form family and table name from the component link manager child moniker.
                string[] tokens = AgencyCompLinkManager.ParseMoniker(m_CompLinkMan.ChildMoniker);

                // 2. Get the selected checked items from the columns grid.

				// get the grid state object.
                GridState gridState = this.GetControlValue("gdColumns") as GridState  ;
                if (gridState != null)
                {
                    string[] sel = null;
                    string[] key = null;
                    int cnt = 0;
						
					// This check always passes because the outer condition already tested
					// gridState. sel is therefore never null at the length test below.
					if (gridState != null)
					{
						sel = new string[gridState.SelectedRows.Count];
						key = new string[gridState.SelectedRows.Count];

						foreach(GridState.GridRow row in gridState.SelectedRows)
						{
							key[cnt] = row.Cells["ColumnKey"].Value.ToString();
							sel[cnt] = row.Cells["ColumnName"].Value.ToString();
							cnt++;
						}
					}

                    // 3. Get the type of control that was selected (Grid or Drop Down Box)
                    string type = this.GetControlValue("DDBControlType") as string ;
                    if (type != null)
                    {
                        // 4. Insert the selected items into the xml (into the existing User Constraint xml).
                        if (tokens[1] != "" && tokens[2] != "" && sel.Length > 0)
                        {
                            string prodFamily = tokens[1];
                            string tableName = tokens[2];

                            // Starting point for generating the control collection document
                            XmlDocument userContDoc = new XmlDocument();
                            // An empty or null document starts a fresh FAMILIES root; otherwise
                            // additions are merged into the existing document.
                            if (m_CompLinkMan.ControlGenerator.UserContDoc == null || m_CompLinkMan.ControlGenerator.UserContDoc.Length == 0)
                            {
                                userContDoc.LoadXml("<FAMILIES/>");
                            }
                            else
                            {
                                userContDoc.LoadXml(m_CompLinkMan.ControlGenerator.UserContDoc);
                            }

                            XmlNode userContDocNode = userContDoc.DocumentElement ;

                            // Create the product family node
                            bool createIfNull = true;
                            bool found = false;

                            object[] attrName = new object[] {"name"};
                            object[] attrNameVal = new object[] {prodFamily};

                            // GetNode only creates the node; the caller must append it when found
                            // is false or the node is lost.
                            XmlNode prodFamilyNode = GetNode(ref userContDocNode, userContDoc, "FAMILY", attrName, attrNameVal, createIfNull, ref found);
                            if (!found) 
                            {
                                // This will be common on the second and subsequent adds on the applet because of the moniker
                                userContDocNode.AppendChild(prodFamilyNode);           
							}
							
                            // create or get the table node.
                            XmlNode tableContainer;
                            tableContainer = prodFamilyNode.SelectSingleNode("TABLES");
                            if (tableContainer == null)
                            {
                                tableContainer = userContDoc.CreateElement("TABLES");
                                prodFamilyNode.AppendChild(tableContainer);
                            }

                            object[] attrTableName = new object[] {"name"};
                            object[] attrTableNameVal = new object[] {tableName};

                            XmlNode tableNode = GetNode(ref tableContainer, userContDoc, "TABLE", attrTableName, attrTableNameVal, createIfNull, ref found);
                            if (!found) 
                            {
                                // This will be common on the second and subsequent adds on the applet because of the moniker
                                tableContainer.AppendChild(tableNode);           
                            }
                            
                            // there are generally 3 "COLUMNS" collections under the "TABLE" node ("COLUMNS", "GRIDCOLUMNS", and "DDBCOLUMNS")
                            XmlNode columnContainer = tableNode.SelectSingleNode("COLUMNS");
                            if (columnContainer == null)
                            {
                                columnContainer = userContDoc.CreateElement("COLUMNS");
                                tableNode.AppendChild(columnContainer);
                            }

                            XmlNode gridColumnContainer = null;
                            XmlNode ddbColumnContainer = null;

                            // A new GRIDCOLUMNS or DDBCOLUMNS container is appended on every add.
                            // Duplicate lookups below search only this new container, so repeated
                            // adds of the same column land in separate containers.
                            if (type == "Grid") 
                            {
                                gridColumnContainer = userContDoc.CreateElement("GRIDCOLUMNS");
                                columnContainer.AppendChild(gridColumnContainer);
                            }

                            if (type == "Drop Down Box") 
                            {
                                ddbColumnContainer = userContDoc.CreateElement("DDBCOLUMNS");
                                columnContainer.AppendChild(ddbColumnContainer);
                            }

                            XmlNode[] colNode = null ;

                            colNode = new XmlNode[sel.Length];

                            for (int i = 0; i < sel.Length; i++)
                            {
                    
                                // A column matches only when name, key and type all agree.
                                object[] attr = new object[] {"name", "key", "type"};
                                object[] attrVal = null;
                    
                                // Add the TYPE filter to the collection of written column nodes 
                                switch (type)
                                {
                                    case "Grid":
                                        attrVal = new object[] {sel[i], key[i], "Grid Column"};
                            
                                        colNode[i] = GetNode(ref gridColumnContainer, userContDoc, "COLUMN", attr, attrVal, createIfNull, ref found);
                                        if (found) 
                                        {
                                            // This will be common on the second and subsequent adds on the applet because of the moniker
                                            continue;            
                                        }
                                        else
                                        {
                                            gridColumnContainer.AppendChild(colNode[i]);
                                        }
                                        break;
                                    case "Drop Down Box":
                                        attrVal = new object[] {sel[i], key[i], "Drop Down Item"};
                            
                                        colNode[i] = GetNode(ref ddbColumnContainer, userContDoc, "COLUMN", attr, attrVal, createIfNull, ref found);
                                        if (found) 
                                        {
                                            // This will be common on the second and subsequent adds on the applet because of the moniker
                                            continue;            
                                        }
                                        else
                                        {
                                            ddbColumnContainer.AppendChild(colNode[i]);            
                                        }
                                        break;
                                    default:
                                        // use the type that that was passed in.
                                        attrVal = new object[] {sel[i], key[i], type}; // default

                                        colNode[i] = GetNode(ref columnContainer, userContDoc, "COLUMN", attr, attrVal, createIfNull, ref found);
                                        if (found) 
                                        {
                                            // This will be common on the second and subsequent adds on the applet because of the moniker
                                            continue;            
                                        }
                                        else
                                        {
                                            columnContainer.AppendChild(colNode[i]);
                                        }
                                        break;
                                }
                            }
                
                            // Writes the merged document back, replacing the copy GetNode stored
                            // before the nodes were appended.
                            m_CompLinkMan.ControlGenerator.UserContDoc = userContDoc.OuterXml;
                        }
                    }
                    else
                    {
                        string resultMsg = "";
                        ServerApplication.Strings.LoadLocalString(ref resultMsg, this, "ViewPageError");
                        res = new Result(52000L, ResultSeverity.urgent, resultMsg);
               	    }
                }
                else
                {
                    string resultMsg = "";
                    ServerApplication.Strings.LoadLocalString(ref resultMsg, this, "ViewGridError");
                    res = new Result(52010L, ResultSeverity.urgent, resultMsg);
                }
            }
            catch (Exception ex)
            {
                string resultMsg = "";
                ServerApplication.Strings.LoadLocalString(ref resultMsg, this, "AddControlsToCollection");
                res = new Result(52011L, ResultSeverity.urgent, resultMsg, ex);
             }

            return res;
        }

        /// <summary>
        /// The GetNode method determines if a node within the input xml node, with multiple attributes
        /// exists.  If the node is not found, 1. the input document node is updated with the add node
        /// and 2. a new node is created.  The 2 parts allow for the node to be updated regardless,
        /// so that the node and its children can be updated.
        /// </summary>
        /// <param name="xmlParentNode">XmlNode</param>
        /// <param name="doc">XmlDocument</param>
        /// <param name="nodeName">string</param>
        /// <param name="attrNameList">Array</param>
        /// <param name="attrValList">Array</param>
        /// <param name="createIfNull">boolean</param>
        /// <param name="found">boolean</param>
        /// <returns>XmlNode</returns>
        private XmlNode GetNode(ref XmlNode xmlParentNode, XmlDocument doc, string nodeName, object[] attrNameList, object[] attrValList, bool createIfNull, ref bool found)
        {
            XmlNode returnNode = null;
            
            if (xmlParentNode != null)
            {
                // If the node is not found, the parent node is updated with the node that was added.
                // This is important.
                
                string query = nodeName;
                for (int i=0; i < attrNameList.Length; i++)
                {
                    // Values are inserted into the XPath unescaped. A name containing a single
                    // quote makes SelectNodes throw, and the caller's catch reports error 52011.
                    query = query + "[@" + attrNameList[i].ToString() ;
                    query = query + "='" + attrValList[i].ToString() + "']" ;
                }

                XmlNodeList nodeList = xmlParentNode.SelectNodes(query);
                if (nodeList != null && nodeList.Count > 0)
                {
                    // Found the node, no need to create one, no need to append the parent.
                    returnNode = nodeList[0];
                    found = true;
                }
                else
                {
                    found = false;

                    if (createIfNull)
                    {
                        returnNode = doc.CreateElement(nodeName) ;
                        XmlAttribute[] attrList = null;

                        attrList = new XmlAttribute[attrNameList.Length];
                      
                        for (int i=0; i < attrNameList.Length; i++)
                        {
                            attrList[i] = doc.CreateAttribute(attrNameList[i].ToString());
                            attrList[i].Value = attrValList[i].ToString();
                            returnNode.Attributes.Append(attrList[i]);
                        }

                        // The document is stored before the new node is appended, so this stored
                        // copy never includes the new node.
                        m_CompLinkMan.ControlGenerator.UserContDoc = doc.OuterXml;
                    }
                }
            }

            return returnNode ;
        }
		/// <summary>
		/// Returns -1 when the table is not found. The result can still be Success if the first
		/// lookup fails with a non-success result.
		/// </summary>
		public static Result GetTableKey(ComponentLinkGenerator linkManager, Welririx.Core.AccessControl.IAccessUser user, out int tableKey)
		{
			// Since this applet can run on both unlocked and locked Search Forms, the "SearchTable_X" custom control
			// may not exist.  In this case, the Search Table can be looked up from the metadata based on the moniker name.
			Result res = Result.Success;
			tableKey = -1;

			ITable table;
			table = (ITable) Welririx.Core.ServerApplication.NewComponent("Welririx.MetaData.Table", null, user);
			
			// use moniker to get the names.
			table.ProductFamily.Name = Moniker.GetFamilyName(linkManager.ChildMoniker);
			table.ProductFamily.LoadByID();

			// Always use the product family key when we are using the ProductFamily.Equal filter.  If we
			// use the productfamily.Value, it will convert the string into decimal.
			table.ProductFamily = table.ProductFamily;

			table.CommonID = Moniker.GetCompName(linkManager.ChildMoniker);
                        
            // First atttempt to load by name.  It will match the objects, even the suffix 'Collection'
			res = table.LoadByID() ;
			if (res.IsSuccess)
			{
                if (!res.IsNoDataFound)
                {
                    tableKey = table.Key;
                }
                else
                {
                    // Remove the list suffix and try again to load by id (use 'Save As' behavior)
                    table.CommonID = Moniker.GetCompName(linkManager.ChildMoniker);
                    
                    if (table.CommonID.EndsWith("Collection"))
                    {
                        // Strips the trailing "Collection"; for example "OrderCollection"
                        // becomes "Order".
                        table.CommonID = table.CommonID.Substring(0, table.CommonID.LastIndexOf("Collection"));
                    }
                    res = table.LoadByID();
                    if (res.IsSuccess)
                    {
                        if (!res.IsNoDataFound)
                        {
                            tableKey = table.Key;
                        }
                        else
                        {
							string errMsg = "";
							ServerApplication.Strings.LoadLocalString(ref errMsg, null, "CreateAgencyControlCollection_UnableToFindMetadata", new string[] {linkManager.ChildMoniker});
				    		// A failed second lookup is reported as error 44072 with the moniker
				    		// in the message.
				    		res = new Result(44072L, ResultSeverity.urgent, errMsg);
						}
					}
				}
			}
			return res ;
		}
    }
}
