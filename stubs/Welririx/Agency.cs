// Stand-in for the platform's agency configuration and code generators (Welririx.UI.Web,
// Welririx.UI.Web.Agency): they write what the wizards need into the agency configuration file
// and the agency source folder. The platform's own generators are not rebuilt.
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;
using Microsoft.CSharp;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	/// <summary>The agency configuration file named by the AgencyConfigFile setting.</summary>
	public static class AgencyConfig
	{
		private static string FileName { get { return ServerApplication.MapPath(ServerApplication.Setting("AgencyConfigFile")); } }

		public static string RelativeSourceFilePath { get { return ServerApplication.Setting("RelativeSourceFilePath"); } }

		public static XmlDocument OpenDocToRead()
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(FileName)) doc.Load(FileName);
			else doc.LoadXml("<AGENCY/>");
			return doc;
		}

		public static XmlDocument OpenDocToWrite() { return OpenDocToRead(); }

		public static void SaveDocument(XmlDocument doc)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FileName));
			doc.Save(FileName);
		}

		/// <summary>The file of the family that the owner's agency configures; NoDataFound without one.</summary>
		public static Result GetCompFamilyFileName(string owner, string family, ref string fileName)
		{
			XmlElement node = Child(OpenDocToRead().DocumentElement, "FAMILY", family, false);
			if (node == null || node.GetAttribute("owner") != owner || node.GetAttribute("file") == "") return Result.NoDataFound;
			fileName = node.GetAttribute("file");
			return Result.Success;
		}

		/// <summary>The PAGE node of a family's component, made when missing.</summary>
		public static XmlNode GetWelririxPageNode(XmlDocument doc, string family, string component, string page)
		{
			return Child(Child(Child(doc.DocumentElement, "FAMILY", family, true), "COMPONENT", component, true), "PAGE", page, true);
		}

		public static XmlNode GetExtClassNode(XmlDocument doc, string applet, string className)
		{
			XmlElement node = Child(doc.DocumentElement, "APPLET", applet, false);
			return node == null ? null : Child(node, "EXTCLASS", className, false);
		}

		/// <summary>The first "moniker_n" that has no assembly in the bin folder yet.</summary>
		public static Result GetIdentityNumberString(string binPath, string moniker, object options, ref string identity)
		{
			int n = 1;
			while (File.Exists(binPath + moniker + "_" + n + ".dll")) n++;
			identity = moniker + "_" + n;
			return Result.Success;
		}

		/// <summary>The child element with that name attribute, made when missing and create is set.</summary>
		internal static XmlElement Child(XmlNode parent, string element, string name, bool create)
		{
			foreach (XmlNode n in parent.ChildNodes)
				if (n is XmlElement && n.Name == element && ((XmlElement)n).GetAttribute("name") == name) return (XmlElement)n;
			if (!create) return null;
			XmlElement e = parent.OwnerDocument.CreateElement(element);
			e.SetAttribute("name", name);
			return (XmlElement)parent.AppendChild(e);
		}
	}

	public static class AgencyCompLinkManager
	{
		/// <summary>The agency, family and component of a moniker.</summary>
		public static string[] ParseMoniker(string moniker)
		{
			return Moniker.Split(moniker);
		}

		/// <summary>Removes the applet's EXTCLASS, the EXTAUTOs that name it and its control files.</summary>
		public static Result DeleteAgencyClassAndFiles(string applet, string className)
		{
			XmlDocument doc = AgencyConfig.OpenDocToWrite();
			XmlElement ext = (XmlElement)AgencyConfig.GetExtClassNode(doc, applet, className);
			if (ext == null) return Result.NoDataFound;
			string control = ext.GetAttribute("control");
			if (control != "")
			{
				File.Delete(ServerApplication.MapPath(control));
				File.Delete(ServerApplication.MapPath(control) + ".cs");
			}
			ext.ParentNode.RemoveChild(ext);
			foreach (XmlNode auto in doc.SelectNodes("//EXTAUTO"))
				if (((XmlElement)auto).GetAttribute("class") == className) auto.ParentNode.RemoveChild(auto);
			AgencyConfig.SaveDocument(doc);
			return Result.Success;
		}
	}
}

namespace Welririx.UI.Web.Agency
{
	/// <summary>Links a child component to a parent one through an extension class of the agency.</summary>
	[Serializable]
	public class ComponentLinkGenerator
	{
		public string ParentMoniker { get; private set; }
		public string ChildMoniker { get; private set; }
		public string ChildProperty { get; private set; }
		public string ParentProperty { get; private set; }
		public string ClassName { get; set; }
		public string RootPath { get; set; }
		public bool ReuseExtClass { get; set; }
		public UserControlGenerator ControlGenerator { get; private set; }

