// Stand-in for the platform's applet runtime (Welririx.Core.Application): it runs the module in an
// ASP.NET application domain at "/Agency", one request through HttpRuntime for each user action,
// and keeps the stack of open applets, their windows, state and control stores.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using Mono.Data.Sqlite;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Utils;
using Page = Welririx.UI.Web.Controls.Page;

namespace Welririx.UI.Web.Utils
{
	/// <summary>One request of the runtime: the page's output goes to a writer, and Done is set at its end.</summary>
	internal class WorkerRequest : SimpleWorkerRequest
	{
		public readonly ManualResetEvent Done = new ManualResetEvent(false);
		public int Status;
		public WorkerRequest(string page, TextWriter output) : base(page, "", output) { }
		public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; base.SendStatus(statusCode, statusDescription); }
		public override void EndOfRequest() { base.EndOfRequest(); Done.Set(); }
	}
}

namespace Welririx.Core.Application
{
	public class AgencyRuntime : MarshalByRefObject
	{
		public const string AppPath = "/Agency";
		internal static AgencyRuntime Current;

		private class PlatformCall
		{
			public string Name;
			public object[] Args;
			public EventDelegate Delegate;
			public VisualApplet Caller;
		}

		private class Box
		{
			public string Text, Buttons;
			public EventDelegate Answer;
			public VisualApplet Owner;
		}

		private readonly List<VisualApplet> m_Applets = new List<VisualApplet>();
		private readonly List<PlatformCall> m_Platform = new List<PlatformCall>();
		private readonly List<string> m_Output = new List<string>();
		private readonly List<string> m_Controls = new List<string>();
		private readonly List<string> m_Handlers = new List<string>();
		private Box m_Box;
		private Result m_Last = Result.Success;
		private string m_Html = "";
		private Action<VisualApplet> m_Action;
		private VisualApplet m_Bound;
		private AppletWindow m_Rendered;

		public AgencyRuntime() { Current = this; }

		public override object InitializeLifetimeService() { return null; }

		/// <summary>Starts the ASP.NET application domain over the web root and gives its runtime.</summary>
		public static AgencyRuntime Create(string webRoot)
		{
			return (AgencyRuntime)ApplicationHost.CreateApplicationHost(typeof(AgencyRuntime), AppPath, Path.GetFullPath(webRoot));
		}

		/// <summary>Creates the METADATA database (schema and these rows) and the agency configuration when they are missing.</summary>
		public void Prepare(string dataSql, string configXml) { CreateData(dataSql, configXml); }

