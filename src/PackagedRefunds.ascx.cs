using System;
using System.Web.UI;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for PackagedRefunds.
	/// </summary>
	public class PackagedRefunds : UserControl
    {
		/// <summary>
		/// The handler is empty, so this control adds no load-time behaviour of its own.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {

		}
	}
}
