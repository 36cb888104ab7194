// Stand-in for the maker's applet shell: the host page at Applet.aspx?applet=<moniker>[&key=<key>]
// creates the applet, calls SetDefaultValues and InitView and keeps it in Session; at ?id=<slot>
// it loads the view of the applet on show on each request, calls InitialLoad, hands the posted
// click to the applet, runs the page commands and shows the results' messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public class AppletHostPage : Page, IRequiresSessionState
	{
		/// <summary>The posted field that names the clicked control, with an argument after a colon.</summary>
		public const string EventField = "__event";

		private Applet m_root;
		private Result m_result = Result.Success;
		private bool m_viewLoaded;

		/// <summary>The applet on show in this request.</summary>
		public Applet Applet { get; private set; }
		public Control ViewRoot { get; private set; }

		public static IEnumerable<Control> All(Control root)
		{
			if (root == null) yield break;
			foreach (Control control in root.Controls)
			{
				yield return control;
				foreach (Control inner in All(control)) yield return inner;
			}
		}

		public static string ImageUrl(string image)
		{
			return HttpUtility.HtmlAttributeEncode(VirtualPathUtility.ToAbsolute("~/Images/" + image.Replace('\\', '/')));
		}

		/// <summary>The control of the view with this ID or UniqueID.</summary>
		public Control Find(string name) { return All(ViewRoot).FirstOrDefault(c => c.ID == name || c.UniqueID == name); }

		public Result AddCommand(Command command) { return command.Run(this); }

		protected override void OnPreInit(EventArgs e)
		{
			base.OnPreInit(e);
			if (Controls.Count > 0) return;
			Controls.Add(new LiteralControl("<!DOCTYPE html><html><head><title>Billing</title><link rel=\"stylesheet\" href=\"Billing.css\"/></head><body>"));
			Controls.Add(new HtmlForm { ID = "f" });
			Controls.Add(new LiteralControl("</body></html>"));
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			string moniker = Request.QueryString["applet"];
			if (moniker != null)
			{
				Applet applet;
				m_result += Applet.Start(this, moniker, Request.QueryString["key"], out applet);
				if (m_result.IsSuccess && applet.ViewUrl != null) Response.Redirect(applet.WindowUrl ?? Request.Path + "?id=" + applet.Register());
				return;
			}
			m_root = Session["wx" + Request.QueryString["id"]] as Applet;
			if (m_root == null) m_result += new Result(this, 0, ResultSeverity.Error, "This window has expired: open it again.");
			else m_result += Show(m_root.Active);
		}

		/// <summary>Loads the applet's view in place of the one on show and runs InitialLoad.</summary>
		public Result Show(Applet applet)
		{
			Applet = applet;
			applet.Page = this;
			ViewRoot = LoadView(applet);
			Result result = applet.Load(ViewRoot);
			m_viewLoaded = result.IsSuccess;
			return result;
		}

		protected virtual Control LoadView(Applet applet)
		{
			Control view = LoadControl(applet.ViewUrl);
			view.ID = applet.GetType().Name;
			Form.Controls.Clear();
			Form.Controls.Add(view);
			return view;
		}

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
			string[] posted = (Request.Form[EventField] ?? "").Split(new[] { ':' }, 2);
			IEventSource source = m_viewLoaded ? All(ViewRoot).FirstOrDefault(c => c.UniqueID == posted[0]) as IEventSource : null;
			if (source == null) return;
			m_result += source.Raise(Applet, posted.Length > 1 ? posted[1] : null);
			if (m_root.Active != Applet) m_result += Show(m_root.Active);
		}

		protected override void OnPreRenderComplete(EventArgs e)
		{
			base.OnPreRenderComplete(e);
			if (m_viewLoaded) Applet.SaveState(ViewRoot);
			else foreach (Control control in Form.Controls) control.Visible = false;
			if (!m_result.IsSuccess)
			{
				Form.Controls.AddAt(0, new LiteralControl("<div class=\"error\">" + String.Join("<br/>", m_result.Messages.Select(HttpUtility.HtmlEncode)) + "</div>"));
			}
		}
	}
}
