/*
 * Runs the link-component wizard. It links a child table to a business object on a page and
 * registers the class on that page in the configuration. Each test builds a page item named Permit
 * whose Permit object is PERMIT and may be linked. The item also lists the applets sharing the
 * page. The wizard is started for one pages applet. The tests cover refusals on the first page,
 * the synchronize step for an inactive table, the lite summary for search pages and finishing
 * through a control collection.
 */
using Welririx.Core.Application;
using Welririx.UI.Web;
using Xunit;

namespace AgencyUtils.Tests
{
	public class LinkComponentTests
	{
		/// <summary>
		/// pagesApplet is the applet whose page receives the link; sharedBy names other applets
		/// using the same page.
		/// </summary>
		private static AgencyRuntime Start(out string root, string pagesApplet, params string[] sharedBy)
		{
			AgencyRuntime site = Site.Start(out root);
			BusObjPageItem item = new BusObjPageItem { PageTitle = "Permit", SharedBy = sharedBy };
			item.BusinessObjects["Permit"] = "Contoso.PARKING.PERMIT";
			item.CanLink["Permit"] = true;
			site.Start("Welririx.Core.AgencyUtils.LinkComponentToPageApplet", new object[] { item, pagesApplet });
			return site;
		}

		/// <summary>Picks the business object and the grid row (0 ARCHIVE, not active; 1 VIOLATION; 2 PAYMENT), names the link and clicks Next.</summary>
		private static void Next(AgencyRuntime site, int row, string className)
		{
			site.Node("trComp", "Permit");
			site.Select("GdChildTblMoniker", new[] { row });
			site.Set("ebClassName", className);
			site.Set("ebDispName", "Permit violations");
			site.Click("NextButtonClicked");
		}

		[Fact]
		public void LinkingATableRegistersTheClassOnThePageAndReturnsItsTable()
		{
			string root;
			AgencyRuntime site = Start(out root, "Contoso.PARKING.PermitPagesApplet");
			Assert.Contains("lblPageName (Label) = Page: Permit", site.Describe());
			Assert.Contains("node Permit: Permit(Contoso.PARKING.PERMIT)", site.Describe());
			site.Node("trComp", "Permit");
			// Choosing the tree node is what fills the child-table grid for that object.
			Assert.Contains("\"     PARKING.VIOLATION\", \"Contoso\", \"Contoso\", \"PERMIT_ID\", \"PERMIT_ID\", \"4\", \"PARKING.VIOLATION:PERMIT_ID\"", site.Describe());
			Next(site, 1, "Violations");
			Assert.Contains("view: /Agency/ComponentLinkAdded.aspx", site.Describe());
			string config = Site.Config(root);
			// The class goes to EXTCLASS, and an EXTAUTO ties it to the page's Permit object with
			// the display name as title.
			Assert.Contains("<EXTCLASS name=\"Violations\" parent=\"Contoso.PARKING.PERMIT\" child=\"Contoso.PARKING.VIOLATIONCollection\"", config);
			Assert.Contains("<EXTAUTO class=\"Violations\" object=\"Permit\" title=\"Permit violations\" />", config);
			site.Click("FinishLink");
			// Finish returns the linked child table's full name.
			Assert.Contains("closed LinkComponentToPageApplet: \"Contoso.PARKING.VIOLATION\"", site.Describe());
		}

		[Fact]
		public void MissingSelectionBadAndTakenNamesAreRefused()
		{
			string root;
			// The page is shared: a taken name is refused though the shared page may reuse the class.
			AgencyRuntime site = Start(out root, "Contoso.PARKING.PermitPagesApplet", "Contoso.PARKING.PermitSearchApplet");
			// Next is refused with no node chosen, and again with a node but no row.
			site.Click("NextButtonClicked");
			Assert.Contains("message: Select a record.", site.Describe());
			site.Node("trComp", "Permit");
			site.Click("NextButtonClicked");
			Assert.Contains("message: Select a record.", site.Describe());
			Next(site, 1, "Permit violations");
			Assert.Contains("message: The class name may not hold spaces.", site.Describe());
			// ViolationList is already registered, so the wizard stays on its first page and the
			// configuration still holds exactly one EXTCLASS of that name.
			Next(site, 1, "ViolationList");
			Assert.Contains("message: A class of this name exists already.", site.Describe());
			Assert.Contains("view: /Agency/LinkBusinessObjectInfo.aspx", site.Describe());
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(Site.Config(root), "EXTCLASS name=\"ViolationList\""));
		}

