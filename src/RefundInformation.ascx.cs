using System;
using System.Web.UI;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for RefundInformation.
	/// </summary>
	public class RefundInformation : UserControl
    {
		/// <summary>
		/// The handler is empty; the summary content is rendered into this control by the applet.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {
		}
	}
}
