// Stand-in for the maker's applet framework: the applet base classes and page commands. The
// shell (AppletHostPage) creates an applet, keeps it in Session, loads its view on each request
// and hands the view's clicks to the applet's methods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	public class ViewContext
	{
		/// <summary>The ID of the control that raised the event being handled.</summary>
		public string SourceID { get; set; }
	}

	public abstract class Applet
	{
		private readonly Dictionary<string, object> m_state = new Dictionary<string, object>();
		private EventDelegate m_onClose;
		private int m_id;

		public Applet()
		{
			CurrentUser = WebUser.FromSettings();
			VContext = new ViewContext();
		}

		public WebUser CurrentUser { get; set; }
		public ViewContext VContext { get; private set; }
		public ComponentList CompList { get; private set; }
		/// <summary>The host page of the request being handled.</summary>
		public AppletHostPage Page { get; internal set; }
		public string ViewUrl { get; private set; }
		/// <summary>The address of the applet's own window, once OpenWindow has opened one.</summary>
		public string WindowUrl { get; private set; }
		public Applet Parent { get; private set; }
		public Applet Child { get; private set; }
		/// <summary>The applet on show: the innermost open child.</summary>
		public Applet Active { get { return Child == null ? this : Child.Active; } }

		protected virtual string PageUrl { get { return null; } }
		protected string PagePath { get { return (HttpRuntime.AppDomainAppVirtualPath ?? "").TrimEnd('/'); } }

		protected virtual Result SetDefaultValues()
		{
			CompList = new ComponentList();
			return Result.Success;
		}

		protected virtual Result InitialLoad() { return Result.Success; }

		protected virtual void CleanUpStateSettings() { m_state.Clear(); }

		public virtual Result InitView() { return Result.Success; }

		public virtual Result InitView(object key) { return InitView(); }

		/// <summary>Shows the view at url in place, or in a window of its own.</summary>
		public Result InitView(bool newWindow, string url)
		{
			ViewUrl = url;
			return newWindow ? OpenWindow(url, 0, 0) : Result.Success;
		}

		protected Result OpenWindow(string url, int width, int height)
		{
			ViewUrl = url;
			WindowUrl = url + "?id=" + Register();
			return Page.AddCommand(new CmdOpenWindow(WindowUrl, width, height));
		}

		/// <summary>Keeps the applet in Session and returns its slot.</summary>
		internal int Register()
		{
			if (m_id == 0)
			{
				m_id = ((int?)Page.Session["wx.count"] ?? 0) + 1;
				Page.Session["wx.count"] = m_id;
			}
			Page.Session["wx" + m_id] = this;
			return m_id;
		}

		public object NewComponent(string moniker) { return Create(moniker, typeof(object)); }

		public string LoadLocalString(string key, params object[] args)
		{
			return ServerApplication.Strings.LoadLocalString(key, this, args);
		}

		protected Control View { get { return Page != null && Page.Applet == this ? Page.ViewRoot : null; } }

		public Control FindControl(string id) { return View == null ? null : Page.Find(id); }

		public string GetDecoratedName(string id)
		{
			Control control = FindControl(id);
			return control == null ? id : control.UniqueID;
		}

		private IValueControl FindValueControl(string text)
		{
			return AppletHostPage.All(View).OfType<IValueControl>().FirstOrDefault(c => ((Control)c).ID != null && ((Control)c).ID.Contains(text));
		}

		/// <summary>The value of the first control whose ID contains text: an edit box's text, a
		/// drop-down's value or a grid's GridState.</summary>
		public object GetControlValueContaining(string text)
		{
			IValueControl control = FindValueControl(text);
			return control == null ? null : control.Value;
		}

		/// <summary>Sets the value of the first control whose ID contains text; while the view is
		/// not loaded, the value waits for the control whose ID is text.</summary>
		public Result SetControlValueContaining(string text, object value)
		{
			IValueControl control = FindValueControl(text);
			if (control != null) control.Value = value;
			else m_state[text] = value;
			return Result.Success;
		}

		/// <summary>Loads the view at url into the container, in place of what it held.</summary>
		public Result SwapView(string containerId, string url)
		{
			Control container = FindControl(containerId);
			if (container == null) return NotFound(containerId);
			container.Controls.Clear();
			container.Controls.Add(LoadView(url, containerId + "View"));
			return Result.Success;
		}

		public Result FillTab(string tabPaneId, string tabPageId, string url)
		{
			Control pane = FindControl(tabPaneId);
			Control tabPage = pane == null ? null : pane.Controls.OfType<TabPage>().FirstOrDefault(p => p.ID == tabPageId);
			if (tabPage == null) return NotFound(tabPaneId + "/" + tabPageId);
			tabPage.Controls.Clear();
			tabPage.Controls.Add(LoadView(url, tabPageId + "View"));
			return Result.Success;
		}

		private Control LoadView(string url, string id)
		{
			Control view = Page.LoadControl(url);
			view.ID = id;
			return view;
		}

		/// <summary>Opens the child applet in place of this one; onClose gets what it closes with.</summary>
		public Result CallChildApplet(string moniker, EventDelegate onClose, params object[] args)
		{
			Applet child;
			Result result = Start(Page, moniker, args.Length > 0 ? args[0] : null, out child, c => { c.Parent = this; c.m_onClose = onClose; });
			if (result.IsSuccess && child.ViewUrl != null) Child = child;
			return result;
		}

		/// <summary>Closes this child applet, shows its parent again and hands args to the parent.</summary>
		protected Result CloseApplet(params object[] args)
		{
			if (Parent == null) return Result.Success;
			Parent.Child = null;
			CleanUpStateSettings();
			Result result = Page.Show(Parent);
			return result.IsSuccess ? result + m_onClose(args) : result;
		}

		/// <summary>Opens the viewer applet on key; an info viewer steps through keys.</summary>
		internal Result Zoom(string moniker, object key, List<object> keys)
		{
			Applet viewer;
			return Start(Page, moniker, key, out viewer, v => { if (v is InfoViewerApplet) ((InfoViewerApplet)v).Keys = keys; });
		}

		/// <summary>Creates the applet named by moniker, lets prepare set it up, runs SetDefaultValues
		/// and starts it on key, if any.</summary>
		internal static Result Start(AppletHostPage page, string moniker, object key, out Applet applet, Action<Applet> prepare = null)
		{
			applet = (Applet)Create(moniker, typeof(Applet));
			if (applet == null) return NotAvailable(moniker);
			applet.Page = page;
			prepare?.Invoke(applet);
			Result result = applet.SetDefaultValues();
			return result.IsSuccess ? result + (key == null ? applet.InitView() : applet.InitView(key)) : result;
		}

		/// <summary>Puts the kept values into the freshly loaded view, then runs InitialLoad.</summary>
		internal Result Load(Control view)
		{
			foreach (IValueControl control in AppletHostPage.All(view).OfType<IValueControl>())
			{
				object value;
				if (m_state.TryGetValue(((Control)control).ID ?? "", out value)) control.Value = value;
			}
			return InitialLoad();
		}

		internal void SaveState(Control view)
		{
			foreach (IValueControl control in AppletHostPage.All(view).OfType<IValueControl>())
			{
				if (((Control)control).ID != null) m_state[((Control)control).ID] = control.Value;
			}
		}

		/// <summary>Runs the public method of the applet that a button or tab names.</summary>
		internal Result Invoke(string method)
		{
			System.Reflection.MethodInfo info = method == null ? null : GetType().GetMethod(method, Type.EmptyTypes);
			if (info == null) return new Result(this, 0, ResultSeverity.Error, "The applet has no method " + method + ".");
			return (Result)info.Invoke(this, null);
		}

		private static object Create(string typeName, Type baseType)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName ?? "")).FirstOrDefault(t => t != null);
			return type == null || !baseType.IsAssignableFrom(type) ? null : Activator.CreateInstance(type);
		}

		private Result NotFound(string id)
		{
			return new Result(this, 0, ResultSeverity.Error, "Control " + id + " was not found.");
		}

		private static Result NotAvailable(string moniker)
		{
			return new Result(typeof(Applet), 0, ResultSeverity.Error, moniker + " is not available.");
		}
	}

	/// <summary>An applet that shows one business component and steps through the keys of the
	/// grid that it was opened from.</summary>
	public abstract class InfoViewerApplet : Applet
	{
		private object m_key;
		private string m_component;

		public List<object> Keys { get; set; } = new List<object>();

		private IBusinessComponent Component { get { return m_component == null ? null : CompList.GetByID(m_component) as IBusinessComponent; } }

		protected Result InitInfoViewer(object key, string componentName)
		{
			m_key = key;
			m_component = componentName;
			return Result.Success;
		}

		/// <summary>Puts the viewer's key back on its component.</summary>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (Component != null) Component.Key = m_key;
			return result;
		}

		public virtual Result InfoNextButtonClicked(object key, bool windowClosed) { return MoveTo(key); }

		public virtual Result InfoPreviousButtonClicked(object key, bool windowClosed) { return MoveTo(key); }

		/// <summary>Moves the component to key and loads it; the null default key moves nothing.</summary>
		private Result MoveTo(object key)
		{
			if (Converter.CastToInt(key) == NullDefault.IntDefault || Component == null) return Result.Success;
			m_key = key;
			Component.Key = key;
			return Component.LoadByKey();
		}

		public Result InfoNext() { return InfoNextButtonClicked(StepKey(1), false); }

		public Result InfoPrevious() { return InfoPreviousButtonClicked(StepKey(-1), false); }

		/// <summary>The key step places away from the current one, or the null default past either end.</summary>
		private object StepKey(int step)
		{
			int index = Keys.FindIndex(k => Converter.CastToInt(k) == Converter.CastToInt(m_key));
			return index < 0 || index + step < 0 || index + step >= Keys.Count ? NullDefault.IntDefault : Keys[index + step];
		}
	}

	public abstract class Command
	{
		public abstract Result Run(AppletHostPage page);
	}

	public class CmdSetFocus : Command
	{
		private readonly string m_controlId;

		public CmdSetFocus(string controlId) { m_controlId = controlId; }

		public override Result Run(AppletHostPage page)
		{
			Control control = page.Find(m_controlId);
			if (control == null) return new Result(this, 0, ResultSeverity.Error, "Control " + m_controlId + " was not found.");
			page.ClientScript.RegisterStartupScript(GetType(), "focus", "document.getElementById('" + control.ClientID + "').focus();", true);
			return Result.Success;
		}
	}

	public class CmdShowTab : Command
	{
		private readonly string m_tabPane, m_tabPage;
		private readonly bool m_show;

		public CmdShowTab(string tabPane, string tabPage, bool show)
		{
			m_tabPane = tabPane;
			m_tabPage = tabPage;
			m_show = show;
		}

		public override Result Run(AppletHostPage page)
		{
			TabPane pane = page.Find(m_tabPane) as TabPane;
			Control tabPage = pane == null ? null : pane.FindControl(m_tabPage);
			if (tabPage == null) return new Result(this, 0, ResultSeverity.Error, "Tab " + m_tabPage + " was not found.");
			tabPage.Visible = m_show;
			if (m_show) pane.SelectedTab = m_tabPage;
			return Result.Success;
		}
	}

	public class CmdOpenWindow : Command
	{
		private readonly string m_url;
		private readonly int m_width, m_height;

		public CmdOpenWindow(string url, int width, int height)
		{
			m_url = url;
			m_width = width;
			m_height = height;
		}

		/// <summary>Opens the window; where the browser blocks it, the page goes there instead.</summary>
		public override Result Run(AppletHostPage page)
		{
			string url = HttpUtility.JavaScriptStringEncode(m_url);
			page.ClientScript.RegisterStartupScript(GetType(), url, String.Format(
				"if (!window.open('{0}', '_blank', '{1}')) location.href = '{0}';", url,
				m_width > 0 ? "width=" + m_width + ",height=" + m_height : ""), true);
			return Result.Success;
		}
	}
}

