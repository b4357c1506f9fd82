/*
 * Builds a throwaway web root for tests and starts an AgencyRuntime on it. Start copies pages,
 * settings, strings and bin files from the source tree into a fresh temp folder, then loads the
 * host's sample SQL and XML; Config later reads a settings file back from that root.
 */
using System;
using System.IO;
using System.Linq;
using Welririx.Core.Application;

namespace AgencyUtils.Tests
{
	/// <summary>A copy of the web root (views, settings, strings, bin) with the host's sample data, run in its own ASP.NET domain.</summary>
	public static class Site
	{
		/// <summary>
		/// Resolves to two directory levels above the test's base directory.
		/// </summary>
		public static readonly string Source = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));

		public static AgencyRuntime Start(out string root)
		{
			string src = Path.Combine(Source, "src");
			// The "N" GUID format gives 32 hex digits with no dashes, so each call gets its own
			// folder.
			root = Path.Combine(Path.GetTempPath(), "agency-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "bin"));
			// Only top-level .aspx files are copied; File.Copy throws if Web.config or Strings.xml
			// is missing.
			foreach (string file in Directory.GetFiles(src, "*.aspx").Concat(new[] { Path.Combine(src, "Web.config"), Path.Combine(src, "Strings.xml") }))
				File.Copy(file, Path.Combine(root, Path.GetFileName(file)));
			foreach (string file in Directory.GetFiles(Path.Combine(src, "bin")))
				File.Copy(file, Path.Combine(root, "bin", Path.GetFileName(file)));
			AgencyRuntime runtime = AgencyRuntime.Create(root);
			runtime.Prepare(File.ReadAllText(Path.Combine(Source, "host", "sample.sql")), File.ReadAllText(Path.Combine(Source, "host", "sample.xml")));
			return runtime;
		}

		public static string Config(string root)
		{
			// Start copies no App_Data folder, so this throws unless something has since written
			// the file under root.
			return File.ReadAllText(Path.Combine(root, "App_Data", "AgencyConfig.xml"));
		}
	}
}
