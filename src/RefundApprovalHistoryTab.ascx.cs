using System;
using System.Web.UI;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for RefundApprovalHistoryTab.
	/// </summary>
	public class RefundApprovalHistoryTab : UserControl
    {
		/// <summary>
		/// The handler is empty; the approval history grid is filled by the applet's
		/// BindRefundApprovalDetails.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {
		}
	}
}