namespace Welririx.Search
{
	using Welririx.UI.Web;

	/// <summary>A search applet: the criteria typed in its view, with the operatives that a
	/// subclass adds, select the rows of the table that its results grid binds.</summary>
	public abstract class SearchApplet : Applet
	{
		private Grid ResultsGrid { get { return AppletHostPage.All(View).OfType<Grid>().FirstOrDefault(g => g.Bind != null); } }

		public virtual Result PerformSearch() { return PerformSearchAddingWhereOps(new DBOperativeCollection()); }

		protected Result PerformSearchAddingWhereOps(DBOperativeCollection operatives)
		{
			Grid grid = ResultsGrid;
			if (grid == null) return new Result(this, 0, ResultSeverity.Error, "The search view has no results grid.");
			foreach (EditBox box in AppletHostPage.All(View).OfType<EditBox>().Where(b => b.Bind != null && !b.Text.IsNullOrWhitespace()))
			{
				operatives.Add(new ValueOperative(box.Bind, box.Format == EditBox.TextFormats.Date ? ComparisonOperator.SameDate : ComparisonOperator.StartsWith, box.Text.Trim()));
			}
			return grid.AddData(operatives.Select(grid.Bind));
		}

		/// <summary>Closes the search with its results grid's state.</summary>
		public Result OnSelect()
		{
			Grid grid = ResultsGrid;
			return CloseApplet(new object[] { grid == null ? null : grid.State });
		}
	}
}
