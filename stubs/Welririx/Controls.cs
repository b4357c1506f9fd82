// Stand-in for the platform's web controls (Welririx.UI.Web.Controls): plain subclasses of
// System.Web.UI controls. Their values live in the applet's control store (see Runtime.cs).
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Application;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A page of an applet: binds to the top applet of the runtime for each request.</summary>
	public class Page : System.Web.UI.Page, IWelririxPage
	{
		public string HeaderTitle { get; set; }
		public bool HasHeader { get; set; }
		public bool HasMenu { get; set; }

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			AgencyRuntime.Current.BeginRequest(this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			AgencyRuntime.Current.RunRequest(this);
		}

		protected override void OnError(EventArgs e)
		{
			AgencyRuntime.Current.PageError(Server.GetLastError());
			base.OnError(e);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			AgencyRuntime.Current.EndRequest(this);
			base.Render(writer);
		}

		/// <summary>Runs a command on the page: a script is written into it, a tree node is added to its tree.</summary>
		public Result AddCommand(object command)
		{
			return AgencyRuntime.Current.AddCommand(this, command);
		}
	}

	public class Label : System.Web.UI.WebControls.Label { }
	public class EditBox : System.Web.UI.WebControls.TextBox { }
	public class NavigationBar : System.Web.UI.WebControls.Panel { }
	public class SubProcessBox : System.Web.UI.WebControls.Panel { }
	public class GroupBox : System.Web.UI.WebControls.Panel { }
	public class TextTemplate : System.Web.UI.WebControls.Literal { }
	public class Splitter : System.Web.UI.WebControls.Panel { }
	public class UserControlContainer : System.Web.UI.WebControls.PlaceHolder { }
	public class GridColumn : System.Web.UI.WebControls.Literal { }

	/// <summary>A button bound to the handler of the applet that a click calls.</summary>
	public class Button : System.Web.UI.WebControls.Button
	{
		public string Handler { get; set; }
	}

	public class DropDownBox : System.Web.UI.WebControls.DropDownList { }

	public class RadioButtonArray : System.Web.UI.WebControls.RadioButtonList
	{
		public string Value
		{
			get { return SelectedItem == null ? null : SelectedValue; }
			set { ClearSelection(); if (Items.FindByValue(value ?? "") != null) SelectedValue = value; }
		}
	}

	/// <summary>A grid: its rows and selection are the GridState of the control store.</summary>
	public class Grid : System.Web.UI.WebControls.WebControl
	{
		public GridState State { get { return (GridState)AgencyRuntime.Current.ControlState(ID, typeof(GridState)); } }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			GridState state = State;
			writer.Write("<table>");
			foreach (GridState.GridRow row in state.Rows)
			{
				writer.Write("<tr><td>" + (state.SelectedRows.Contains(row) ? "[x]" : "[ ]") + "</td>");
				foreach (object value in row.Values)
					writer.Write("<td>" + HttpUtility.HtmlEncode(Convert.ToString(value)) + "</td>");
				writer.Write("</tr>");
			}
			writer.Write("</table>");
		}
	}

	[Serializable]
	public class GridState
	{
		[Serializable]
		public class GridRow
		{
			internal string[] Names;
			internal object[] Values;

			[Serializable]
			public class Cell
			{
				public object Value { get; set; }
			}

			public class CellCollection
			{
				private readonly GridRow m_Row;
				internal CellCollection(GridRow row) { m_Row = row; }
				public Cell this[int index] { get { return new Cell { Value = m_Row.Values[index] }; } }
				public Cell this[string name] { get { return this[Array.IndexOf(m_Row.Names, name)]; } }
			}

			public CellCollection Cells { get { return new CellCollection(this); } }
		}

		/// <summary>Rows sent to the grid: AppendRows adds them, after clearing the grid when ClearFirst is set.</summary>
		[Serializable]
		public class Command
		{
			private readonly GridState m_State;
			public bool ClearFirst { get; set; }
			internal Command(GridState state) { m_State = state; }

			public void AppendRows(DataTable table)
			{
				if (ClearFirst) m_State.ClearData();
				m_State.AddData(table);
			}
		}

		internal string GridId;
		public readonly List<GridRow> Rows = new List<GridRow>();
		public List<GridRow> SelectedRows { get; private set; }
		public Command GridCommand { get; private set; }

		public GridState(string gridId)
		{
			GridId = gridId;
			SelectedRows = new List<GridRow>();
			GridCommand = new Command(this);
		}

		public void ClearData()
		{
			Rows.Clear();
			SelectedRows.Clear();
		}

		public void AddData(DataTable table)
		{
			string[] names = new string[table.Columns.Count];
			for (int i = 0; i < names.Length; i++) names[i] = table.Columns[i].ColumnName;
			foreach (DataRow r in table.Rows)
				Rows.Add(new GridRow { Names = names, Values = r.ItemArray });
		}

		public void ClearSelections() { SelectedRows.Clear(); }

		/// <summary>The key of this state in the request's session.</summary>
		public string GetGridStateSessionKey() { return "GridState_" + GridId; }
	}

	[Serializable]
	public class TreeNodeWeb
	{
		public string ID { get; set; }
		public string Text { get; set; }
		public bool MightHaveChildren { get; set; }
		public string IconUrl { get; set; }
		public bool IsSortedByText { get; set; }
		internal string ParentId;

		public TreeNodeWeb(string id, string text)
		{
			ID = id;
			Text = text;
		}
	}

	/// <summary>The tree's nodes and the node last clicked.</summary>
	[Serializable]
	public class TreeSelectionState
	{
		public string ActionNodeId { get; set; } = "";
		public readonly List<TreeNodeWeb> Nodes = new List<TreeNodeWeb>();
		public TreeNodeWeb RootNode = new TreeNodeWeb("Root", "");
		public bool ShowRootNode = true;
		public TreeSelectionState(string treeId) { }
	}

	/// <summary>A tree: a click on a node sets ActionNodeId and calls the applet's Handler.</summary>
	public class Tree : System.Web.UI.WebControls.WebControl
	{
		public string Handler { get; set; }
		internal TreeSelectionState State { get { return (TreeSelectionState)AgencyRuntime.Current.ControlState(ID, typeof(TreeSelectionState)); } }
		public bool ShowRootNode { get { return State.ShowRootNode; } set { State.ShowRootNode = value; } }
		public TreeNodeWeb RootNode { get { return State.RootNode; } }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			List<TreeNodeWeb> nodes = new List<TreeNodeWeb>(State.Nodes);
			if (RootNode.IsSortedByText) nodes.Sort((a, b) => string.Compare(a.Text, b.Text, StringComparison.Ordinal));
			writer.Write("<ul>");
			foreach (TreeNodeWeb node in nodes)
				writer.Write("<li id=\"" + HttpUtility.HtmlAttributeEncode(node.ID) + "\">" + HttpUtility.HtmlEncode(node.Text) + "</li>");
			writer.Write("</ul>");
		}
	}
}