		public ComponentLinkGenerator(string parentMoniker, string childMoniker, string childProperty, string parentProperty)
		{
			ParentMoniker = parentMoniker;
			ChildMoniker = childMoniker;
			ChildProperty = childProperty;
			ParentProperty = parentProperty;
			ControlGenerator = new UserControlGenerator(null, Moniker.GetFamilyName(childMoniker), Moniker.GetCompName(childMoniker), null);
		}

		/// <summary>"AgencyName.FAMILYApplet" of the child's family.</summary>
		private string AppletName { get { return ServerApplication.AgencyName + "." + Moniker.GetFamilyName(ChildMoniker) + "Applet"; } }

		/// <summary>Registers the extension class and its EXTAUTO on the page of the pages applet that the page item names.</summary>
		public Result CreateEnhAgencyApplet(string className, string title, string pagesApplet, object key, BusObjPageItem pageItem, Page page)
		{
			ClassName = className;
			XmlDocument doc = AgencyConfig.OpenDocToWrite();
			Result r = Register(doc);
			if (!r.IsSuccess) return r;
			XmlNode pageNode = AgencyConfig.GetWelririxPageNode(doc, Moniker.GetFamilyName(pagesApplet), Moniker.GetCompName(pagesApplet), pageItem.PageTitle);
			XmlElement auto = null;
			foreach (XmlElement e in pageNode.SelectNodes("EXTAUTO"))
				if (e.GetAttribute("class") == className) auto = e;
			auto = auto ?? (XmlElement)pageNode.AppendChild(doc.CreateElement("EXTAUTO"));
			auto.SetAttribute("class", className);
			auto.SetAttribute("object", Convert.ToString(key));
			auto.SetAttribute("title", title);
			AgencyConfig.SaveDocument(doc);
			return Result.Success;
		}

		public Result CreateAgencyAppletAndControl(Page page)
		{
			return CreateAgencyAppletAndControl(ClassName, RootPath, ReuseExtClass, ControlGenerator.CopyExtClassMoniker, page);
		}

		/// <summary>Registers the extension class with the control document (or the one of the class copyMoniker names) and writes its user control.</summary>
		public Result CreateAgencyAppletAndControl(string className, string rootPath, bool reuseExtClass, string copyMoniker, Page page)
		{
			ClassName = className;
			RootPath = rootPath;
			ReuseExtClass = reuseExtClass;
			XmlDocument doc = AgencyConfig.OpenDocToWrite();
			if (!string.IsNullOrEmpty(copyMoniker))
			{
				int dot = copyMoniker.LastIndexOf('.');
				XmlNode copy = dot < 0 ? null : AgencyConfig.GetExtClassNode(doc, copyMoniker.Substring(0, dot), copyMoniker.Substring(dot + 1));
				if (copy == null) return new Result(53003, ResultSeverity.Error, "No extension class " + copyMoniker);
				XmlNode families = copy.SelectSingleNode("FAMILIES");
				ControlGenerator.UserContDoc = families == null ? null : families.OuterXml;
			}
			Result r = Register(doc);
			return r.IsSuccess ? Store(doc) : r;
		}

		/// <summary>Stores the control document in the existing extension class and rewrites its control.</summary>
		public Result SaveUserContExtension(Page page)
		{
			XmlDocument doc = AgencyConfig.OpenDocToWrite();
			if (AgencyConfig.GetExtClassNode(doc, AppletName, ClassName) == null)
				return new Result(53002, ResultSeverity.Error, "No extension class " + AppletName + "." + ClassName);
			return Store(doc);
		}

		/// <summary>The EXTCLASS of ClassName: 53001 when it is taken and may not be reused.</summary>
		private Result Register(XmlDocument doc)
		{
			XmlElement applet = AgencyConfig.Child(doc.DocumentElement, "APPLET", AppletName, true);
			if (AgencyConfig.Child(applet, "EXTCLASS", ClassName, false) != null && !ReuseExtClass)
				return new Result(53001, ResultSeverity.Error, "The class " + ClassName + " exists already");
			XmlElement ext = AgencyConfig.Child(applet, "EXTCLASS", ClassName, true);
			ext.SetAttribute("parent", ParentMoniker);
			ext.SetAttribute("child", ChildMoniker);
			ext.SetAttribute("parentprop", ParentProperty);
			ext.SetAttribute("childprop", ChildProperty);
			return Result.Success;
		}

		private Result Store(XmlDocument doc)
		{
			XmlElement ext = (XmlElement)AgencyConfig.GetExtClassNode(doc, AppletName, ClassName);
			XmlNode old = ext.SelectSingleNode("FAMILIES");
			if (old != null) ext.RemoveChild(old);
			if (!string.IsNullOrEmpty(ControlGenerator.UserContDoc))
			{
				XmlDocument families = new XmlDocument();
				families.LoadXml(ControlGenerator.UserContDoc);
				ext.AppendChild(doc.ImportNode(families.DocumentElement, true));
			}
			string folder = AgencyConfig.RelativeSourceFilePath + (string.IsNullOrEmpty(RootPath) ? "" : RootPath.Trim('/') + "/");
			string name = ServerApplication.AgencyName + "_" + Moniker.GetFamilyName(ChildMoniker).Replace(".", "_") + "_" + ClassName;
			ControlGenerator.Write(ServerApplication.MapPath(folder), name, name);
			ext.SetAttribute("control", folder + name + ".ascx");
			AgencyConfig.SaveDocument(doc);
			return Result.Success;
		}
	}

