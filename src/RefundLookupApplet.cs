/*
 * Drives the refund lookup search screen. InitView checks the RefundLookup access right before
 * loading RefundLookup.ascx, and InitialLoad then adjusts the navigation bar buttons.
 * PerformSearch turns a non-blank status selection into an equality filter on Refund.Status before
 * handing off to the base search. OnClickAccountPopup and OnCloseAccountPopup work as a pair: the
 * first opens an account number child applet, and the second copies the chosen account back into
 * the account box. Each method adds its outcomes to a Result, and later steps run only while
 * IsSuccess holds.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using DB = Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Layouts;

namespace Welririx.Billing
{
	public class RefundLookupApplet : Welririx.Search.SearchApplet
	{
		//===========================
		//	Constants
		//===========================
		public struct ResultCodesApplet
		{
			/// <summary>
			/// Error code used when a control or the navigation bar cannot be found by its ID.
			/// </summary>
			public const long CONTROLNotFound = 0;
			public const long ACCESSDenied = 1;
		}// end struct ResultCodes
		/// <summary>
		/// Name of the child applet that CallChildApplet opens for the account number search.
		/// </summary>
		const string m_ACCOUNTNUMBER_SEARCHApplet = "Welririx.Billing.AccountNumberPopupApplet";
		//================================
		//	Product Family
		//================================
		const string m_BILLINGProductFamily = "Billing";

		//======================================
		//	Pages and control names
		//======================================
		//Pages
		private const string m_REFUNDLOOKUPPage = "RefundLookup.ascx";

		//Control IDs
		//Navigation Bars
		private const string m_DEFAULTNavigationBar = "SearchDefaultNavBar";

		//Edit boxes
		private const string m_ACCOUNTEditBox = "ebAccount";

		//Drop Down Controls
		private const string m_REFUNDSTATUSDropDownBox = "ddStatus";

		#region Properties
		protected override string PageUrl
		{
			// Joins the base PagePath with the page name, so a PagePath of Billing gives
			// Billing/RefundLookup.ascx.
			get { return PagePath + "/" + m_REFUNDLOOKUPPage; }
		}
		#endregion

		//======================================================
		//	Methods
		//======================================================

		//===================================
		//	Public Methods
		//===================================
		public override Result InitView()
		{
			Result result = Result.Success;
			// Tests to see if user has permission to access this applet
			if (CurrentUser.HasAccess((long)ResourceAccess.RefundLookup))
			{
				// The view is loaded only when the user holds the RefundLookup right. Otherwise an
				// access error is returned and the page is never loaded.
				result += InitView(false, this.PageUrl);
			}
			else
			{
				result += new Result(this, ResultCodesApplet.ACCESSDenied, ResultSeverity.Error, "You do not have access to Refund Lookup.");
			}
			return result;
		}// end InitView

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad();
			// Button changes run only after a successful base load, so a failed load leaves the
			// navigation bar untouched.
			if (result.IsSuccess)
			{
				result += SetNavBarButtonsOnLoad();
			}
			return result;
		}// end InitialLoad

		public override Result PerformSearch()
		{
			Result result = Result.Success;
			DB.DBOperativeCollection collFilterChildren = new DB.DBOperativeCollection();
			
			if (result.IsSuccess)
			{
				// Matches the control whose ID contains ddStatus. A null value counts as a missing
				// control and stops the search with an error.
				object objCtrlVal = this.GetControlValueContaining(m_REFUNDSTATUSDropDownBox);
				if (objCtrlVal != null)
				{
					String strRefundStatusCommonID = Converter.CastToString(objCtrlVal);
					// An empty or whitespace-only status adds no filter, so refunds of every
					// status are searched.
					if (strRefundStatusCommonID.Trim().Length > 0)
					{
						// The selected value is a common ID in the Billing product family,
						// compared with Refund.Status for equality.
						collFilterChildren.Add(new DB.IDOperativeByCommonID(m_BILLINGProductFamily, "Refund.Status", DB.ComparisonOperator.Equals, strRefundStatusCommonID));
					}
				}
				else
				{
					result += new Result(this, ResultCodesApplet.CONTROLNotFound, ResultSeverity.Error, "Unable to find control in PerformSearch().");
				}
			}
			if (result.IsSuccess)
			{
				// This runs only if the status control was found. The filter collection may be
				// empty when no status is chosen.
				result += PerformSearchAddingWhereOps(collFilterChildren);
			}
			return result;
		}// end PerformSearch

		public Result OnClickAccountPopup()
		{
			Result result = Result.Success;
			object objCtrlVal = this.GetControlValueContaining(m_ACCOUNTEditBox);
			if (objCtrlVal != null)
			{
				// The current account text is passed as the popup's only argument.
				// OnCloseAccountPopup is registered to receive the popup's result.
				result += this.CallChildApplet(m_ACCOUNTNUMBER_SEARCHApplet, new EventDelegate(OnCloseAccountPopup), new object[] { Converter.CastToString(objCtrlVal) });
			}
			else
			{
				result += new Result(this, ResultCodesApplet.CONTROLNotFound, ResultSeverity.Error, "Unable to find control in OnClickAccountPopup().");
			}
			return result;
		}//end OnClickAccountPopup

		public Result OnCloseAccountPopup(params object[] p_objAccount)
		{
			Result result = Result.Success;

			// A missing or empty argument list, or a first argument that is not a GridState, is
			// ignored and returns Success.
			if (p_objAccount != null && p_objAccount.Length > 0 && p_objAccount[0] is GridState)
			{
				GridState oGridState = (GridState)p_objAccount[0];
				if (oGridState.SelectedRows.Count > 0)
				{
					// Only the first selected row is used. Its Account.Number cell goes into the
					// account box, and a page command then moves focus there.
					result += this.SetControlValueContaining(m_ACCOUNTEditBox, oGridState.SelectedRows[0].Cells["Account.Number"].Value);
					result += this.Page.AddCommand(new CmdSetFocus(m_ACCOUNTEditBox));
				}
			}

			return result;
		}//end OnCloseAccountPopup

		private Result SetNavBarButtonsOnLoad()
		{
			Result result = Result.Success;
			NavigationBar navBarBottom = FindControl(m_DEFAULTNavigationBar) as NavigationBar;
			if (navBarBottom != null)
			{
				foreach (Welririx.UI.Web.Controls.Button btnButton in navBarBottom.Controls)
				{
					// Matching on the end of each button ID ignores any prefix. The select and
					// print buttons are hidden on this screen.
					if (btnButton.ID.EndsWith("SearchSelectButton") || btnButton.ID.EndsWith("SearchPrintButton"))
					{
						btnButton.Visible = false;
					}
					else if (btnButton.ID.EndsWith("SearchSearchButton"))
					{
						// The search button validates the page's controls before searching.
						btnButton.ValidatesPageControls = true;
					}
				}
			}
			else
			{
				// A missing navigation bar is reported as an error result rather than thrown as an
				// exception.
				result += new Result(this, ResultCodesApplet.CONTROLNotFound, ResultSeverity.Error, "Navigation Bar not found in SetNavBarButtonsOnLoad().");
			}
			return result;
		}//end SetNavBarButtonsOnLoad
	}// end class RefundLookupApplet
}// end namespace Welririx.Billing
