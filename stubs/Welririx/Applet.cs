// Stand-in for the platform's applet model (Welririx.UI.Web, Welririx.UI.Web.Events): applets,
// their contexts, commands and page items. The runtime that drives them is in Runtime.cs.
using System;
using System.Collections.Generic;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Application;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	public interface IWelririxPage { }

	public class VisualContext : Context
	{
		public Welririx.UI.Web.Controls.Page Page { get; set; }
		public string AppletName { get; private set; }

		public VisualContext(object parent, Welririx.UI.Web.Controls.Page page, object view, object window, string applet)
		{
			Page = page;
			AppletName = applet;
			CurrentUser = new AccessUser();
		}
	}

	/// <summary>Names a platform applet whose method is called through CallChildApplet.</summary>
	public class VisualDelegate
	{
		public string Applet { get; private set; }
		public VisualDelegate(string view, string applet, object context) { Applet = applet; }
	}

	public class CmdRenderScript
	{
		public string Script { get; private set; }
		public CmdRenderScript(string script) { Script = script; }
	}

	public class CmdAddTreeNode
	{
		public string TreeId { get; private set; }
		public string ParentId { get; private set; }
		public Welririx.UI.Web.Controls.TreeNodeWeb Node { get; private set; }

		public CmdAddTreeNode(string treeId, string parentId, Welririx.UI.Web.Controls.TreeNodeWeb node)
		{
			TreeId = treeId;
			ParentId = parentId;
			Node = node;
		}
	}

	public class CmdShowMessageBox
	{
		public enum MessageBoxType { Warning }
		public enum MessageBoxButton { OK, OKCancel }
	}

	/// <summary>A page of a pages applet and the business objects (key, component moniker) shown on it.</summary>
	[Serializable]
	public class BusObjPageItem
	{
		public string PageTitle { get; set; }
		public Dictionary<string, string> BusinessObjects = new Dictionary<string, string>();
		public Dictionary<string, bool> CanLink = new Dictionary<string, bool>();
		public string[] SharedBy { get; set; }
	}

	internal class AppletWindow
	{
		public string Url, Title;
		public bool Loaded;
	}

	public abstract class VisualApplet
	{
		internal readonly Dictionary<string, object> State = new Dictionary<string, object>();
		internal readonly Dictionary<string, object> Controls = new Dictionary<string, object>();
		internal readonly List<AppletWindow> Windows = new List<AppletWindow>();
		internal VisualApplet Caller;
		internal EventDelegate CloseDelegate;
		internal bool Closed;

		public VisualContext VContext { get; internal set; }
		public Welririx.UI.Web.Controls.Page Page { get; internal set; }
		public IAccessUser CurrentUser { get { return VContext.CurrentUser; } }
		protected string PagePath { get { return AgencyRuntime.AppPath; } }
		protected internal virtual string PageUrl { get { return null; } }

		public virtual Result InitView(object arg) { return Result.Success; }
		protected internal virtual Result InitialLoad() { return Result.Success; }
		protected internal virtual Result SetDefaultValues() { return Result.Success; }
		protected internal virtual void SaveStateSettings(bool final) { }
		protected internal virtual Result RetrieveStateSettings() { return Result.Success; }
		protected internal virtual void CleanUpStateSettings() { }

		protected void SaveStateValue(string key, object value) { State[key] = value; }
		protected object GetStateValue(string key) { object v; return State.TryGetValue(key, out v) ? v : null; }
		protected void ClearStateValue(string key) { State.Remove(key); }

		protected object GetControlValue(string id) { return AgencyRuntime.Current.GetControlValue(this, id); }
		protected void SetControlValue(string id, object value) { AgencyRuntime.Current.SetControlValue(this, id, value); }
		protected Control FindControl(string id) { return Page == null ? null : Page.FindControl(id); }

		protected IComponent NewComponent(string type) { return ServerApplication.NewComponent(type, null, CurrentUser); }

		/// <summary>Replaces the view of this applet's top window; an applet with no window shows it in the caller's place.</summary>
		protected Result SetViewPage(string url)
		{
			if (Windows.Count == 0)
				return OpenModalWindow(url, 0, 0, Caller != null && Caller.Windows.Count > 0 ? Caller.Windows[Caller.Windows.Count - 1].Title : "");
			Windows[Windows.Count - 1].Url = url;
			Windows[Windows.Count - 1].Loaded = false;
			return Result.Success;
		}

		protected Result OpenWindow(string url, int width, int height) { return OpenModalWindow(url, width, height, ""); }

		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			Windows.Add(new AppletWindow { Url = url, Title = title });
			return Result.Success;
		}

		protected Result CloseModalView() { return CloseModalView(true, null); }
		protected Result CloseModalView(bool ok) { return CloseModalView(ok, null); }
		protected Result CloseView() { return CloseModalView(true, null); }

		/// <summary>Closes the top window; the applet closes with the values when it was its last.</summary>
		protected Result CloseModalView(bool ok, params object[] values)
		{
			if (Windows.Count > 0) Windows.RemoveAt(Windows.Count - 1);
			if (Windows.Count == 0) AgencyRuntime.Current.Close(this, ok, values);
			return Result.Success;
		}

		/// <summary>Closes the top window, then calls the named method of this applet.</summary>
		protected Result CloseModalView(string method)
		{
			CloseModalView(true, null);
			return (Result)GetType().GetMethod(method).Invoke(this, null);
		}

		protected Result CloseApplet(bool ok, params object[] values)
		{
			AgencyRuntime.Current.Close(this, ok, values);
			return Result.Success;
		}

		protected Result CallChildApplet(string applet, EventDelegate closeDelegate, params object[] args)
		{
			return AgencyRuntime.Current.CallChildApplet(this, applet, closeDelegate, args);
		}

		protected Result CallChildApplet(VisualDelegate target, string method, params object[] args)
		{
			AgencyRuntime.Current.Record(target.Applet + "." + method, args);
			return Result.Success;
		}

		protected Result OpenMessageBox(string text) { return AgencyRuntime.Current.MessageBox(this, text, null, null); }
		protected Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type) { return AgencyRuntime.Current.MessageBox(this, text, type.ToString(), null); }

		protected Result OpenMessageBox(string text, EventDelegate answer, CmdShowMessageBox.MessageBoxButton buttons)
		{
			return AgencyRuntime.Current.MessageBox(this, text, buttons.ToString(), answer);
		}

		/// <summary>Loads the user control at path into the container control of the page.</summary>
		protected Result SwapView(string containerId, string path)
		{
			try
			{
				Page.FindControl(containerId).Controls.Add(Page.LoadControl(path));
				return Result.Success;
			}
			catch (Exception e)
			{
				return new Result(90001, ResultSeverity.Error, "Unable to load " + path, e);
			}
		}

		protected bool ValidatePageControls()
		{
			Page.Validate();
			return Page.IsValid;
		}

		/// <summary>The applet that the context names: the project's own, or a stand-in that carries a platform applet's name.</summary>
		public static Result GetAppletInstance(out VisualApplet applet, VisualContext context, bool register)
		{
			applet = null;
			if (string.IsNullOrEmpty(context.AppletName))
				return new Result(90002, ResultSeverity.Error, "No applet named");
			Type type = AgencyRuntime.FindAppletType(context.AppletName);
			applet = type != null ? (VisualApplet)Activator.CreateInstance(type) : new PlatformApplet(context.AppletName);
			applet.VContext = context;
			return Result.Success;
		}
	}

	public abstract class ChildVisualApplet : VisualApplet { }

	/// <summary>One of the platform's own applets, known by its name only.</summary>
	internal class PlatformApplet : VisualApplet
	{
		private readonly string m_Name;
		public PlatformApplet(string name) { m_Name = name; }
		public override string ToString() { return m_Name; }
	}
}
