// The host example: plays the platform's part. It starts the ASP.NET domain over src/ and reads one
// command a line (from a script, else standard input), printing what the user sees after each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core.Application;
using Welririx.UI.Web;
using Welririx.UI.Web.Agency;

namespace AgencyHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string here = AppDomain.CurrentDomain.BaseDirectory;
			// The source root is resolved as two folders above the binary directory, then src.
			AgencyRuntime runtime = AgencyRuntime.Create(Path.Combine(here, "..", "..", "src"));
			// Both sample files are read from the binary directory before the loop and outside any
			// try, so a missing file ends the host with an exception before any command runs.
			runtime.Prepare(File.ReadAllText(Path.Combine(here, "sample.sql")), File.ReadAllText(Path.Combine(here, "sample.xml")));
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			string line;
			while ((line = input.ReadLine()) != null)
			{
				List<string> words = Words(line);
				// Lines with no words, and lines whose first word starts with #, are skipped
				// without being echoed; a quoted first word counts too, since Words drops the
				// quotes.
				if (words.Count == 0 || words[0].StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				try
				{
					// Any exception from a command prints only its message, and the runtime state
					// is not described for that line.
					if (!Run(runtime, words[0], words.Skip(1).ToList())) continue;
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
					continue;
				}
				// The state is printed after each command that returned true, so html output is
				// not followed by it.
				Console.WriteLine(runtime.Describe());
			}
			return 0;
		}

		/// <summary>Runs one command; false when there is nothing new to show.</summary>
		private static bool Run(AgencyRuntime runtime, string command, List<string> words)
		{
			switch (command)
			{
				case "start": runtime.Start(words[0], Arguments(words.Skip(1).ToList()).ToArray()); break;
				// A set with no value word sets the empty string.
				case "set": runtime.Set(words[0], words.Count > 1 ? words[1] : ""); break;
				// Each word after the first is parsed as an int; a non-number throws a
				// FormatException, which Main reports.
				case "select": runtime.Select(words[0], words.Skip(1).Select(int.Parse).ToArray()); break;
				case "node": runtime.Node(words[0], words[1]); break;
				case "click": runtime.Click(words[0]); break;
				case "answer": runtime.Answer(words[0]); break;
				case "return": runtime.Return(Arguments(words).ToArray()); break;
				case "html":
					File.WriteAllText(words[0], runtime.Html());
					Console.WriteLine("wrote " + words[0]);
					return false;
				default: throw new ArgumentException("unknown command " + command);
			}
			return true;
		}

		/// <summary>Strings, numbers, true/false, a page item or a component link generator.</summary>
		private static List<object> Arguments(List<string> words)
		{
			List<object> args = new List<object>();
			for (int i = 0; i < words.Count; i++)
			{
				int number;
				// Example: "item Page1 Customer=CUST.Comp shared=a,b 5" gives an item titled Page1
				// with BusinessObjects[Customer] = CUST.Comp, CanLink[Customer] = true and
				// SharedBy {a, b}, followed by the number 5.
				if (words[i] == "item")
				{
					BusObjPageItem item = new BusObjPageItem { PageTitle = words[++i] };
					for (; i + 1 < words.Count && words[i + 1].Contains("="); i++)
					{
						// The split makes at most two parts, so a value may itself contain '='.
						string[] pair = words[i + 1].Split(new[] { '=' }, 2);
						if (pair[0] == "shared") item.SharedBy = pair[1].Split(',');
						else
						{
							item.BusinessObjects[pair[0]] = pair[1];
							item.CanLink[pair[0]] = true;
						}
					}
					args.Add(item);
				}
				else if (words[i] == "link")
				{
					// The next five words are taken in the order parent moniker, child moniker,
					// child property, parent property, class name; fewer words throw.
					args.Add(new ComponentLinkGenerator(words[i + 1], words[i + 2], words[i + 3], words[i + 4]) { ClassName = words[i + 5] });
					i += 5;
				}
				else if (int.TryParse(words[i], out number)) args.Add(number);
				else if (words[i] == "true" || words[i] == "false") args.Add(words[i] == "true");
				else args.Add(words[i]);
			}
			return args;
		}

		private static List<string> Words(string line)
		{
			// Each match is either a quoted span without its quotes or a run of non-space
			// characters, so set Name "two words" gives set, Name and two words, and "" gives an
			// empty word.
			return Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
				.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
		}
	}
}
