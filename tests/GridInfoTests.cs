/*
 * Checks GetLinkedCompGridInfo. It reads the selected row of a GdChildTblMoniker grid into a table
 * key, a three-part child name and the child and parent link properties. A one-row DataTable with
 * the grid's column names supplies the data. The cases covered are a good row, no selection, a
 * null grid and a key that is not a number.
 */
using System.Data;
using Welririx.Core;
using Welririx.Core.AgencyUtils;
using Welririx.UI.Web.Controls;
using Xunit;

namespace AgencyUtils.Tests
{
	public class GridInfoTests
	{
		/// <summary>
		/// One unselected row; the moniker keeps its leading spaces, and the agency column supplies
		/// the owner part of the child name.
		/// </summary>
		private static GridState Grid(string tableKey)
		{
			DataTable t = new DataTable();
			foreach (string c in new[] { "GdColTableKey", "GdColFamilyKey", "GdColMoniker", "GdColPAgency", "GdColAgency", "GdColPLink", "GdColCLink", "GdColColumnKey", "GdColMonikerDisplay" })
				t.Columns.Add(c);
			t.Rows.Add(tableKey, "1", "     PARKING.VIOLATION", "Contoso", "Contoso", "PERMIT_ID", "PERMIT_REF", "7", "PARKING.VIOLATION:PERMIT_REF");
			GridState state = new GridState("GdChildTblMoniker");
			state.AddData(t);
			return state;
		}

		[Fact]
		public void SelectedRowGivesTableKeyChildMonikerAndLinkProperties()
		{
			GridState state = Grid("12");
			state.SelectedRows.Add(state.Rows[0]);
			int key; string[] child; string childProp, parentProp;
			Result r = AgencyWizardUtils.GetLinkedCompGridInfo(state, null, out key, out child, out childProp, out parentProp);
			Assert.True(r.IsSuccess && !r.IsNoDataFound);
			Assert.Equal(12, key);
			// "     PARKING.VIOLATION" with agency Contoso yields Contoso, PARKING, VIOLATION, so
			// the padding does not reach the parts.
			Assert.Equal(new[] { "Contoso", "PARKING", "VIOLATION" }, child);
			// CLink becomes the child property and PLink the parent property.
			Assert.Equal("PERMIT_REF", childProp);
			Assert.Equal("PERMIT_ID", parentProp);
		}

		[Fact]
		public void NoSelectionNullStateAndBadKeyFail()
		{
			int key; string[] child; string childProp, parentProp;
			// No selection reports NoDataFound, and a null grid gives code 52005.
			Assert.True(AgencyWizardUtils.GetLinkedCompGridInfo(Grid("12"), null, out key, out child, out childProp, out parentProp).IsNoDataFound);
			Assert.Equal(52005, AgencyWizardUtils.GetLinkedCompGridInfo(null, null, out key, out child, out childProp, out parentProp).Code);
			GridState bad = Grid("twelve");
			bad.SelectedRows.Add(bad.Rows[0]);
			Result r = AgencyWizardUtils.GetLinkedCompGridInfo(bad, null, out key, out child, out childProp, out parentProp);
			// A key that does not parse gives 52003, and the out key is set to -1.
			Assert.Equal(52003, r.Code);
			Assert.False(r.IsSuccess);
			Assert.Equal(-1, key);
		}
	}
}
