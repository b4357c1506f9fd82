// Stand-in for the platform (Welririx.Core): results, monikers, settings and localized strings.
// The platform's own code is not here; this holds only what the module calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.MetaData;

namespace Welririx.Core
{
	public enum ResultSeverity { Error = 2, urgent = 3 }

	/// <summary>The outcome of a call: Success, NoDataFound (a success too) or a failure with code, severity and message.</summary>
	[Serializable]
	public class Result
	{
		public static Result Success { get { return new Result(0, 0, ""); } }
		public static Result NoDataFound { get { return new Result(1, 0, "No data found"); } }

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Message { get; private set; }
		[NonSerialized] private Exception m_Exception;
		public Exception Exception { get { return m_Exception; } }

		public Result(long code, ResultSeverity severity, string message)
		{
			Code = code;
			Severity = severity;
			Message = message;
		}

		public Result(long code, ResultSeverity severity, string message, Exception e) : this(code, severity, message)
		{
			m_Exception = e;
		}

		public Result(object owner, long code, ResultSeverity severity, string message) : this(code, severity, message) { }

		public bool IsSuccess { get { return Severity == 0; } }
		public bool IsNoDataFound { get { return IsSuccess && Code == 1; } }

		private int Rank { get { return IsSuccess ? (int)Code : 1 + (int)Severity; } }

		/// <summary>Combines two results: the worse one stands (failure over NoDataFound over Success).</summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			return b.Rank > a.Rank ? b : a;
		}

		public override string ToString()
		{
			if (IsNoDataFound) return "NoDataFound";
			if (IsSuccess) return "Success";
			return Code + " " + Severity + ": " + Message + (m_Exception == null ? "" : " (" + m_Exception.GetType().Name + ": " + m_Exception.Message + ")");
		}
	}

	/// <summary>A dotted name "AGENCY.FAMILY.COMPONENT"; the family may itself hold dots.</summary>
	[Serializable]
	public class Moniker
	{
		public string Name { get; private set; }

		public Moniker(string name) { Name = name; }

		internal static string[] Split(string moniker)
		{
			string[] parts = (moniker ?? "").Split('.');
			string comp = parts[parts.Length - 1];
			if (parts.Length == 1) return new string[] { "", "", comp };
			if (parts.Length == 2) return new string[] { "", parts[0], comp };
			return new string[] { parts[0], string.Join(".", parts, 1, parts.Length - 2), comp };
		}

		public static string GetAgencyName(string moniker) { return Split(moniker)[0]; }
		public static string GetFamilyName(string moniker) { return Split(moniker)[1]; }
		public static string GetCompName(string moniker) { return Split(moniker)[2]; }
	}

	public class Context
	{
		public IAccessUser CurrentUser { get; set; }
	}

	/// <summary>The module's localized strings, from Strings.xml in the web root.</summary>
	public class LocalStrings
	{
		private Dictionary<string, string> m_Strings;

		public void LoadLocalString(ref string text, string key)
		{
			LoadLocalString(ref text, null, key);
		}

		/// <summary>Sets text to the string of key formatted with args; leaves it as it was when the key is missing.</summary>
		public void LoadLocalString(ref string text, object owner, string key, params string[] args)
		{
			if (m_Strings == null)
			{
				Dictionary<string, string> strings = new Dictionary<string, string>();
				XmlDocument doc = new XmlDocument();
				doc.Load(ServerApplication.MapPath("Strings.xml"));
				foreach (XmlElement e in doc.DocumentElement.SelectNodes("STRING"))
					strings[e.GetAttribute("key")] = e.InnerText;
				m_Strings = strings;
			}
			string value;
			if (key != null && m_Strings.TryGetValue(key, out value))
				text = args != null && args.Length > 0 ? string.Format(value, args) : value;
		}
	}

	public static class ServerApplication
	{
		private static Dictionary<string, string> m_Settings;
		public static readonly LocalStrings Strings = new LocalStrings();

		/// <summary>The web root: the application's folder (ASP.NET's domain), else the program's.</summary>
		public static string WebRoot { get { return AppDomain.CurrentDomain.BaseDirectory; } }

		/// <summary>A path under the web root; "~/" and "\" are accepted.</summary>
		public static string MapPath(string path)
		{
			path = path.Replace('\\', '/');
			if (path.StartsWith("~")) path = path.Substring(1);
			return Path.Combine(WebRoot, path.TrimStart('/'));
		}

		/// <summary>A setting from the appSettings of Web.config in the web root.</summary>
		public static string Setting(string key)
		{
			if (m_Settings == null)
			{
				Dictionary<string, string> settings = new Dictionary<string, string>();
				XmlDocument doc = new XmlDocument();
				doc.Load(MapPath("Web.config"));
				foreach (XmlElement e in doc.SelectNodes("/configuration/appSettings/add"))
					settings[e.GetAttribute("key")] = e.GetAttribute("value");
				m_Settings = settings;
			}
			string value;
			return m_Settings.TryGetValue(key, out value) ? value : null;
		}

		public static string AgencyName { get { return Setting("AgencyName"); } }

		/// <summary>Creates a metadata component by type name, or the table component that a moniker "AGENCY.FAMILY.TABLE" names.</summary>
		public static IComponent NewComponent(string type, object parent, IAccessUser user)
		{
			if (type == "Welririx.MetaData.Table") return new Table(user);
			if (type == "Welririx.MetaData.ColumnCollection") return new ColumnCollection(user);
			return Table.FromMoniker(type, user);
		}

		public static Result GetMoniker(string name, bool create, ref Moniker moniker)
		{
			moniker = new Moniker(name);
			return Result.Success;
		}

		public static Result LoadMonikerAssembly(Moniker moniker)
		{
			return Result.Success;
		}
	}
}
