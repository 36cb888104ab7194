// Stand-in for the maker's web controls: the ones that the refund screens' markup and applets
// use, each rendering plain HTML. Clicks post the page back with the "__event" field naming the
// control, and the shell (AppletHostPage) hands them to the applet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A control whose value the applet keeps between requests.</summary>
	public interface IValueControl
	{
		object Value { get; set; }
	}

	/// <summary>A control that raises an applet event when it posts the page back.</summary>
	public interface IEventSource
	{
		Result Raise(Applet applet, string argument);
	}

	public enum DataType { TEXT, NUMBER }

	public class EditBox : TextBox, IValueControl
	{
		public enum TextFormats { Text, Integer, Currency, Date }

		public TextFormats Format { get; set; }
		/// <summary>The data field that a search compares the text with.</summary>
		public string Bind { get; set; }

		public object Value
		{
			get { return Text; }
			set { Text = Converter.CastToString(value); }
		}

		internal Result Validate()
		{
			DateTime date;
			if (Format != TextFormats.Date || Text.IsNullOrWhitespace() || DateTime.TryParse(Text, out date)) return Result.Success;
			return new Result(this, 0, ResultSeverity.Error, "'" + Text + "' is not a date.");
		}
	}

	public class DropDownBox : DropDownList, IValueControl
	{
		public object Value
		{
			get { return SelectedValue; }
			set { SelectedIndex = Items.IndexOf(Items.FindByValue(Converter.CastToString(value))); }
		}
	}

	public class Button : WebControl, IEventSource
	{
		public Button() : base(HtmlTextWriterTag.Button) { }

		public string Text { get; set; }
		/// <summary>The applet's method that a click runs.</summary>
		public string Method { get; set; }
		public string OnClientClick { get; set; }
		/// <summary>Whether the edit boxes of the page must hold valid text before the click runs.</summary>
		public bool ValidatesPageControls { get; set; }

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			writer.AddAttribute("type", "submit");
			writer.AddAttribute("name", AppletHostPage.EventField);
			writer.AddAttribute("value", UniqueID);
			if (OnClientClick != null) writer.AddAttribute("onclick", OnClientClick);
		}

		protected override void RenderContents(HtmlTextWriter writer) { writer.WriteEncodedText(Text ?? ""); }

		public Result Raise(Applet applet, string argument)
		{
			Result result = Result.Success;
			if (ValidatesPageControls)
			{
				foreach (EditBox box in AppletHostPage.All(Page).OfType<EditBox>()) result += box.Validate();
			}
			return result.IsSuccess ? applet.Invoke(Method) : result;
		}
	}

	public class GroupArea : Control
	{
		public string Title { get; set; }
		/// <summary>An image under the site's Images folder.</summary>
		public string IconUrl { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<fieldset id=\"{0}\"><legend>", ClientID);
			if (IconUrl != null) writer.Write("<img src=\"{0}\" alt=\"\" width=\"32\" height=\"32\"/> ", AppletHostPage.ImageUrl(IconUrl));
			writer.WriteEncodedText(Title ?? "");
			writer.Write("</legend>");
			RenderChildren(writer);
			writer.Write("</fieldset>");
		}
	}

	/// <summary>A search view's layout: its criteria and results, then the SearchDefaultNavBar.</summary>
	public class SearchGridLayout : Control
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Layouts.NavigationBar bar = new Layouts.NavigationBar { ID = "SearchDefaultNavBar" };
			bar.Controls.Add(new Button { ID = "SearchSearchButton", Text = "Search", Method = "PerformSearch" });
			bar.Controls.Add(new Button { ID = "SearchSelectButton", Text = "Select", Method = "OnSelect" });
			bar.Controls.Add(new Button { ID = "SearchPrintButton", Text = "Print", OnClientClick = "window.print(); return false;" });
			Controls.Add(bar);
		}
	}

	public class TabPane : Control
	{
		public string SelectedTab { get; set; }

		/// <summary>Renders a button for each tab page and the selected page's content.</summary>
		protected override void Render(HtmlTextWriter writer)
		{
			List<TabPage> pages = Controls.OfType<TabPage>().Where(p => p.Visible).ToList();
			TabPage selected = pages.FirstOrDefault(p => p.ID == SelectedTab) ?? pages.FirstOrDefault();
			writer.Write("<div class=\"tabs\" id=\"{0}\">", ClientID);
			foreach (TabPage tabPage in pages)
			{
				writer.Write("<button type=\"submit\" name=\"{0}\" value=\"{1}\" id=\"{2}\"{3}>{4}</button>", AppletHostPage.EventField,
					tabPage.UniqueID, tabPage.ClientID, tabPage == selected ? " class=\"selected\"" : "", HttpUtility.HtmlEncode(tabPage.Caption));
			}
			if (selected != null) selected.RenderControl(writer);
			writer.Write("</div>");
		}
	}

	public class TabPage : Control, IEventSource
	{
		public string Caption { get; set; }
		/// <summary>The applet's method that a click on the tab runs.</summary>
		public string Method { get; set; }

		public Result Raise(Applet applet, string argument)
		{
			((TabPane)Parent).SelectedTab = ID;
			applet.VContext.SourceID = Parent.ID;
			return applet.Invoke(Method);
		}
	}

	public class GridColumn : Control
	{
		public GridColumn() { }

		public GridColumn(string id, string caption, string bind)
		{
			ID = id;
			Caption = caption;
			Bind = bind;
		}

		public string Caption { get; set; }
		/// <summary>The data column, or the path within one item of a GridSubColumnBind; the
		/// column's ID when not set.</summary>
		public string Bind { get; set; }
		public string ToolTip { get; set; }
		public bool HideAlways { get; set; }
		public EditBox.TextFormats Format { get; set; }
		public int DecimalPlaces { get; set; }
		public Unit Width { get; set; }
		public DataType DataType { get; set; }
		/// <summary>The applet that a click on a value opens.</summary>
		public string Zoom { get; set; }
		/// <summary>The column whose value is the key that Zoom opens on; this column when not set.</summary>
		public string ZoomColumn { get; set; }

		internal string Text(object value)
		{
			if (value == null || value is DBNull) return "";
			if (Format == EditBox.TextFormats.Currency) return Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToCurrencyString(DecimalPlaces);
			if (Format == EditBox.TextFormats.Date) return Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToShortDateString();
			return Converter.CastToString(value);
		}
	}

	/// <summary>Columns whose rows are the items of the collection, named by Bind, of the
	/// applet's business component.</summary>
	public class GridSubColumnBind : GridColumn
	{
		public ControlCollection Columns { get { return Controls; } }
		public string PrimaryColumn { get; set; }
	}

	public class GridCell
	{
		public object Value { get; set; }
	}

	public class GridRow
	{
		public GridRow(DataRow row)
		{
			Cells = row.Table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => new GridCell { Value = row[c] });
		}

		/// <summary>The row's values by data column name.</summary>
		public Dictionary<string, GridCell> Cells { get; private set; }
	}

	/// <summary>A grid's data, in its default view's order, and the rows chosen in it.</summary>
	public class GridState
	{
		public DataTable Data { get; private set; }
		public List<int> Selected { get; set; } = new List<int>();

		public List<GridRow> SelectedRows
		{
			get { return Selected.Where(i => Data != null && i >= 0 && i < Data.DefaultView.Count).Select(i => new GridRow(Data.DefaultView[i].Row)).ToList(); }
		}

		public Result AddData(DataTable data)
		{
			Data = data;
			Selected.Clear();
			return Result.Success;
		}
	}

	public class Grid : Control, IValueControl, IEventSource
	{
		public GridState State { get; private set; } = new GridState();
		/// <summary>The table that a search fills the grid from.</summary>
		public string Bind { get; set; }
		/// <summary>Whether one row can be chosen.</summary>
		public bool Selectable { get; set; }
		public ControlCollection Columns { get { return Controls; } }

		public Result AddData(DataTable data) { return State.AddData(data); }

		object IValueControl.Value
		{
			get { return State; }
			set { State = (GridState)value; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (Selectable && Page.IsPostBack) State.Selected = (Page.Request.Form.GetValues(UniqueID) ?? new string[0]).Select(Converter.CastToInt).ToList();
		}

		private List<GridColumn> AllColumns()
		{
			return Controls.OfType<GridColumn>().SelectMany(c => c is GridSubColumnBind ? ((GridSubColumnBind)c).Columns.OfType<GridColumn>() : new[] { c }).ToList();
		}

		/// <summary>Each row as a function from a column to its value.</summary>
		private List<Func<GridColumn, object>> Rows()
		{
			List<Func<GridColumn, object>> rows = new List<Func<GridColumn, object>>();
			GridSubColumnBind items = Controls.OfType<GridSubColumnBind>().FirstOrDefault();
			if (items != null)
			{
				foreach (object item in Collection(items.Bind)) rows.Add(c => ItemValue(item, c.Bind));
			}
			else if (State.Data != null)
			{
				foreach (DataRowView row in State.Data.DefaultView)
					rows.Add(c => row.Row.Table.Columns.Contains(c.Bind ?? c.ID) ? row[c.Bind ?? c.ID] : null);
			}
			return rows;
		}

		private IEnumerable Collection(string name)
		{
			Applet applet = ((AppletHostPage)Page).Applet;
			foreach (object component in applet.CompList.Components)
			{
				System.Reflection.PropertyInfo property = component.GetType().GetProperty(name);
				if (property != null) return (IEnumerable)property.GetValue(component, null) ?? new object[0];
			}
			return new object[0];
		}

		/// <summary>The value at a path such as "RefundItem.Payment.PaymentKey", whose first part names the item.</summary>
		private static object ItemValue(object item, string path)
		{
			foreach (string name in path.Split('.').Skip(1))
			{
				System.Reflection.PropertyInfo property = item == null ? null : item.GetType().GetProperty(name);
				item = property == null ? null : property.GetValue(item, null);
			}
			return item;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			List<GridColumn> columns = AllColumns().Where(c => !c.HideAlways).ToList();
			List<Func<GridColumn, object>> rows = Rows();
			writer.Write("<table class=\"grid\" id=\"{0}\"><tr>{1}", ClientID, Selectable ? "<th></th>" : "");
			foreach (GridColumn column in columns)
			{
				writer.Write("<th id=\"{0}\" title=\"{1}\"{2}>{3}</th>", column.ClientID, HttpUtility.HtmlAttributeEncode(column.ToolTip),
					column.Width.IsEmpty ? "" : " style=\"width:" + column.Width + "\"", HttpUtility.HtmlEncode(column.Caption));
			}
			writer.Write("</tr>");
			for (int row = 0; row < rows.Count; row++)
			{
				writer.Write("<tr>");
				if (Selectable) writer.Write("<td><input type=\"radio\" name=\"{0}\" value=\"{1}\"{2}/></td>", UniqueID, row, State.Selected.Contains(row) ? " checked" : "");
				foreach (GridColumn column in columns)
				{
					string text = HttpUtility.HtmlEncode(column.Text(rows[row](column)));
					if (column.Zoom != null && text.Length > 0)
					{
						text = String.Format("<button type=\"submit\" class=\"zoom\" name=\"{0}\" value=\"{1}:{2}:{3}\">{4}</button>",
							AppletHostPage.EventField, UniqueID, column.ID, row, text);
					}
					writer.Write("<td{0}>{1}</td>", column.DataType == DataType.NUMBER ? " align=\"right\"" : "", text);
				}
				writer.Write("</tr>");
			}
			writer.Write("</table>");
		}

		/// <summary>A click on a zoom value, "column:row", opens the column's Zoom applet on it.</summary>
		public Result Raise(Applet applet, string argument)
		{
			string[] parts = (argument ?? "").Split(':');
			List<Func<GridColumn, object>> rows = Rows();
			GridColumn column = AllColumns().FirstOrDefault(c => c.ID == parts[0] && c.Zoom != null);
			int row = Converter.CastToInt(parts.Length > 1 ? parts[1] : null);
			if (column == null || row < 0 || row >= rows.Count) return new Result(this, 0, ResultSeverity.Error, "There is nothing to open there.");
			GridColumn keyColumn = AllColumns().FirstOrDefault(c => c.ID == column.ZoomColumn) ?? column;
			return applet.Zoom(column.Zoom, rows[row](keyColumn), rows.Select(r => r(keyColumn)).ToList());
		}
	}

	/// <summary>The page of an info viewer: its markup is the view, with Previous and Next above it.</summary>
	public class InfoViewerPage : AppletHostPage
	{
		protected override Control LoadView(Applet applet)
		{
			Form.Controls.AddAt(0, new Button { ID = "InfoPrevious", Text = "< Previous", Method = "InfoPrevious" });
			Form.Controls.AddAt(1, new Button { ID = "InfoNext", Text = "Next >", Method = "InfoNext" });
			return Form;
		}
	}
}

