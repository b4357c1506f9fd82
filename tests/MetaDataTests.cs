/*
 * Tests AgencyWizardUtils and the control-collection table lookup against METADATA rows inserted
 * by the class itself. The static constructor clears App_Data and creates the data before any test
 * runs, so every test reads the same families, tables, columns and constraints. The agency XML
 * gives PARKING a family file and REVENUE none. The families CORE and LEGACY are owned by
 * WELRIRIX, written in two casings.
 */
using System.IO;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.AgencyUtils;
using Welririx.Core.Application;
using Welririx.UI.Web.Agency;
using Welririx.UI.Web.Controls;
using Xunit;

namespace AgencyUtils.Tests
{
	/// <summary>The module's metadata rules on a small METADATA database of the tests' own rows.</summary>
	public class MetaDataTests
	{
		private static readonly IAccessUser User = new AccessUser();

		static MetaDataTests()
		{
			// App_Data is deleted before CreateData so the rows below are the only data present.
			if (Directory.Exists(ServerApplication.MapPath("App_Data"))) Directory.Delete(ServerApplication.MapPath("App_Data"), true);
			// The last DBTABLE value is 0 for ARCHIVE (5) and AUDIT (6), the tables the tests
			// treat as inactive.
			AgencyRuntime.CreateData(@"
INSERT INTO PRODUCTFAMILY VALUES (1, 'PARKING', 'Contoso'), (2, 'REVENUE', 'Contoso'), (3, 'CORE', 'WELRIRIX'), (4, 'LEGACY', 'welririx');
INSERT INTO DBTABLE VALUES (1, 1, 'PERMIT', 1), (2, 1, 'VIOLATION', 1), (3, 1, 'NOTICE', 1), (4, 2, 'PAYMENT', 1), (5, 1, 'ARCHIVE', 0),
  (6, 3, 'AUDIT', 0), (7, 4, 'LOG', 1), (8, 1, 'HISTORY', 1);
INSERT INTO DBCOLUMN VALUES (1, 1, 'PERMIT_ID', ''), (2, 2, 'VIOLATION_ID', ''), (3, 2, 'PERMIT_ID', ''), (4, 3, 'VIOLATION_ID', ''),
  (5, 3, 'PERMIT_REF', ''), (6, 4, 'PERMIT_ID', ''), (7, 6, 'PERMIT_ID', ''), (8, 7, 'PERMIT_ID', ''), (9, 8, 'PERMIT_ID', '');
INSERT INTO DBCONSTRAINT VALUES (1, 1, 'P', NULL), (2, 2, 'F', NULL), (3, 2, 'C', 1), (4, 3, 'F', NULL), (5, 3, 'C', 2), (6, 4, 'F', NULL),
  (7, 6, 'F', NULL), (8, 7, 'F', NULL), (9, 8, 'F', NULL), (10, 8, 'C', 3);
INSERT INTO DBCOLUMNCONSTRAINTLINK VALUES (1, 1, NULL, 1), (2, 3, 1, 1), (3, 3, 1, 1), (4, 4, 2, 1), (5, 5, 1, 1), (6, 6, 1, 1),
  (7, 7, 1, 1), (8, 8, 1, 1), (9, 9, 1, 1), (10, 9, 1, 1);",
				"<AGENCY><FAMILY name='PARKING' owner='Contoso' file='Parking.xml'/><FAMILY name='REVENUE' owner='Contoso'/></AGENCY>");
		}

		[Fact]
		public void LinkedMonikerGridListsForeignKeysToTheTableLeavingOutWelririxFamilies()
		{
			GridState state = new GridState("GdChildTblMoniker");
			// AUDIT and LOG also reference PERMIT but are left out. LOG is active, so the
			// exclusion comes from the owner, matched in either case.
			Assert.True(AgencyWizardUtils.PopulateLinkedMonikerGrid("Contoso.PARKING.PERMIT", state, User).IsSuccess);
			Assert.Equal(new[] { "PARKING.HISTORY:PERMIT_ID", "PARKING.VIOLATION:PERMIT_ID", "REVENUE.PAYMENT:PERMIT_ID" },
				state.Rows.ConvertAll(r => (string)r.Cells["GdColMonikerDisplay"].Value));
			GridState.GridRow violation = state.Rows[1];
			Assert.Equal("     PARKING.VIOLATION", violation.Cells["GdColMoniker"].Value);
			Assert.Equal("2", violation.Cells["GdColTableKey"].Value);
			Assert.Equal("Contoso", violation.Cells["GdColAgency"].Value);
			Assert.Equal("PERMIT_ID", violation.Cells["GdColPLink"].Value);

			// A second fill of the same state still has three rows, so the grid is refilled rather
			// than appended to.
			Assert.True(AgencyWizardUtils.PopulateLinkedMonikerGrid("Contoso.PARKING.PERMIT", state, User).IsSuccess);
			Assert.Equal(3, state.Rows.Count);
		}

