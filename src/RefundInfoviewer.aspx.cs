using System;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for RefundInfoviewer.
	/// </summary>
	public class RefundInfoviewer : Welririx.UI.Web.Controls.InfoViewerPage
    {
		/// <summary>
		/// The handler is empty; loading and rendering happen in RefundInfoviewerApplet.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {
		}
	}
}