namespace Welririx.UI.Web.Layouts
{
	public class NavigationBar : Panel { }
}

namespace Welririx.UI.Web.Devices
{
	/// <summary>Adds text templates and labels to a parent control while the applet renders.</summary>
	public class DynamicGUI
	{
		private readonly Control m_defaultParent;
		private Control m_parent;

		public DynamicGUI(Control defaultParent) { m_defaultParent = m_parent = defaultParent; }

		public void SetToDefaultParent() { m_parent = m_defaultParent; }

		public void SetParent(string id) { m_parent = AppletHostPage.All(m_defaultParent).FirstOrDefault(c => c.ID == id) ?? m_defaultParent; }

		/// <summary>A line, width pixels wide, led by the bullet image, that shows its labels
		/// in template's {0}; on a line of its own when newLine is set.</summary>
		public Result AddTextTemplate(string id, string template, int width, bool newLine, string bulletImage)
		{
			m_parent.Controls.Add(new TextTemplate { ID = id, Template = template, Width = width, NewLine = newLine, BulletImage = bulletImage });
			return Result.Success;
		}

		public Result AddLabel(string id, string text) { return AddLabel(id, text, String.Empty, false); }

		/// <summary>A label; a multi-line one keeps the text's line breaks.</summary>
		public Result AddLabel(string id, string text, string cssClass, bool multiLine)
		{
			string html = HttpUtility.HtmlEncode(text);
			m_parent.Controls.Add(new Label { ID = id, CssClass = cssClass, Text = multiLine ? html.Replace("\n", "<br/>") : html });
			return Result.Success;
		}

		private class TextTemplate : Control
		{
			public string Template, BulletImage;
			public int Width;
			public bool NewLine;

			protected override void Render(HtmlTextWriter writer)
			{
				StringWriter children = new StringWriter();
				RenderChildren(new HtmlTextWriter(children));
				string tag = NewLine ? "div" : "span";
				writer.Write("<{0} id=\"{1}\" style=\"width:{2}px\"><img src=\"{3}\" alt=\"\" width=\"8\" height=\"8\"/> {4}</{0}>",
					tag, ClientID, Width, AppletHostPage.ImageUrl(BulletImage), String.Format(Template, children));
			}
		}
	}
}