		public static void CreateData(string dataSql, string configXml)
		{
			string db = new DataProvider().DatabaseFile;
			if (!File.Exists(db))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(db));
				string schema = Path.Combine(Path.GetDirectoryName(new Uri(typeof(AgencyRuntime).Assembly.CodeBase).LocalPath), "MetaData.sql");
				using (SqliteConnection cn = new SqliteConnection("Data Source=" + db))
				{
					cn.Open();
					new SqliteCommand(File.ReadAllText(schema) + dataSql, cn).ExecuteNonQuery();
				}
			}
			string config = ServerApplication.MapPath(ServerApplication.Setting("AgencyConfigFile"));
			if (!File.Exists(config))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(config));
				File.WriteAllText(config, configXml);
			}
		}

		internal static Type FindAppletType(string name)
		{
			foreach (string dll in Directory.GetFiles(HttpRuntime.BinDirectory ?? ServerApplication.WebRoot, "*.dll"))
			{
				Assembly a = Assembly.Load(AssemblyName.GetAssemblyName(dll));
				Type t = a == typeof(VisualApplet).Assembly ? null : a.GetType(name);
				if (t != null && typeof(VisualApplet).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		#region What the user does

		public void Start(string type, object[] args)
		{
			Command(() =>
			{
				Type t = FindAppletType(type);
				if (t == null) throw new ArgumentException("No applet " + type);
				VisualApplet applet = (VisualApplet)Activator.CreateInstance(t);
				applet.VContext = new VisualContext(null, null, null, null, type);
				Show("InitView", Push(applet, args));
			});
		}

		public void Set(string id, string text)
		{
			Command(() => Top().Controls[id] = text);
		}

		public void Select(string gridId, int[] rows)
		{
			Command(() =>
			{
				GridState state = (GridState)ControlState(Top(), gridId, typeof(GridState));
				state.SelectedRows.Clear();
				foreach (int row in rows) state.SelectedRows.Add(state.Rows[row]);
			});
		}

		public void Node(string treeId, string nodeId)
		{
			Command(() =>
			{
				((TreeSelectionState)ControlState(Top(), treeId, typeof(TreeSelectionState))).ActionNodeId = nodeId;
				Handler(m_Controls.Where(c => c.StartsWith(treeId + " ")).Select(c => c.Substring(c.IndexOf("-> ") + 3)).FirstOrDefault());
			});
		}

		public void Click(string handler)
		{
			Command(() => Handler(handler));
		}

		public void Answer(string button)
		{
			Command(() =>
			{
				Box box = m_Box;
				if (box == null) throw new InvalidOperationException("No message box is open");
				m_Box = null;
				if (box.Answer != null) Request(a => Show("answer", On(box.Owner, () => box.Answer(button))));
			});
		}

		/// <summary>Closes the open platform applet with these values.</summary>
		public void Return(object[] values)
		{
			Command(() =>
			{
				if (m_Platform.Count == 0) throw new InvalidOperationException("No platform applet is open");
				PlatformCall call = m_Platform[m_Platform.Count - 1];
				m_Platform.Remove(call);
				if (call.Delegate != null) Request(a => Show("close " + call.Name, On(call.Caller, () => call.Delegate(values))));
			});
		}

		public string Html() { return m_Html; }

		public Result LastResult { get { return m_Last; } }

		#endregion

		#region Requests

		private void Command(Action action)
		{
			m_Output.Clear();
			m_Last = Result.Success;
			try
			{
				action();
				for (int i = 0; i < 10; i++)
				{
					VisualApplet top = Top(false);
					AppletWindow window = top == null ? null : top.Windows[top.Windows.Count - 1];
					if (window == null || window.Loaded && window == m_Rendered) break;
					Request(window.Loaded ? a => { } : (Action<VisualApplet>)null);
				}
			}
			catch (Exception e)
			{
				Show("error", new Result(90000, ResultSeverity.Error, e.Message, e));
			}
		}

		private void Handler(string handler)
		{
			if (handler == null || !m_Handlers.Contains(handler)) throw new InvalidOperationException("No button of this view calls " + handler);
			Request(a => Show(handler, (Result)a.GetType().GetMethod(handler, Type.EmptyTypes).Invoke(a, null)));
		}

		private VisualApplet Top(bool required = true)
		{
			VisualApplet top = m_Applets.LastOrDefault(a => a.Windows.Count > 0);
			if (top == null && required) throw new InvalidOperationException("No applet is open");
			return top;
		}

		/// <summary>One request for the top window's view; with no action it is the view's first load.</summary>
		private void Request(Action<VisualApplet> action)
		{
			VisualApplet top = Top();
			AppletWindow window = top.Windows[top.Windows.Count - 1];
			string url = window.Url;
			m_Action = action;
			StringWriter output = new StringWriter();
			WorkerRequest worker = new WorkerRequest(url.StartsWith(AppPath + "/") ? url.Substring(AppPath.Length + 1) : url.TrimStart('/'), output);
			HttpRuntime.ProcessRequest(worker);
			worker.Done.WaitOne();
			m_Html = output.ToString();
			m_Rendered = window;
			if (worker.Status >= 400) Show("HTTP " + worker.Status, new Result(90000 + worker.Status, ResultSeverity.Error, Regex.Match(m_Html, "<title>(.*?)</title>", RegexOptions.Singleline).Groups[1].Value));
			if (action == null && window.Url == url) window.Loaded = true;
		}

		internal void BeginRequest(Page page)
		{
			m_Bound = Top();
			m_Bound.Page = page;
			m_Bound.VContext.Page = page;
			foreach (KeyValuePair<string, object> value in m_Bound.Controls)
			{
				if (value.Value is GridState) HttpContext.Current.Session[((GridState)value.Value).GetGridStateSessionKey()] = value.Value;
				string id = value.Key.StartsWith(page.Request.Path + "#") ? value.Key.Substring(page.Request.Path.Length + 1) : value.Key;
				Control c = page.FindControl(id);
				if (c != null && c.ID == id && (c is Label) == (id != value.Key)) SetValue(c, value.Value);
			}
		}

		internal void RunRequest(Page page)
		{
			VisualApplet applet = m_Bound;
			Result r = applet.RetrieveStateSettings();
			Show("RetrieveStateSettings", r);
			if (m_Action == null)
			{
				applet.Windows[applet.Windows.Count - 1].Loaded = true;
				Show("InitialLoad", applet.InitialLoad());
			}
			else if (r.IsSuccess)
			{
				m_Action(applet);
			}
			if (!applet.Closed) applet.SaveStateSettings(false);
		}

		internal void EndRequest(Page page)
		{
			m_Controls.Clear();
			m_Handlers.Clear();
			foreach (Control c in All(page))
			{
				string value;
				if (!c.Visible || !Describe(c, out value)) continue;
				if (IsValue(c)) m_Bound.Controls[(c is Label ? page.Request.Path + "#" : "") + c.ID] = Value(c);
				m_Controls.Add((c.ID ?? "button") + " (" + c.GetType().Name + ")" + value);
				string handler = c is Welririx.UI.Web.Controls.Button ? ((Welririx.UI.Web.Controls.Button)c).Handler : c is Tree ? ((Tree)c).Handler : null;
				if (handler != null) m_Handlers.Add(handler);
			}
		}

		internal void PageError(Exception e)
		{
			Show("error", new Result(90000, ResultSeverity.Error, e.Message, e));
		}

		private static IEnumerable<Control> All(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control child in All(c)) yield return child;
			}
		}

		#endregion

		#region Controls

		/// <summary>A control whose value is text: an edit box, label, radio list or drop-down.</summary>
		private static bool IsValue(Control c)
		{
			return c is EditBox || c is Label || c is RadioButtonArray || c is DropDownBox;
		}

		private static object Value(Control c)
		{
			if (c is EditBox) return ((EditBox)c).Text;
			if (c is Label) return ((Label)c).Text;
			if (c is RadioButtonArray) return ((RadioButtonArray)c).Value;
			if (c is DropDownBox) return ((DropDownBox)c).SelectedValue;
			return null;
		}

		private static void SetValue(Control c, object value)
		{
			if (c is EditBox) ((EditBox)c).Text = (string)value;
			else if (c is Label) ((Label)c).Text = (string)value;
			else if (c is RadioButtonArray) ((RadioButtonArray)c).Value = (string)value;
			else if (c is DropDownBox && ((DropDownBox)c).Items.FindByValue((string)value ?? "") != null) ((DropDownBox)c).SelectedValue = (string)value;
		}

		private static bool Describe(Control c, out string text)
		{
			text = null;
			if (c.ID == null && !(c is Welririx.UI.Web.Controls.Button)) return false;
			if (IsValue(c)) text = " = " + Value(c);
			else if (c is Welririx.UI.Web.Controls.Button) text = " \"" + ((Welririx.UI.Web.Controls.Button)c).Text + "\" -> " + ((Welririx.UI.Web.Controls.Button)c).Handler;
			else if (c is Tree) text = " -> " + ((Tree)c).Handler;
			else if (c is UserControlContainer) text = c.Controls.Count == 1 && c.Controls[0] is UserControl ? " shows " + ((UserControl)c.Controls[0]).AppRelativeVirtualPath : "";
			else if (c is Grid) text = "";
			return text != null;
		}

		internal object ControlState(string id, Type type) { return ControlState(m_Bound, id, type); }

		private static object ControlState(VisualApplet applet, string id, Type type)
		{
			object state;
			if (!applet.Controls.TryGetValue(id, out state) || !type.IsInstanceOfType(state))
			{
				state = applet.Controls[id] = Activator.CreateInstance(type, id);
				if (state is GridState && HttpContext.Current != null && HttpContext.Current.Session != null)
					HttpContext.Current.Session[((GridState)state).GetGridStateSessionKey()] = state;
			}
			return state;
		}

		internal object GetControlValue(VisualApplet applet, string id)
		{
			Control c = applet.Page == null || applet != m_Bound ? null : applet.Page.FindControl(id);
			if (c is Grid) return ControlState(applet, id, typeof(GridState));
			if (c is Tree) return ControlState(applet, id, typeof(TreeSelectionState));
			if (c != null && IsValue(c)) return Value(c);
			object value;
			return applet.Controls.TryGetValue(id, out value) ? value : null;
		}

		internal void SetControlValue(VisualApplet applet, string id, object value)
		{
			applet.Controls[id] = value;
			Control c = applet.Page == null || applet != m_Bound ? null : applet.Page.FindControl(id);
			if (c != null) SetValue(c, value);
		}

		internal Result AddCommand(Page page, object command)
		{
			if (command is CmdRenderScript)
			{
				string script = ((CmdRenderScript)command).Script;
				page.ClientScript.RegisterStartupScript(typeof(AgencyRuntime), script, script, true);
				m_Output.Add("script: " + script);
			}
			else if (command is CmdAddTreeNode)
			{
				CmdAddTreeNode add = (CmdAddTreeNode)command;
				add.Node.ParentId = add.ParentId;
				((TreeSelectionState)ControlState(m_Bound, add.TreeId, typeof(TreeSelectionState))).Nodes.Add(add.Node);
				m_Output.Add("tree node added: " + add.TreeId + "/" + add.ParentId + ": " + add.Node.ID + " " + add.Node.Text);
			}
			return Result.Success;
		}

		#endregion

		#region Applets

		/// <summary>Runs the InitView that fits the arguments (count and types); the applet is pushed when it succeeds.</summary>
		private Result Push(VisualApplet applet, object[] args)
		{
			args = args ?? new object[0];
			MethodInfo best = null;
			int bestScore = -1;
			foreach (MethodInfo m in applet.GetType().GetMethods().Where(m => m.Name == "InitView"))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length) continue;
				int score = 0;
				for (int i = 0; i < ps.Length && score >= 0; i++)
				{
					if (args[i] == null) score = ps[i].ParameterType.IsValueType ? -1 : score;
					else if (args[i].GetType() == ps[i].ParameterType) score += 2;
					else score = ps[i].ParameterType.IsInstanceOfType(args[i]) ? score + 1 : -1;
				}
				if (score > bestScore) { best = m; bestScore = score; }
			}
			if (best == null) return new Result(90003, ResultSeverity.Error, "No InitView of " + applet.GetType().Name + " takes these arguments");
			Result r;
			try { r = (Result)best.Invoke(applet, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
			if (r.IsSuccess)
			{
				m_Applets.Add(applet);
				applet.SaveStateSettings(false);
			}
			return r;
		}

		internal Result CallChildApplet(VisualApplet caller, string name, EventDelegate closeDelegate, object[] args)
		{
			Type t = FindAppletType(name);
			if (t == null)
			{
				Record("open " + name, args);
				m_Platform.Add(new PlatformCall { Name = name, Args = args, Delegate = closeDelegate, Caller = caller });
				return Result.Success;
			}
			VisualApplet child = (VisualApplet)Activator.CreateInstance(t);
			child.Caller = caller;
			child.CloseDelegate = closeDelegate;
			child.Page = caller.Page;
			child.VContext = new VisualContext(null, caller.Page, null, null, name);
			child.VContext.CurrentUser = caller.CurrentUser;
			return Push(child, args);
		}

		/// <summary>Closes the applet: its state is saved and cleaned up, and its caller gets the values (null when closed with false).</summary>
		internal void Close(VisualApplet applet, bool ok, object[] values)
		{
			if (applet.Closed) return;
			applet.Closed = true;
			applet.SaveStateSettings(true);
			applet.CleanUpStateSettings();
			m_Applets.Remove(applet);
			object[] result = ok ? values ?? new object[0] : null;
			m_Output.Add("closed " + applet.GetType().Name + ": " + (result == null ? "null" : Text(result)));
			if (applet.Caller != null && applet.CloseDelegate != null)
				Show("close delegate", On(applet.Caller, () => applet.CloseDelegate(result)));
		}

		/// <summary>Calls fn on an applet whose state may not be the one of this request.</summary>
		private Result On(VisualApplet applet, Func<Result> fn)
		{
			if (applet == m_Bound) return fn();
			Result r = applet.RetrieveStateSettings();
			if (r.IsSuccess) r = fn();
			if (!applet.Closed) applet.SaveStateSettings(false);
			return r;
		}

		internal void Record(string call, object[] args)
		{
			m_Output.Add("platform: " + call + "(" + Text(args) + ")");
		}

		internal Result MessageBox(VisualApplet owner, string text, string buttons, EventDelegate answer)
		{
			m_Output.Add("message" + (buttons == null ? "" : " [" + buttons + "]") + ": " + text);
			if (answer != null) m_Box = new Box { Text = text, Buttons = buttons, Answer = answer, Owner = owner };
			return Result.Success;
		}

		private void Show(string step, Result r)
		{
			if (r == null) return;
			m_Last = r;
			if (!r.IsSuccess || r.IsNoDataFound) m_Output.Add(step + ": " + r);
		}

		private static string Text(object[] values)
		{
			return values == null ? "" : string.Join(", ", values.Select(v => v == null ? "null" : v is string ? "\"" + v + "\"" : v.ToString()));
		}

		#endregion

		/// <summary>What the user sees now: open applets, the view and its controls, messages, platform calls and the last Result.</summary>
		public string Describe()
		{
			StringBuilder s = new StringBuilder();
			s.AppendLine("applets: " + string.Join(" > ", m_Applets.Select(a => a.GetType().Name)));
			VisualApplet top = Top(false);
			if (top != null)
			{
				AppletWindow w = top.Windows[top.Windows.Count - 1];
				s.AppendLine("view: " + w.Url + " \"" + w.Title + "\"");
				foreach (string c in m_Controls)
				{
					string id = c.Substring(0, c.IndexOf(' '));
					object value;
					top.Controls.TryGetValue(id, out value);
					s.AppendLine("  " + (value is string ? c.Substring(0, c.IndexOf(" = ") + 3) + value : c));
					if (value is GridState)
					{
						GridState g = (GridState)value;
						for (int i = 0; i < g.Rows.Count; i++)
							s.AppendLine("    " + i + (g.SelectedRows.Contains(g.Rows[i]) ? " [x] " : " [ ] ") + Text(g.Rows[i].Values));
					}
					if (value is TreeSelectionState)
						foreach (TreeNodeWeb n in ((TreeSelectionState)value).Nodes)
							s.AppendLine("    node " + n.ID + ": " + n.Text + (n.ID == ((TreeSelectionState)value).ActionNodeId ? " (clicked)" : ""));
				}
			}
			foreach (string line in m_Output) s.AppendLine(line);
			if (m_Box != null) s.AppendLine("message box open [" + m_Box.Buttons + "]: " + m_Box.Text);
			foreach (PlatformCall p in m_Platform) s.AppendLine("open platform applet: " + p.Name + "(" + Text(p.Args) + ")");
			s.AppendLine("result: " + m_Last);
			return s.ToString();
		}
	}
}
