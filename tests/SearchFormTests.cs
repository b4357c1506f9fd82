/*
 * Drives the search-form applet, started with a folder name and a product family, through naming,
 * compiling and closing. A valid name writes owner_family_name.ascx under AgencySource/<folder>
 * and a numbered dll in its bin folder, then shows the summary. Edit opens the search-form editor
 * on that control; Close returns the base name.
 */
using System.IO;
using Welririx.Core.Application;
using Xunit;

namespace AgencyUtils.Tests
{
	public class SearchFormTests
	{
		private const string Applet = "Welririx.Core.AgencyUtils.CreateAgencySearchFormApplet";

		[Fact]
		public void NameInGivesCompiledControlAndMonikerOut()
		{
			string root;
			AgencyRuntime site = Site.Start(out root);
			site.Start(Applet, new object[] { "Forms", "PARKING" });
			site.Set("ebFormName", "PermitSearch");
			site.Click("OnNextButtonClicked");
			Assert.Contains("view: /Agency/CreateAgencySearchFormSummary.aspx", site.Describe());
			string forms = Path.Combine(root, "AgencySource", "Forms");
			// Contoso is not passed in; the owner comes from the site's family data.
			Assert.True(File.Exists(Path.Combine(forms, "Contoso_PARKING_PermitSearch.ascx")));
			// The compiled assembly carries a _1 suffix after the control's base name.
			Assert.True(File.Exists(Path.Combine(forms, "bin", "Contoso_PARKING_PermitSearch_1.dll")));
			site.Click("OnClickEditSearchForm");
			Assert.Contains("open Welririx.Content.Editor.SearchFormEditorApplet(\"~/AgencySource/Forms/Contoso_PARKING_PermitSearch.ascx\", \"Contoso_PARKING_PermitSearch.ascx\", \"Edit Search Form\")", site.Describe());
			site.Return(new object[0]);
			site.Click("OnClickCloseButton");
			Assert.Contains("closed CreateAgencySearchFormApplet: \"Contoso_PARKING_PermitSearch\"", site.Describe());
		}

		[Fact]
		public void BadTakenOrMissingNamesWriteNothing()
		{
			string root;
			AgencyRuntime site = Site.Start(out root);
			site.Start(Applet, new object[] { "Forms", "PARKING" });
			// A space and a slash both draw the same warning, and no Forms folder is created.
			foreach (string bad in new[] { "Permit Search", "Permit/Search" })
			{
				site.Set("ebFormName", bad);
				site.Click("OnNextButtonClicked");
				Assert.Contains("message [Warning]: The name may not hold spaces", site.Describe());
			}
			Assert.False(Directory.Exists(Path.Combine(root, "AgencySource", "Forms")));

			site.Set("ebFormName", "PermitSearch");
			site.Click("OnNextButtonClicked");
			// A fresh applet refuses the name already written, and bin still holds one file, so
			// nothing was compiled again.
			site.Start(Applet, new object[] { "Forms", "PARKING" });
			site.Set("ebFormName", "PermitSearch");
			site.Click("OnNextButtonClicked");
			Assert.Contains("message: A search form of this name exists already.", site.Describe());
			Assert.Single(Directory.GetFiles(Path.Combine(root, "AgencySource", "Forms", "bin")));

			// An empty family fails at start with code 1 and an urgent message, before any view is
			// shown.
			site.Start(Applet, new object[] { "Forms", "" });
			Assert.Equal(1, site.LastResult.Code);
			Assert.Contains("result: 1 urgent: A product family is required.", site.Describe());
		}

		[Fact]
		public void DottedFamilyAndPaddedNameGiveTheFilesWritten()
		{
			string root;
			AgencyRuntime site = Site.Start(out root);
			site.Start(Applet, new object[] { "Forms", "PARKING.SUB" });
			site.Set("ebFormName", "SubSearch");
			site.Click("OnNextButtonClicked");
			// The dot in PARKING.SUB becomes an underscore in the file name.
			Assert.True(File.Exists(Path.Combine(root, "AgencySource", "Forms", "Contoso_PARKING_SUB_SubSearch.ascx")));
			site.Click("OnClickEditSearchForm");
			Assert.Contains("SearchFormEditorApplet(\"~/AgencySource/Forms/Contoso_PARKING_SUB_SubSearch.ascx\"", site.Describe());
			site.Return(new object[0]);
			site.Click("OnClickCloseButton");
			Assert.Contains("closed CreateAgencySearchFormApplet: \"Contoso_PARKING_SUB_SubSearch\"", site.Describe());

			site.Start(Applet, new object[] { "Forms", "PARKING" });
			// Leading and trailing spaces are trimmed, giving Contoso_PARKING_Padded.ascx.
			site.Set("ebFormName", " Padded ");
			site.Click("OnNextButtonClicked");
			Assert.Contains("view: /Agency/CreateAgencySearchFormSummary.aspx", site.Describe());
			Assert.True(File.Exists(Path.Combine(root, "AgencySource", "Forms", "Contoso_PARKING_Padded.ascx")));
		}
	}
}