	/// <summary>Writes a user control (.ascx and .ascx.cs) that shows the columns of the control document.</summary>
	[Serializable]
	public class UserControlGenerator
	{
		private readonly string m_RootPath, m_Family, m_ControlName, m_ClassName;
		public string UserContDoc { get; set; }
		public string CopyExtClassMoniker { get; set; }

		public UserControlGenerator(string rootPath, string family, string controlName, string className)
		{
			m_RootPath = rootPath;
			m_Family = family;
			m_ControlName = controlName;
			m_ClassName = className;
		}

		private string Folder { get { return ServerApplication.MapPath(AgencyConfig.RelativeSourceFilePath + (m_RootPath ?? "").Trim('/')); } }
		private string FileBase { get { return ServerApplication.AgencyName + "_" + m_Family.Replace(".", "_") + "_" + m_ControlName; } }

		/// <summary>A temporary control under the temporary folder; path is relative to the application.</summary>
		public Result CreateTempUserControl(out string path, IAccessUser user)
		{
			string name = "Preview_" + Guid.NewGuid().ToString("N");
			string folder = ServerApplication.Setting("TempFolder").TrimStart('~').Trim('/');
			Write(ServerApplication.MapPath(folder), name, name);
			path = folder + "/" + name + ".ascx";
			return Result.Success;
		}

		/// <summary>Writes the control under the agency source folder, its class named by identity.</summary>
		public Result GenerateUserControlCode(Page page, string identity)
		{
			Write(Folder, FileBase, identity);
			return Result.Success;
		}

		/// <summary>Compiles the control's code into bin/identity.dll under its folder.</summary>
		public Result CompileUserControlCode(string identity)
		{
			Directory.CreateDirectory(Path.Combine(Folder, "bin"));
			CompilerParameters options = new CompilerParameters(new string[] { "System.dll", "System.Web.dll" }, Path.Combine(Path.Combine(Folder, "bin"), identity + ".dll"));
			CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(options, Path.Combine(Folder, FileBase + ".ascx.cs"));
			if (!results.Errors.HasErrors) return Result.Success;
			StringBuilder errors = new StringBuilder();
			foreach (CompilerError e in results.Errors) errors.AppendLine(e.ToString());
			return new Result(53010, ResultSeverity.Error, errors.ToString());
		}

		internal void Write(string folder, string fileBase, string className)
		{
			StringBuilder ascx = new StringBuilder();
			ascx.AppendLine("<%@ Control Language=\"C#\" CodeFile=\"" + fileBase + ".ascx.cs\" Inherits=\"" + className + "\" %>");
			if (!string.IsNullOrEmpty(UserContDoc))
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(UserContDoc);
				foreach (XmlElement table in doc.SelectNodes("//TABLE"))
				{
					ascx.AppendLine("<fieldset><legend>" + Html(table.GetAttribute("name")) + "</legend>");
					foreach (XmlElement column in table.SelectNodes("COLUMNS/COLUMN"))
						ascx.AppendLine("<label>" + Html(column.GetAttribute("name")) + "</label> <input type=\"text\" name=\"" + Html(column.GetAttribute("key")) + "\" /><br />");
					foreach (XmlElement grid in table.SelectNodes("COLUMNS/GRIDCOLUMNS"))
					{
						ascx.Append("<table class=\"grid\"><tr>");
						foreach (XmlElement column in grid.SelectNodes("COLUMN")) ascx.Append("<th>" + Html(column.GetAttribute("name")) + "</th>");
						ascx.AppendLine("</tr></table>");
					}
					foreach (XmlElement ddb in table.SelectNodes("COLUMNS/DDBCOLUMNS"))
					{
						ascx.Append("<select>");
						foreach (XmlElement column in ddb.SelectNodes("COLUMN")) ascx.Append("<option>" + Html(column.GetAttribute("name")) + "</option>");
						ascx.AppendLine("</select><br />");
					}
					ascx.AppendLine("</fieldset>");
				}
			}
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, fileBase + ".ascx"), ascx.ToString());
			File.WriteAllText(Path.Combine(folder, fileBase + ".ascx.cs"),
				"// Generated user control of the agency.\npublic partial class " + className + " : System.Web.UI.UserControl\n{\n}\n");
		}

		private static string Html(string text) { return HttpUtility.HtmlEncode(text); }
	}
}