		[Fact]
		public void ValidateObjectExistsNeedsAnActiveTableWithAFamilyFileUnlessWelririxOwnsIt()
		{
			// 99 has no table, 5 (ARCHIVE) is inactive, and 4 (PAYMENT) is in REVENUE, which has
			// no file in the agency XML.
			Assert.True(AgencyWizardUtils.ValidateObjectExists(User, 99).IsNoDataFound);
			Assert.True(AgencyWizardUtils.ValidateObjectExists(User, 5).IsNoDataFound);
			Assert.True(AgencyWizardUtils.ValidateObjectExists(User, 4).IsNoDataFound);
			Result deployed = AgencyWizardUtils.ValidateObjectExists(User, 1);
			Assert.True(deployed.IsSuccess && !deployed.IsNoDataFound);
			// AUDIT is inactive but passes because WELRIRIX owns its family.
			Result system = AgencyWizardUtils.ValidateObjectExists(User, 6);
			Assert.True(system.IsSuccess && !system.IsNoDataFound);
		}

		[Fact]
		public void CollectionLinkIsAComplexManyToOneLink()
		{
			string[] permit = { "Contoso", "PARKING", "PERMIT" };
			// VIOLATION linked by PERMIT_ID is a collection; HISTORY with the same properties is
			// not. The child property must be the linking one, so VIOLATION_ID gives false.
			Assert.True(AgencyWizardUtils.IsCollectionLink(User, permit, "PERMIT_ID", new[] { "Contoso", "PARKING", "VIOLATION" }, "PERMIT_ID", 2));
			Assert.False(AgencyWizardUtils.IsCollectionLink(User, permit, "PERMIT_ID", new[] { "Contoso", "PARKING", "HISTORY" }, "PERMIT_ID", 8));
			Assert.False(AgencyWizardUtils.IsCollectionLink(User, permit, "PERMIT_ID", new[] { "Contoso", "PARKING", "VIOLATION" }, "VIOLATION_ID", 2));
			// The dotted property is followed from VIOLATION through its PERMIT_ID foreign key to PERMIT.
			Assert.True(AgencyWizardUtils.IsCollectionLink(User, new[] { "Contoso", "PARKING", "VIOLATION" }, "PERMIT_ID.PERMIT_ID",
				new[] { "Contoso", "PARKING", "NOTICE" }, "PERMIT_REF", 3));
		}

		[Fact]
		public void TableKeyIsFoundByNameOrWithoutTheCollectionSuffix()
		{
			int key;
			// Both the bare name and the name with a Collection suffix find VIOLATION as key 2.
			Assert.True(CreateAgencyControlCollectionApplet.GetTableKey(new ComponentLinkGenerator("", "Contoso.PARKING.VIOLATION", "", ""), User, out key).IsSuccess);
			Assert.Equal(2, key);
			Assert.True(CreateAgencyControlCollectionApplet.GetTableKey(new ComponentLinkGenerator("", "Contoso.PARKING.VIOLATIONCollection", "", ""), User, out key).IsSuccess);
			Assert.Equal(2, key);
			// An unknown table gives code 44072, with the full name in the message and the key set
			// to -1.
			Result r = CreateAgencyControlCollectionApplet.GetTableKey(new ComponentLinkGenerator("", "Contoso.PARKING.FINECollection", "", ""), User, out key);
			Assert.Equal(44072, r.Code);
			Assert.Contains("Contoso.PARKING.FINECollection", r.Message);
			Assert.Equal(-1, key);
		}
	}
}
