/*
 * Tests the set-page-title applet. It is started with the current title, page name, pages applet
 * and class, and edits the title on that class's EXTAUTO entry. Save writes the title and closes.
 * An empty title keeps the view open, and a class with no entry on the page leaves the
 * configuration unchanged.
 */
using Welririx.Core.Application;
using Xunit;

namespace AgencyUtils.Tests
{
	public class SetPageTitleTests
	{
		private const string Start = "Welririx.Core.AgencyUtils.SetPageTitleApplet";

		[Fact]
		public void StartShowsTheTitleInTheView()
		{
			string root;
			AgencyRuntime site = Site.Start(out root);
			site.Start(Start, new object[] { "Old title", "Permit", "Contoso.PARKING.PermitPagesApplet", "ViolationList" });
			Assert.Contains("view: /Agency/SetPageTitle.aspx \"Set Page Title\"", site.Describe());
			// The first start argument fills ebDispName.
			Assert.Contains("value=\"Old title\" name=\"ebDispName\"", site.Html());
		}

		[Fact]
		public void SaveAddsThenReplacesTheTitleAndCloses()
		{
			string root;
			AgencyRuntime site = Site.Start(out root);
			// The same entry is saved twice; each pass expects that pass's title on the
			// ViolationList entry.
			foreach (string title in new[] { "Permit violations", "Violations" })
			{
				site.Start(Start, new object[] { "", "Permit", "Contoso.PARKING.PermitPagesApplet", "ViolationList" });
				site.Set("ebDispName", title);
				site.Click("OnPageTitleSave");
				Assert.Contains("<EXTAUTO class=\"ViolationList\" object=\"Permit\" title=\"" + title + "\" />", Site.Config(root));
				Assert.Contains("closed SetPageTitleApplet", site.Describe());
			}
		}

		[Fact]
		public void EmptyTitleOrUnknownClassWritesNothing()
		{
			string root;
			AgencyRuntime site = Site.Start(out root);
			string config = Site.Config(root);
			site.Start(Start, new object[] { "Old title", "Permit", "Contoso.PARKING.PermitPagesApplet", "ViolationList" });
			site.Set("ebDispName", "");
			site.Click("OnPageTitleSave");
			// An empty title is not saved; the applet stays on its view.
			Assert.Contains("view: /Agency/SetPageTitle.aspx", site.Describe());
			// Violations has no EXTAUTO on the Permit page, so saving the old title changes
			// nothing.
			site.Start(Start, new object[] { "Old title", "Permit", "Contoso.PARKING.PermitPagesApplet", "Violations" });
			site.Click("OnPageTitleSave");
			Assert.Equal(config, Site.Config(root));
		}
	}
}
