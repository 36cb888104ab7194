/*
 * Drives the refund lookup and refund viewer through the running site with a Browser, then checks
 * the rendered HTML and grid texts against the refunds in the site's data. Each test opens the
 * lookup or a viewer URL first, because Click posts back the form of the page last loaded, and
 * later searches and zooms build on that page's state. Since xUnit creates the class once per
 * test, each test gets its own Browser and cookie session. One test builds the applets directly
 * with a WebUser holding a single right, which checks refusals without HTTP.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// Joins the "site" collection, so xUnit starts the shared Site fixture before these tests and
	/// runs them one after another.
	/// </summary>
	[Collection("site")]
	public class RefundScreensTests
	{
		private const string Lookup = "Applet.aspx?applet=Welririx.Billing.RefundLookupApplet";
		private const string Viewer = "Applet.aspx?applet=Welririx.Billing.RefundInfoviewerApplet&key=";
		/// <summary>
		/// Prefix of the lookup applet's control names, from which the posted field names and event
		/// values are built.
		/// </summary>
		private const string L = "RefundLookupApplet$";
		private const string Search = L + "SearchSearchButton";
		private readonly Browser m_browser = new Browser();

		/// <summary>
		/// The first cell of each result row is the refund key, so tests compare the found refunds
		/// in grid order.
		/// </summary>
		private string[] Keys() { return m_browser.Grid("gdAdjustmentResults").Select(row => row[0]).ToArray(); }

		/// <summary>
		/// Row is zero-based, and an empty status searches all statuses; this leaves the viewer
		/// window's page loaded.
		/// </summary>
		private void SearchAndZoom(string status, int row)
		{
			m_browser.Open(Lookup);
			m_browser.Click(Search, L + "ddStatus=" + status);
			m_browser.Click(L + "gdAdjustmentResults:gcAdjustmentKey:" + row);
			m_browser.OpenWindow();
		}

		[Fact]
		public void LookupOpensWithTheCriteriaAndOnlyTheSearchButton()
		{
			// A fresh lookup has the account box, the empty status option selected and only the
			// Search button.
			string html = m_browser.Open(Lookup);
			Assert.Contains("name=\"" + L + "ebAccount\"", html);
			Assert.Contains("<option selected=\"selected\" value=\"\"></option>", html);
			Assert.Contains("<option value=\"REJECTED\">Rejected</option>", html);
			Assert.Contains(">Search</button>", html);
			Assert.DoesNotContain("SearchSelectButton", html);
			Assert.DoesNotContain("SearchPrintButton", html);
		}

		[Fact]
		public void AppletsWithoutTheirRightShowNothingAndSaySo()
		{
			// Right 8485 is not ResourceAccess.RefundLookup, so InitView returns the refusal and
			// no ViewUrl is set.
			RefundLookupApplet lookup = new RefundLookupApplet { CurrentUser = new WebUser("8485") };
			Assert.Equal(new[] { "You do not have access to Refund Lookup." }, lookup.InitView().Messages);
			Assert.Null(lookup.ViewUrl);
			// The lookup right alone does not open the viewer.
			RefundInfoviewerApplet viewer = new RefundInfoviewerApplet { CurrentUser = new WebUser("8484") };
			Assert.Equal(new[] { "You do not have access to refund information." }, viewer.InitView(1).Messages);
			Assert.Null(viewer.WindowUrl);
		}

		[Fact]
		public void SearchFiltersByStatusAndTheTypedCriteria()
		{
			m_browser.Open(Lookup);
			// With no status chosen, all five refunds come back in key order.
			m_browser.Click(Search);
			Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Keys());
			m_browser.Click(Search, L + "ddStatus=SUBMITTED");
			Assert.Equal(new[] { "2", "5" }, Keys());
			m_browser.Click(Search, L + "ddStatus=APPROVED");
			Assert.Equal(new[] { "1" }, Keys());
			// The criteria combine: SUBMITTED gives 2 and 5, and account 2044 then leaves only 5.
			m_browser.Click(Search, L + "ddStatus=SUBMITTED", L + "ebAccount=2044");
			Assert.Equal(new[] { "5" }, Keys());
			m_browser.Click(Search, L + "ddStatus=", L + "ebAccount=", L + "ebAdjustmentDate=11/10/2026");
			Assert.Equal(new[] { "2" }, Keys());
			// A reason that no refund has gives an empty grid and no error.
			string html = m_browser.Click(Search, L + "ebAdjustmentDate=", L + "ebReason=NONE");
			Assert.Empty(Keys());
			Assert.DoesNotContain("class=\"error\"", html);
		}

		[Fact]
		public void SearchRefusesADateThatIsNone()
		{
			m_browser.Open(Lookup);
			m_browser.Click(Search, L + "ddStatus=REJECTED");
			// The impossible date is refused with a message, and the grid keeps refund 3 from the
			// REJECTED search before it.
			string html = m_browser.Click(Search, L + "ddStatus=", L + "ebAdjustmentDate=31/31/2026");
			Assert.Contains("&#39;31/31/2026&#39; is not a date.", html);
			Assert.Equal(new[] { "3" }, Keys());
		}

		[Fact]
		public void AccountPopupPutsTheChosenAccountInTheLookup()
		{
			const string P = "AccountNumberPopupApplet$";
			m_browser.Open(Lookup);
			// The popup opens with the typed prefix 100 and lists three accounts; choosing row 1
			// puts 100871 back into the lookup and focuses the account box.
			m_browser.Click(L + "btnAccountPopup", L + "ebAccount=100");
			Assert.Equal(new[] { "100234", "100871", "100990" }, m_browser.Grid("gdAccounts").Select(row => row[1]));
			string html = m_browser.Click(P + "SearchSelectButton", P + "gdAccounts=1");
			Assert.Contains("value=\"100871\" name=\"" + L + "ebAccount\"", html);
			Assert.Contains("getElementById('RefundLookupApplet_ebAccount').focus()", html);
			m_browser.Click(L + "btnAccountPopup");
			// Selecting again with the popup's account box emptied keeps 100871, and the focus
			// script is not emitted.
			html = m_browser.Click(P + "SearchSelectButton", P + "ebAccountNumber=");
			Assert.Contains("value=\"100871\" name=\"" + L + "ebAccount\"", html);
			Assert.DoesNotContain(".focus()", html);
			m_browser.Click(Search);
			Assert.Equal(new[] { "3" }, Keys());
		}

		[Fact]
		public void ViewerShowsTheRefundSummaryAndItsPayments()
		{
			// Row 0 of an unfiltered search is refund 1, shown on its default payments tab.
			SearchAndZoom("", 0);
			string html = m_browser.Html;
			Assert.Contains("32x32_Refund.gif\" alt=\"\" width=\"32\" height=\"32\"/> REFUND # 1</legend>", html);
			Assert.Contains(">Reason: OVP Overpayment<", html);
			Assert.Contains(">$25.00 SVC Service charge <", html);
			Assert.Contains(">Priority: HIGH<", html);
			Assert.Contains(">Refunded by Dana Ortiz on 11/2/2026 9:30:00 AM<", html);
			Assert.Contains(">Approved by Pat Moreno on 11/4/2026 2:05:00 PM<", html);
			Assert.Contains(">Comments: Customer paid the October bill twice.<", html);
			Assert.Contains("class=\"selected\">Refund Payments<", html);
			// Cells are joined with "|": the amount, the type, then adjustment, overpayment and
			// deposit, of which each row fills only one.
			Assert.Equal(new[] { "$10.00|Adjustment|7001||", "$10.00|Over Payment||8001|", "$5.00|Deposit|||D-0412" },
				m_browser.Grid("grdRefundPayments").Select(row => string.Join("|", row)));
			// The deposit cell is a button whose value names the tab page, grid, column and
			// zero-based row.
			Assert.Contains("value=\"tPageRefundPaymentsView$grdRefundPayments:gcDeposit:2\">D-0412<", html);
		}

		[Fact]
		public void SummaryLinesFollowTheRefundsStatusAndWhatItHolds()
		{
			// The viewer also opens straight from a key in its URL, and the pending line names a
			// different approver for refunds 2 and 4.
			Assert.Contains(">Pending approval by Finance Manager<", m_browser.Open(Viewer + "2"));
			Assert.Contains(">Pending approval by Director of Billing<", m_browser.Open(Viewer + "4"));
			string html = m_browser.Open(Viewer + "5");
			Assert.Contains(">Submitted by Dana Ortiz on 11/15/2026 10:00:00 AM<", html);
			Assert.DoesNotContain("Pending approval", html);
			// Refund 3 has no type, priority or comments, so its amount stands alone and those
			// lines are left out.
			html = m_browser.Open(Viewer + "3");
			Assert.Contains(">$40.00 <", html);
			Assert.Contains(">Rejected by Lee Chan on", html);
			Assert.DoesNotContain("Priority:", html);
			Assert.DoesNotContain("Comments:", html);
			// An unknown key shows an error and no summary.
			html = m_browser.Open(Viewer + "99");
			Assert.Contains("<div class=\"error\">Refund 99 was not found.</div>", html);
			Assert.DoesNotContain("REFUND #", html);
		}

		[Fact]
		public void NextAndPreviousStepThroughTheLookupsRefunds()
		{
			// Next and Previous move within the SUBMITTED results, 2 and 5, and stay put at either
			// end.
			SearchAndZoom("SUBMITTED", 0);
			Assert.Contains("REFUND # 2<", m_browser.Html);
			Assert.Contains("REFUND # 5<", m_browser.Click("InfoNext"));
			Assert.Contains("REFUND # 5<", m_browser.Click("InfoNext"));
			Assert.Contains("REFUND # 2<", m_browser.Click("InfoPrevious"));
			Assert.Contains("REFUND # 2<", m_browser.Click("InfoPrevious"));
		}

		[Fact]
		public void ApprovalHistoryListsEachStatusNewestFirst()
		{
			// Refund 1 is the only APPROVED refund; its history also holds an earlier rejection.
			SearchAndZoom("APPROVED", 0);
			m_browser.Click("tPageApprovalHistory");
			Assert.Contains("class=\"selected\">Approval History<", m_browser.Html);
			Assert.Equal(new[]
			{
				"Approved|Pat Moreno|11/4/2026 2:05:00 PM|OK to pay.|Manager",
				"Pre-Approved|Lee Chan|11/3/2026 10:00:00 AM|Statement attached.|Supervisor",
				"Rejected|Lee Chan|11/2/2026 3:00:00 PM|Attach the bank statement.|Supervisor",
				"Submitted|Dana Ortiz|11/2/2026 9:30:00 AM|Paid twice.|Supervisor",
			}, m_browser.Grid("grdApprovalHistory").Select(row => string.Join("|", row)));
		}

		[Fact]
		public void PaymentsTabShowsEachColumnOnce()
		{
			SearchAndZoom("", 0);
			m_browser.Click("tPageRefundPayments");
			// Clicking the tab a second time re-renders it; the header must still list each column
			// once.
			string html = m_browser.Click("tPageRefundPayments");
			// Header texts are read from the first row after the grid's id.
			string table = html.Substring(html.IndexOf("grdRefundPayments"));
			Assert.Equal(new[] { "Item Amount", "Type", "Adjustment", "OverPayment", "Deposit" },
				Regex.Matches(table.Substring(0, table.IndexOf("</tr>")), "\">([^<]*)</th>").Cast<Match>().Select(m => m.Groups[1].Value));
		}
	}
}
