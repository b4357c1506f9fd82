/*
 * Walks the detail-page wizard from its first page (child table and class name) through the type
 * page to the summary. It checks the views shown, the EXTCLASS written and the .ascx files under
 * AgencySource/Details. Three page types are exercised. EMPTY registers a bare page. WIZARD nests
 * the control-collection applet. COPY takes an existing detail page picked through the list applet
 * passed at start.
 */
using System.IO;
using Welririx.Core.Application;
using Xunit;

namespace AgencyUtils.Tests
{
	public class DetailPageTests
	{
		/// <summary>
		/// Opens the wizard with title, parent, list applet and folder, then fills the first page
		/// and clicks Next. Row 1 links VIOLATION; row 0 leads to the synchronize prompt.
		/// </summary>
		private static void Start(AgencyRuntime site, int row, string className)
		{
			site.Start("Welririx.Core.AgencyUtils.CreateDetailPageWizard", new object[] { "Permit detail", "Contoso.PARKING.PERMIT", "Contoso.PARKING.DetailPageList", "Details" });
			site.Select("GdChildTblMoniker", new[] { row });
			site.Set("ebClassName", className);
			site.Click("NextButtonClicked");
		}

		[Fact]
		public void EmptyDetailPageIsRegisteredAndHandedToTheCaller()
		{
			string root;
			AgencyRuntime site = Site.Start(out root);
			Start(site, 1, "PermitViolations");
			Assert.Contains("view: /Agency/DetailPageType.aspx \"Permit detail\"", site.Describe());
			site.Set("rbaType", "EMPTY");
			site.Click("OnNextPageTypeClick");
			Assert.Contains("view: /Agency/DetailPageSummary.aspx", site.Describe());
			// The Details folder given at start becomes part of the control path.
			Assert.Contains("<EXTCLASS name=\"PermitViolations\" parent=\"Contoso.PARKING.PERMIT\" child=\"Contoso.PARKING.VIOLATIONCollection\" parentprop=\"PERMIT_ID\" childprop=\"PERMIT_ID\" control=\"~/AgencySource/Details/Contoso_PARKING_PermitViolations.ascx\"", Site.Config(root));
			Assert.True(File.Exists(Path.Combine(root, "AgencySource", "Details", "Contoso_PARKING_PermitViolations.ascx")));
			site.Click("OnEditDetailPageClick");
			// Edit opens the page editor on the applet-qualified class name; Return with no values
			// closes the editor and gives control back to the wizard.
			Assert.Contains("open Welririx.Content.Editor.PageEditorApplet(False, \"Contoso.PARKINGApplet.PermitViolations\"", site.Describe());
			site.Return(new object[0]);
			site.Click("OnFinishDetailPageClick");
			// Finish closes the wizard and hands back the applet name and class name as two
			// values.
			Assert.Contains("closed CreateDetailPageWizard: \"Contoso.PARKINGApplet\", \"PermitViolations\"", site.Describe());
		}

		[Fact]
		public void FirstPageAndTypePageRules()
		{
			string root;
			AgencyRuntime site = Site.Start(out root);
			site.Start("Welririx.Core.AgencyUtils.CreateDetailPageWizard", new object[] { "Permit detail", "Contoso.PARKING.PERMIT", "Contoso.PARKING.DetailPageList", "Details" });
			Assert.Contains("lblCompName (Label) = PERMIT", site.Describe());
			// The first page labels the parent by its table name and lists child links as
			// family.table:property.
			Assert.Contains("\"PARKING.VIOLATION:PERMIT_ID\"", site.Describe());
			site.Click("NextButtonClicked");
			Assert.Contains("message: Select a record.", site.Describe());
			site.Select("GdChildTblMoniker", new[] { 1 });
			site.Set("ebClassName", "Permit Violations");
			site.Click("NextButtonClicked");
			Assert.Contains("message: The class name may not hold spaces.", site.Describe());
			site.Set("ebClassName", "PermitViolations");
			site.Click("NextButtonClicked");
			site.Click("OnNextPageTypeClick");
			// Next on the type page with no type chosen produces no message; LastResult carries
			// code 53014.
			Assert.Equal(53014, site.LastResult.Code);
			site.Set("rbaType", "COPY");
			// Going back keeps the class name, but the row must be selected again before Next. The
			// COPY choice is still set on the type page afterwards.
			site.Click("OnPreviousPageTypeClick");
			Assert.Contains("ebClassName (EditBox) = PermitViolations", site.Describe());
			site.Select("GdChildTblMoniker", new[] { 1 });
			site.Click("NextButtonClicked");
			Assert.Contains("rbaType (RadioButtonArray) = COPY", site.Describe());
		}

		[Fact]
		public void GeneratedCopiedAndReplacedDetailPages()
		{
			string root;
			AgencyRuntime site = Site.Start(out root);
			Start(site, 1, "PermitViolations");
			site.Set("rbaType", "WIZARD");
			site.Click("OnNextPageTypeClick");
			// WIZARD stacks the control-collection applet above the wizard. Saving it returns to
			// the wizard's summary instead of closing everything.
			Assert.Contains("applets: CreateDetailPageWizard > CreateAgencyControlCollectionApplet", site.Describe());
			site.Select("gdColumns", new[] { 0, 2 });
			site.Set("DDBControlType", "Grid");
			site.Click("AddControlsClicked");
			site.Click("Save");
			Assert.Contains("view: /Agency/DetailPageSummary.aspx", site.Describe());
			Assert.Contains("<COLUMN name=\"FINE\" key=\"5\" type=\"Grid Column\" />", Site.Config(root));

			Start(site, 0, "ArchiveDetail");
			// Row 0 stops at the synchronize prompt first; cancelling it still leads on to the
			// type page.
			Assert.Contains("view: /Agency/SynchronizePrompt.aspx", site.Describe());
			site.Click("OnCancelSynchClick");
			site.Set("rbaType", "COPY");
			site.Click("OnNextPageTypeClick");
			site.Click("OnPopupDetailClick");
			Assert.Contains("open platform applet: Contoso.PARKING.DetailPageList()", site.Describe());
			// The two values returned by the list applet are joined with a dot into ebDetailPage.
			site.Return(new object[] { "Contoso.PARKINGApplet", "PermitViolations" });
			Assert.Contains("ebDetailPage (EditBox) = Contoso.PARKINGApplet.PermitViolations", site.Describe());
			site.Click("OnNextExistingDetailClick");
			Assert.Contains("view: /Agency/DetailPageSummary.aspx", site.Describe());
			// The copied control holds the VIOLATION_ID and FINE grid built by the WIZARD page
			// above, so COPY takes over the existing page's content.
			Assert.Contains("<th>VIOLATION_ID</th><th>FINE</th>", File.ReadAllText(Path.Combine(root, "AgencySource", "Details", "Contoso_PARKING_ArchiveDetail.ascx")));

			Start(site, 1, "PermitViolations");
			// Reusing a taken class name asks for confirmation. OK removes the existing
			// registration and its .ascx before the wizard goes on.
			Assert.Contains("message box open [OKCancel]: A detail page of this name exists already.", site.Describe());
			site.Answer("OK");
			Assert.DoesNotContain("\"PermitViolations\"", Site.Config(root));
			Assert.False(File.Exists(Path.Combine(root, "AgencySource", "Details", "Contoso_PARKING_PermitViolations.ascx")));
		}
	}
}
