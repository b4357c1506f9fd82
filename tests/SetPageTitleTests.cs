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
			Assert.Contains("value=\"Old title\" name=\"ebDispName\"", site.Html());
		}
	}
}
