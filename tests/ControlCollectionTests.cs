/*
 * Drives the control-collection applet on a fresh site and checks both what the applet shows and
 * what it writes to the site configuration. Each test opens the applet with a link generator whose
 * parent is PERMIT. It then selects rows of gdColumns, picks a control type and clicks handlers by
 * name. Results are read back through Describe, Html and the configuration text.
 */
using System.IO;
using Welririx.Core.Application;
using Welririx.UI.Web.Agency;
using Xunit;

namespace AgencyUtils.Tests
{
	public class ControlCollectionTests
	{
		private const string Applet = "Welririx.Core.AgencyUtils.CreateAgencyControlCollectionApplet";

		/// <summary>
		/// Starts a site and opens the applet on it. The generator links PERMIT to the given child
		/// by PERMIT_ID on both sides and names the class ViolationList, which the saved EXTCLASS
		/// element carries. root receives the site folder for later file and config checks.
		/// </summary>
		private static AgencyRuntime Start(out string root, string child)
		{
			AgencyRuntime site = Site.Start(out root);
			site.Start(Applet, new object[] { new ComponentLinkGenerator("Contoso.PARKING.PERMIT", child, "PERMIT_ID", "PERMIT_ID") { ClassName = "ViolationList" } });
			return site;
		}

		/// <summary>
		/// Adds the checked rows as controls of the given type. The assertion checks that no row is
		/// left checked ("[x]"), so each call starts from an empty selection.
		/// </summary>
		private static void Add(AgencyRuntime site, string type, params int[] rows)
		{
			site.Select("gdColumns", rows);
			site.Set("DDBControlType", type);
			site.Click("AddControlsClicked");
			Assert.DoesNotContain("[x]", site.Describe());
		}

		[Fact]
		public void CheckedColumnsGoIntoTheDocumentThatSaveStores()
		{
			string root;
			AgencyRuntime site = Start(out root, "Contoso.PARKING.VIOLATION");
			Assert.Contains("view: /Agency/CreateAgencyControlColl.aspx", site.Describe());
			// Row 1 is the dotted PERMIT_ID.PERMIT_ID column, key 1; with the Collection child in
			// the last test it is not listed at all.
			Assert.Contains("1 [ ] \"1\", \"PERMIT_ID.PERMIT_ID\", \"Permit number\"", site.Describe());
			// Worked: rows 0 and 1 as Grid give VIOLATION_ID (key 3) and PERMIT_ID.PERMIT_ID (key
			// 1). Row 2 as Drop Down Box becomes a Drop Down Item for FINE (key 5). Rows 0 and 2
			// as Edit Box, then row 0 again, yield one VIOLATION_ID Edit Box.
			Add(site, "Grid", 0, 1);
			Add(site, "Drop Down Box", 2);
			Add(site, "Edit Box", 0, 2);
			Add(site, "Edit Box", 0);
			site.Click("Save");
			Assert.Contains("closed CreateAgencyControlCollectionApplet", site.Describe());
			// The saved child has Collection appended though the generator was given the bare
			// table name. The control path is built from owner, family and class name.
			Assert.Contains("<EXTCLASS name=\"ViolationList\" parent=\"Contoso.PARKING.PERMIT\" child=\"Contoso.PARKING.VIOLATIONCollection\" parentprop=\"PERMIT_ID\" childprop=\"PERMIT_ID\" control=\"~/AgencySource/Contoso_PARKING_ViolationList.ascx\">", Site.Config(root));
			// Whitespace between tags is stripped first so the expected XML can be written as one
			// run.
			Assert.Contains(string.Join("", "<FAMILIES><FAMILY name=\"PARKING\"><TABLES><TABLE name=\"VIOLATION\"><COLUMNS><GRIDCOLUMNS>",
				"<COLUMN name=\"VIOLATION_ID\" key=\"3\" type=\"Grid Column\" /><COLUMN name=\"PERMIT_ID.PERMIT_ID\" key=\"1\" type=\"Grid Column\" /></GRIDCOLUMNS>",
				"<DDBCOLUMNS><COLUMN name=\"FINE\" key=\"5\" type=\"Drop Down Item\" /></DDBCOLUMNS>",
				"<COLUMN name=\"VIOLATION_ID\" key=\"3\" type=\"Edit Box\" /><COLUMN name=\"FINE\" key=\"5\" type=\"Edit Box\" /></COLUMNS>"),
				System.Text.RegularExpressions.Regex.Replace(Site.Config(root), ">\\s+<", "><"));
		}

		[Fact]
		public void PreviewShowsTheTemporaryControlAndRemovesIt()
		{
			string root;
			AgencyRuntime site = Start(out root, "Contoso.PARKING.VIOLATION");
			Add(site, "Grid", 0, 2);
			site.Click("ShowPreview");
			Assert.Contains("view: /Agency/UserControlPreview.aspx \"Page Preview\"", site.Describe());
			// The preview hosts a control under ~/Temp/Preview_, yet Temp is empty once the page
			// has rendered, so the temporary file does not outlive the preview.
			Assert.Contains("UserControlContainer1 (UserControlContainer) shows ~/Temp/Preview_", site.Describe());
			Assert.Contains("<th>VIOLATION_ID</th><th>FINE</th>", site.Html());
			Assert.Empty(Directory.GetFiles(Path.Combine(root, "Temp")));
			site.Click("Close");
			Assert.Contains("view: /Agency/CreateAgencyControlColl.aspx", site.Describe());
		}

		[Fact]
		public void NothingAddedCollectionsAndPreviewOnItsOwn()
		{
			string root;
			AgencyRuntime site = Start(out root, "Contoso.PARKING.VIOLATIONCollection");
			string config = Site.Config(root);
			// With the Collection child, VIOLATION_ID is row 0 and no dotted column is offered.
			Assert.Contains("0 [ ] \"3\", \"VIOLATION_ID\", \"Violation number\"", site.Describe());
			Assert.DoesNotContain("PERMIT_ID.PERMIT_ID", site.Describe());
			site.Click("Save");
			Assert.Contains("message: Unable to save the control collection. No controls have been added.", site.Describe());
			site.Click("ShowPreview");
			Assert.Contains("message: Unable to preview the control collection. No controls have been added.", site.Describe());
			// Neither refused action writes: the configuration text is unchanged and no Temp
			// folder exists.
			Assert.Equal(config, Site.Config(root));
			Assert.False(Directory.Exists(Path.Combine(root, "Temp")));

			// The preview applet on its own renders the /Agency/Shown.ascx path from the file
			// written at the site root, then deletes that file.
			File.WriteAllText(Path.Combine(root, "Shown.ascx"), "<%@ Control Language=\"C#\" %><b>shown</b>");
			site.Start("Welririx.Core.AgencyUtils.UserControlPreviewApplet", new object[] { "/Agency/Shown.ascx" });
			Assert.Contains("<b>shown</b>", site.Html());
			Assert.False(File.Exists(Path.Combine(root, "Shown.ascx")));
		}
	}
}
