using System;
using System.Web.UI;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for RefundPaymentsTab.
	/// </summary>
	public class RefundPaymentsTab : UserControl
    {
		/// <summary>
		/// The handler is empty; the payments grid columns are built by the applet's
		/// DisplayRefundItemChildGrid.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {
		}
	}
}