		[Fact]
		public void InactiveTableIsSynchronizedFirstAndSearchPagesGetTheLiteView()
		{
			string root;
			AgencyRuntime site = Start(out root, "Contoso.PARKING.PermitSearchApplet", "Contoso.PARKING.PermitPagesApplet");
			site.Node("trComp", "Permit");
			// Add table opens the platform table wizard for the parent. After it returns, the grid
			// lists PARKING.ARCHIVE.
			site.Click("OnAddTableClick");
			Assert.Contains("open platform applet: Welririx.MetaData.MetaDataWizards.AddTableWizard(\"Contoso.PARKING.PERMIT\")", site.Describe());
			site.Return(new object[0]);
			Assert.Contains("PARKING.ARCHIVE:PERMIT_ID", site.Describe());
			site.Select("GdChildTblMoniker", new[] { 0 });
			site.Click("OnEditTableClicked");
			Assert.Contains("open platform applet: Welririx.MetaData.MetaDataWizards.TableContentApplet(4, True)", site.Describe());
			site.Return(new object[0]);
			// ARCHIVE is inactive, so Next shows the synchronize prompt; saving there calls
			// SynchronizeTable and moves on.
			Next(site, 0, "Archive");
			Assert.Contains("view: /Agency/SynchronizePrompt.aspx", site.Describe());
			site.Click("OnSaveSynchClick");
			Assert.Contains("platform: Welririx.MetaData.MetaDataWizards.TableContentApplet.SynchronizeTable(", site.Describe());
			// Started for the search applet, the wizard ends on the lite summary view.
			Assert.Contains("view: /Agency/ComponentLinkAddedLite.aspx", site.Describe());
			string config = Site.Config(root);
			// The Archive entry is written under PermitSearchApplet's Permit page, and a second
			// Archive entry follows an existing ViolationList entry for the page shared with
			// PermitPagesApplet.
			Assert.Contains("<COMPONENT name=\"PermitSearchApplet\">\n      <PAGE name=\"Permit\">\n        <EXTAUTO class=\"Archive\"", config.Replace("\r", ""));
			Assert.Contains("<EXTAUTO class=\"ViolationList\" object=\"Permit\" />\n        <EXTAUTO class=\"Archive\"", config.Replace("\r", ""));
		}

		[Fact]
		public void ControlCollectionOfTheLinkClosesTheWizardWithThePagesApplet()
		{
			string root;
			AgencyRuntime site = Start(out root, "Contoso.PARKING.PermitPagesApplet");
			Next(site, 1, "Violations");
			// This button leads from the link into the control-collection view for the new child
			// table.
			site.Click("NextCreateContButtonClicked");
			Assert.Contains("view: /Agency/CreateAgencyControlColl.aspx", site.Describe());
			Assert.Contains("0 [ ] \"3\", \"VIOLATION_ID\", \"Violation number\"", site.Describe());
			site.Select("gdColumns", new[] { 0 });
			site.Click("AddControlsClicked");
			site.Click("Save");
			// Saving the collection closes the whole wizard, returning the pages applet name.
			Assert.Contains("closed LinkComponentToPageApplet: \"Contoso.PARKING.PermitPagesApplet\"", site.Describe());
			// No control type was set before adding, and the column is stored as an Edit Box.
			Assert.Contains("<COLUMN name=\"VIOLATION_ID\" key=\"3\" type=\"Edit Box\" />", Site.Config(root));
		}
	}
}
