using System;
using System.Data;
using Welririx.Core;
using System.Reflection;
using Welririx.Core.Data;
using Welririx.MetaData;
using Welririx.Core.AgencyUtils;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.AgencyUtils
{
    /// <summary>
    /// Summary description for AgencyWizardUtils.
    /// </summary>
    public class AgencyWizardUtils
    {
		#region Datagrid methods.

		/// <summary>
		/// This method fills the grid with the components whose foreign key links to the table named by the moniker.
		/// Components owned by the system are left out.
		/// </summary>
		/// <param name="moniker">The name of the Agency and Paser get passed as monikers.</param>
		/// <param name="state">The object that is passed as a refrence to the user interface grid.</param>
		/// <param name="user">The user whose provider is queried.</param>
		/// <returns></returns>
		public static Result PopulateLinkedMonikerGrid(string moniker, GridState state, IAccessUser user)
		{
            // Any failure reported by the query is returned as is; the grid is only touched when
            // the query succeeds.
            Result result = Result.Success;
			DataSet	ds = null;
            char chrAgencyDelimnator = '.';

			string strBaseSql = "";
			// SQL Server joins strings with "+", Oracle with "||", so the concatenation operator
			// follows the user's provider vendor.
			string agencyConcatChar = "+";
            if(user.GetProvider().PlatformVendor == PlatformVendor.Oracle)
            {
                agencyConcatChar = "||";
            }

			//The parse call results are stored in the parameters array
			string[] actParms = Welririx.UI.Web.AgencyCompLinkManager.ParseMoniker(moniker);

			strBaseSql = "SELECT ";
			strBaseSql = strBaseSql + "PF.OWNER ChildsProductFamilyOwner, ";			
			// Builds a "FAMILY.TABLE" moniker in the query itself, e.g. family PARKING and table
			// PERMIT give PARKING.PERMIT.
			strBaseSql = strBaseSql + "PF.NAME " + agencyConcatChar + " '" + chrAgencyDelimnator + "' " + agencyConcatChar + " TBL.COMMONID ChildTableMoniker, ";
			strBaseSql = strBaseSql + "TBL.TABLEKEY ChildTableKey, ";
			strBaseSql = strBaseSql + "PF.PRODFAMILYKEY ChildFamilyKey, ";
			strBaseSql = strBaseSql + "COL.COMMONID ChildLinkProperty, ";
			strBaseSql = strBaseSql + "COL.COLUMNKEY ColumnKey, ";
			strBaseSql = strBaseSql + "REFPF.OWNER ParentsProductFamilyOwner, ";			
			strBaseSql = strBaseSql + "REFPF.NAME " + agencyConcatChar + " '" + chrAgencyDelimnator + "' " + agencyConcatChar + " REFTBL.COMMONID ParentTableMoniker, ";
			strBaseSql = strBaseSql + "REFCOL.COMMONID ParentLinkProperty ";
			strBaseSql = strBaseSql + "FROM ";
			strBaseSql = strBaseSql + "METADATA.PRODUCTFAMILY PF, ";
			strBaseSql = strBaseSql + "METADATA.DBTABLE TBL, ";
			strBaseSql = strBaseSql + "METADATA.DBCOLUMN COL, ";
			strBaseSql = strBaseSql + "METADATA.DBCONSTRAINT CST, ";
			strBaseSql = strBaseSql + "METADATA.DBCOLUMNCONSTRAINTLINK LINK, ";
			strBaseSql = strBaseSql + "METADATA.DBCOLUMN REFCOL, ";
			strBaseSql = strBaseSql + "METADATA.DBTABLE REFTBL, ";
			strBaseSql = strBaseSql + "METADATA.PRODUCTFAMILY REFPF ";
			// Only foreign key constraints are read, and only the first column of each, so a key
			// that spans several columns gives one row and not one per column.
			strBaseSql = strBaseSql + "WHERE CST.TYPE LIKE 'F' ";
			strBaseSql = strBaseSql + "AND CST.CONSTRAINTKEY = LINK.CONSTRAINTKEY ";
			strBaseSql = strBaseSql + "AND LINK.COLORDER = 1 ";
			strBaseSql = strBaseSql + "AND COL.COLUMNKEY = LINK.COLUMNKEY ";
			strBaseSql = strBaseSql + "AND TBL.TABLEKEY = COL.TABLEKEY ";
			strBaseSql = strBaseSql + "AND PF.PRODFAMILYKEY = TBL.PRODFAMILYKEY ";
			strBaseSql = strBaseSql + "AND REFCOL.COLUMNKEY = LINK.REFCOLUMNKEY ";
			strBaseSql = strBaseSql + "AND REFTBL.TABLEKEY = REFCOL.TABLEKEY ";
			strBaseSql = strBaseSql + "AND REFPF.PRODFAMILYKEY = REFTBL.PRODFAMILYKEY ";
			// The moniker parts are upper-cased and single quotes are doubled so that a quote in a
			// name stays inside the SQL literal. Because LIKE is used, a % or _ in a name still
			// acts as a wildcard.
			strBaseSql = strBaseSql + "AND UPPER(REFTBL.COMMONID) LIKE '";
			strBaseSql = strBaseSql + actParms[2].ToUpper().Replace("'", "''");
			strBaseSql = strBaseSql + "' AND UPPER(REFPF.NAME) LIKE '";
			strBaseSql = strBaseSql + actParms[1].ToUpper().Replace("'", "''") + "'";
			// The string before this one ends in a closing quote with no space, so "AND" follows
			// it directly. Rows whose child family is owned by WELRIRIX in any letter case are left
			// out.
			strBaseSql = strBaseSql + "AND UPPER(PF.OWNER) <> 'WELRIRIX'";
			strBaseSql = strBaseSql + " ORDER BY PF.NAME, TBL.COMMONID";

			try 
			{					
				//call the database, synchronously.
				result = DataServices.ExecSQL(user.UsersDefaultProvider, strBaseSql, null, ref ds);										

				if (result.IsSuccess)
				{
					DataTable dtbl = new DataTable();
					dtbl.Columns.Add("GdColTableKey");
					dtbl.Columns.Add("GdColFamilyKey");
					dtbl.Columns.Add("GdColMoniker");
					dtbl.Columns.Add("GdColPAgency");
					dtbl.Columns.Add("GdColAgency");
					dtbl.Columns.Add("GdColPLink");
					dtbl.Columns.Add("GdColCLink");
					dtbl.Columns.Add("GdColColumnKey");
					dtbl.Columns.Add("GdColMonikerDisplay");
					string strChildOwner;
					string strChildTableKey;
					string strChildTableMoniker;
					string strChildFamilyKey;
					string strParentOwner;
					string strParentLink;
					string strChildLink;
					string strColumnKey;

					// The values array must keep the same order as the columns added above. The
					// grid reads them back by these column names in GetLinkedCompGridInfo.
					foreach(DataRow dr in ds.Tables[0].Rows)
					{
						strChildOwner = dr["ChildsProductFamilyOwner"].ToString();
						strChildTableKey = dr["ChildTableKey"].ToString();
						strChildTableMoniker = dr["ChildTableMoniker"].ToString();
						strChildFamilyKey = dr["ChildFamilyKey"].ToString();
						strParentOwner = dr["ParentsProductFamilyOwner"].ToString();
						strParentLink = dr["ParentLinkProperty"].ToString();
						strChildLink = dr["ChildLinkProperty"].ToString();
						strColumnKey = dr["ColumnKey"].ToString();					
						// Rows with a blank child moniker are skipped so the grid never shows an
						// empty component.
						if(strChildTableMoniker.Trim() != "")
						{
							// The moniker cell is padded with five spaces for display;
							// GetLinkedCompGridInfo trims it before parsing. The display column
							// shows "moniker:link", e.g. PARKING.PERMIT:REQUEST_ID.
							dtbl.Rows.Add(new object[] { strChildTableKey, strChildFamilyKey, 
														   "     " + strChildTableMoniker, 
														   strParentOwner, strChildOwner, strParentLink,
														   strChildLink, strColumnKey, strChildTableMoniker + ":" + strChildLink } );
						}
					}

					// ClearFirst replaces the grid's earlier rows instead of adding to them, so
					// calling this again does not duplicate entries.
					state.GridCommand.ClearFirst = true;
					state.GridCommand.AppendRows(dtbl);
				}
			} 
			catch (Exception e0) 
			{			
				string strError = "";
				ServerApplication.Strings.LoadLocalString(ref strError, "AgencyWizardUtils_LinkedComponentsGrid");
				// Any exception, including a bad moniker index or a failed query, becomes result
				// 52001 with a localized message.
				result = new Result(52001, ResultSeverity.Error, strError, e0);
			}

			return result;
		}

		/// <summary>
		/// Returns the Table Key and information about the link that the user selected from the grid.
		/// </summary>
		/// <param name="state">The grid state object</param>
		/// <param name="page">welririx page</param>
		/// <param name="tableKey">The table key that is associated with the child link collection.</param>
		/// <param name="childMoniker">The slected parent table moniker.</param>
		/// <param name="childLinkProp">The process property that will be linked</param>
		/// <param name="parentLinkProp">The complex property (not neccessarily an AODM complex property) that corresponds to the COLLECTION.BY.property.</param>
		/// <returns>Success, NoDataFound when no row is selected, or an error result.</returns>
		public static Result GetLinkedCompGridInfo(GridState state, IWelririxPage page, out int tableKey, out string[] childMoniker, out string childLinkProp, out string parentLinkProp)
		{
			Result result = Result.Success;

			// initialize ref prams.
			childMoniker = null;
			childLinkProp = null;
			parentLinkProp = null;
			// The out values are set before the try so the caller gets null and -1 on every
			// failure path.
			tableKey = -1;

			try 
			{
				// Verify the grid's selected rows exist and there is state
				if (state != null && state.SelectedRows != null)
				{
					if (state.SelectedRows != null && state.SelectedRows.Count > 0)
					{
						// Only the first selected row is used, even when several rows are
						// selected.
						GridState.GridRow gr =	state.SelectedRows[0];
						string strParentAgency = gr.Cells["GdColPAgency"].Value.ToString();
						string strChildAgency = gr.Cells["GdColAgency"].Value.ToString();
						parentLinkProp = gr.Cells["GdColPLink"].Value.ToString();
						childLinkProp = gr.Cells["GdColCLink"].Value.ToString();
						// Throws if the table key cell is not an integer; the catch below turns
						// this into result 52003.
						tableKey = Int32.Parse(gr.Cells["GdColTableKey"].Value.ToString());
						string cMoniker = gr.Cells["GdColMoniker"].Value.ToString();
						cMoniker = cMoniker.Trim();
						// The child moniker is rebuilt as "agency.family.table" from the owner
						// column and the trimmed family.table value.
						childMoniker = Welririx.UI.Web.AgencyCompLinkManager.ParseMoniker(strChildAgency + "." + cMoniker);
					}
					else
					{
						result = Result.NoDataFound;
					}

				}
				else
				{
					// A null state or a null selection list is treated as an error (52005). A
					// selection list that is empty only gives NoDataFound.
					string strError = "";
					ServerApplication.Strings.LoadLocalString(ref strError, "AgencyWizardUtils_LinkedTableInfo");
					result = new Result(52005, ResultSeverity.Error, strError);
				}
			} 
			catch (Exception e) 
			{				
				string strError = "";
				ServerApplication.Strings.LoadLocalString(ref strError, "AgencyWizardUtils_GetTableLinkInformation");
				result = new Result(52003, ResultSeverity.Error, strError, e);
			}
			return result;
		}
		#endregion

		
		#region Business Logic Methods.
		
		/// <summary>
		/// Validates that the selected moniker still exists and that the component associated with it still exists
		/// </summary>
		/// <param name="user"></param>
		/// <param name="tableKey"></param>
		/// <returns></returns>
		public static Result ValidateObjectExists(IAccessUser user, int tableKey)
		{
			Result r = Result.NoDataFound;
			ITable t = (ITable)ServerApplication.NewComponent("Welririx.MetaData.Table",null,user);
			t.Key = tableKey;
			
			r = t.LoadByKey();

			//If the table exists and is active, look up its component family file.
			string themeFileName = default(string);
			// A table whose family owner is WELRIRIX is not checked for status here, and the load
			// result is returned unchanged. The owner compare ignores letter case.
			if(!(r.IsNoDataFound) && t.ProductFamily.Owner.ToUpper() != "WELRIRIX")
			{
				// A table that is not Active is reported as NoDataFound, the same as a missing
				// table.
				if(t.TableStatus != MetaDataTableStatus.Active)
				{
					r = Result.NoDataFound;
				}
				else
				{
					// The file name is not used; only the result of the lookup decides success, so
					// a missing family file fails validation.
					r = AgencyConfig.GetCompFamilyFileName(t.ProductFamily.Owner, t.ProductFamily.Name, ref themeFileName);
				}
			}
			return r;
		}

		/// <summary>
		/// Double checks that the DB constraint is a collection and that the link is correct.
		/// </summary>
		/// <param name="user"></param>
		/// <param name="linkedParentProp"></param>
		/// <param name="linkedChildProp"></param>
		/// <param name="childTableKey"></param>
		/// <returns>boolean indicating whether it was a collection or not.</returns>
		public static bool IsCollectionLink(IAccessUser user, string[] parentMoniker, string linkedParentProp,
										    string[] childMoniker, string linkedChildProp, int childTableKey)
		{
			Result r = Result.Success;
			ITable ctbl = (ITable)ServerApplication.NewComponent("Welririx.MetaData.Table",null,user);
			ctbl.Key = childTableKey;			
			r = ctbl.LoadByKey();
			// A child table that is missing or fails to load is reported as not a collection.
			if(r.IsSuccess && r.IsNoDataFound == false)
			{
				//check to see if the link property is a compound ref
				if(linkedParentProp.IndexOf(".") > -1)
				{						
					// A dotted parent property is a path, so the parent moniker and the property
					// are replaced with the component at the end of that path and its last
					// segment.
					r = FindParentInformation(ref parentMoniker, ref linkedParentProp, user);
				}
				if(r.IsSuccess)
				{
					//loop through the constraint collection.
					foreach (IConstraint cst in ctbl.Constraints)
					{
						//if child cst is a complex property
						if(cst.Type == ConstraintType.Complex)
						{
							//loop through the constraints to see if one matches our parms.
							foreach(IColumnConstraintLink ccnl in cst.ColumnConstraintLinks)
							{
								// The parent agency, element 0, is not compared; only the family,
								// the table and both link columns have to match.
								if(ccnl.ReferencedColumn.Table.ProductFamily.Name == parentMoniker[1] &&
									ccnl.ReferencedColumn.Table.CommonID == parentMoniker[2] &&
									ccnl.ReferencedColumn.CommonID == linkedParentProp &&
									ccnl.Column.CommonID == linkedChildProp)
								{
									// Only many-to-one links from the child side count as a
									// collection. The first link that matches ends the search of
									// that constraint.
									if(cst.CardinalityChild == CardinalityRelation.ManyToOneOptional ||  
										cst.CardinalityChild == CardinalityRelation.ManyToOneMandatory )
										return true;
									else
										break;
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Method finds the parent's information.  
		/// </summary>
		/// <param name="linkedParentProp">Parent's link property (WELRIRIX.REVENUE.REQUEST) or (WELRIRIX.REVENUE.REQUEST.MIRROR_OF_PERMIT).</param>
		/// <param name="parentMoniker">Parent's moniker (WELRIRIX.PARKING.PERMIT)</param>
		/// <returns></returns>
		private static Result FindParentInformation(ref string[] parentMoniker, ref string linkedParentProp, IAccessUser user)
		{
			Result result = Result.Success;
			if(linkedParentProp.IndexOf(".") > -1)
			{
				//load the parent component.
				IComponent parentSrc = ServerApplication.NewComponent(parentMoniker[0] + "." + parentMoniker[1] + "." + parentMoniker[2], null, user);
				if(parentSrc != null)
				{
					//loop through the items in the property link.
					string fqNames = linkedParentProp;
					// The caller receives only the last segment, e.g. REQUEST.MIRROR_OF_PERMIT
					// becomes MIRROR_OF_PERMIT.
					linkedParentProp = linkedParentProp.Substring(linkedParentProp.LastIndexOf(".")+1);
					string strToken = fqNames;
					if(fqNames.IndexOf(".") > -1)
					{
						strToken = fqNames.Substring(0, fqNames.IndexOf("."));
						fqNames = fqNames.Substring(fqNames.IndexOf(".")+1);
					}
					// Each segment is read in turn as a property of the component before it, so
					// the path ends on the component that owns the last segment.
					while(strToken != null)
					{
						parentSrc = (IComponent)parentSrc.GetProperty(strToken);
						// When the segment just read was the last one, strToken becomes null,
						// which stops the loop.
						if(fqNames.IndexOf(".") > -1)
						{								
							strToken = fqNames.Substring(0, fqNames.IndexOf("."));
							fqNames = fqNames.Substring(fqNames.IndexOf(".")+1);
						}
						else
						{
							strToken = null;
						}
					}
					//take the moniker parts of the resolved component.
					if(parentSrc != null)
					{							
						// The array passed in is written to directly, so the caller's
						// parentMoniker now holds the parts of the resolved component.
						parentMoniker[0] = Moniker.GetAgencyName(parentSrc.MonikerName);
						parentMoniker[1] = Moniker.GetFamilyName(parentSrc.MonikerName);
						parentMoniker[2] = Moniker.GetCompName(parentSrc.MonikerName);
					}
				}
			}
			return result;
		}

		#endregion
    }
}
