/*
 * Loads one refund by its key into read-only properties. LoadByKey selects the Refund row whose
 * key equals RefundKey, copies its columns into code, user, date and comment objects, then selects
 * the approval and item rows with the same key and wraps each in a RefundApproval or RefundItem.
 * The static Text, Date and User helpers convert cell values for all three classes. RefundKey must
 * be set, directly or through IBusinessComponent.Key, before LoadByKey runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>
	/// The refund component (moniker Welririx.Billing.Refund): loads the refund of RefundKey
	/// from the Refund table, with its approvals and its items.
	/// </summary>
	public class Refund : IRefund, IBusinessComponent
	{
		public Int32 RefundKey { get; set; }
		public RefundCode Reason { get; private set; }
		public Decimal RefundAmount { get; private set; }
		public RefundCode RefundLineItemSetup { get; private set; }
		public RefundCode Priority { get; private set; }
		public RefundUser RefundedBy { get; private set; }
		public DateTime RefundedDateTime { get; private set; }
		public ApprovalStatus Status { get; private set; }
		public RefundUser StatusBy { get; private set; }
		public DateTime StatusDateTime { get; private set; }
		public Boolean IsAdvancedApprovalRequired { get; private set; }
		public RefundApprovalLevel ApprovalLevel { get; private set; }
		public RefundComments Comments { get; private set; }
		public IEnumerable<IRefundApproval> RefundApprovals { get; private set; }
		/// <summary>
		/// The payments of the refund, which the payments grid binds.
		/// </summary>
		public IEnumerable<RefundItem> RefundItems { get; private set; }

		/// <summary>
		/// This is the framework's key. The info viewer sets it and then calls LoadByKey, so a
		/// stepped-to key is converted to an int here before the load reads RefundKey.
		/// </summary>
		object IBusinessComponent.Key {
			get { return RefundKey; }
			set { RefundKey = Converter.CastToInt(value); }
		}

		/// <summary>
		/// When no row matches, this returns an error and leaves every property unchanged; when
		/// several rows match, only the first is read.
		/// </summary>
		public Result LoadByKey() {
			DataTable dtRefund = RowsOfRefund("Refund", "Refund.RefundKey");
			if (dtRefund.Rows.Count == 0) {
				return new Result(this, 0L, ResultSeverity.Error, "Refund " + RefundKey + " was not found.");
			}
			DataRow row = dtRefund.Rows[0];
			Reason = new RefundCode { Code = Text(row, "Refund.Reason"), Description = Text(row, "Refund.ReasonDescription") };
			// The amount is parsed with the invariant culture, so the stored text must use a dot
			// as its decimal separator: "12.50" gives 12.50. Empty or non-numeric text makes Parse
			// throw.
			RefundAmount = Decimal.Parse(Text(row, "Refund.Amount"), CultureInfo.InvariantCulture);
			RefundLineItemSetup = new RefundCode { Code = Text(row, "Refund.LineItem"), Description = Text(row, "Refund.LineItemDescription") };
			Priority = new RefundCode { Code = Text(row, "Refund.Priority") };
			RefundedBy = User(row, "Refund.RefundedBy");
			RefundedDateTime = Date(row, "Refund.RefundedDate");
			// The stored ID is cast without a range check, so a value outside 1 to 4 becomes an
			// unnamed ApprovalStatus rather than an error.
			Status = (ApprovalStatus)Converter.CastToInt(row["Refund.Status"]);
			StatusBy = User(row, "Refund.StatusBy");
			StatusDateTime = Date(row, "Refund.StatusDate");
			// The comparison is exact and case-sensitive, so stored text such as "True" leaves the
			// flag false.
			IsAdvancedApprovalRequired = Text(row, "Refund.AdvancedApproval") == "true";
			ApprovalLevel = new RefundApprovalLevel { ApprovalLevelName = Text(row, "Refund.ApprovalLevel"), Description = Text(row, "Refund.ApprovalLevelDescription") };
			Comments = new RefundComments { Text = Text(row, "Refund.Comments") };
			// ToList runs both selects now, so approvals and items are fixed at load time rather
			// than queried again on each enumeration. Their tables are matched on an unprefixed
			// RefundKey column.
			RefundApprovals = RowsOfRefund("RefundApproval", "RefundKey").Rows.Cast<DataRow>().Select(r => new RefundApproval(r)).ToList();
			RefundItems = RowsOfRefund("RefundItem", "RefundKey").Rows.Cast<DataRow>().Select(r => new RefundItem(r)).ToList();
			return Result.Success;
		}

		/// <summary>
		/// Selects the rows of p_sTable whose p_sKeyField equals the current RefundKey; that
		/// equality is the only condition.
		/// </summary>
		private DataTable RowsOfRefund(String p_sTable, String p_sKeyField) {
			DBOperativeCollection collByRefund = new DBOperativeCollection();
			collByRefund.Add(new ValueOperative(p_sKeyField, ComparisonOperator.Equals, RefundKey));
			return collByRefund.Select(p_sTable);
		}

		internal static String Text(DataRow row, String column) {
			return Converter.CastToString(row[column]);
		}

		/// <summary>
		/// Empty text gives DateTime.MinValue instead of a parse error; any other text is parsed
		/// with the invariant culture.
		/// </summary>
		internal static DateTime Date(DataRow row, String column) {
			return Text(row, column).Length == 0 ? DateTime.MinValue : DateTime.Parse(Text(row, column), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The same column's text fills both the user's name and the contact's full name.
		/// </summary>
		internal static RefundUser User(DataRow row, String column) {
			return new RefundUser { Name = Text(row, column), Contact = new RefundContact { Identity = new RefundIdentity { FullName = Text(row, column) } } };
		}
	}

	public class RefundApproval : IRefundApproval
	{
		/// <summary>
		/// The columns read here have no prefix, unlike the Refund row's "Refund."-prefixed ones.
		/// The approval level carries only its name, with no description.
		/// </summary>
		internal RefundApproval(DataRow row) {
			RefundDetailApprovalKey = Converter.CastToInt(row["Key"]);
			Status = (ApprovalStatus)Converter.CastToInt(row["Status"]);
			SubmittedBy = Refund.User(row, "SubmittedBy");
			SubmissionDateTime = Refund.Date(row, "SubmittedDate");
			SubmissionComments = new RefundComments { Text = Refund.Text(row, "SubmissionComments") };
			ApprovalBy = Refund.User(row, "ApprovalBy");
			ApprovalDateTime = Refund.Date(row, "ApprovalDate");
			ApprovalComments = new RefundComments { Text = Refund.Text(row, "ApprovalComments") };
			ApprovalLevel = new RefundApprovalLevel { ApprovalLevelName = Refund.Text(row, "ApprovalLevel") };
		}

		public Int32 RefundDetailApprovalKey { get; }
		public ApprovalStatus Status { get; }
		public RefundUser SubmittedBy { get; }
		public DateTime SubmissionDateTime { get; }
		public RefundComments SubmissionComments { get; }
		public RefundUser ApprovalBy { get; }
		public DateTime ApprovalDateTime { get; }
		public RefundComments ApprovalComments { get; }
		public RefundApprovalLevel ApprovalLevel { get; }
	}

	/// <summary>
	/// One payment of a refund, against an adjustment, an over-payment or a deposit charge.
	/// </summary>
	public class RefundItem
	{
		internal RefundItem(DataRow row) {
			RefundItemKey = Converter.CastToInt(row["Key"]);
			Amount = Decimal.Parse(Refund.Text(row, "Amount"), CultureInfo.InvariantCulture);
			RefundItemType = Refund.Text(row, "Type");
			AdjustmentNumber = Refund.Text(row, "AdjustmentNumber");
			PaymentNumber = Refund.Text(row, "PaymentNumber");
			DepositChargeNumber = Refund.Text(row, "DepositChargeNumber");
			// Each linked object is created only when its number text is non-empty. An item
			// without a payment number therefore has a null Payment, and a grid path such as
			// RefundItem.Payment.PaymentKey reads as null.
			if (AdjustmentNumber.Length > 0) Adjustment = new RefundAdjustment { AdjustmentKey = Converter.CastToInt(row["AdjustmentKey"]) };
			if (PaymentNumber.Length > 0) Payment = new RefundPayment { PaymentKey = Converter.CastToInt(row["PaymentKey"]) };
			if (DepositChargeNumber.Length > 0) DepositCharge = new RefundDepositCharge { DepositChargeKey = Converter.CastToInt(row["DepositChargeKey"]) };
		}

		public Int32 RefundItemKey { get; }
		public Decimal Amount { get; }
		public String RefundItemType { get; }
		public RefundAdjustment Adjustment { get; }
		public String AdjustmentNumber { get; }
		public RefundPayment Payment { get; }
		public String PaymentNumber { get; }
		public RefundDepositCharge DepositCharge { get; }
		public String DepositChargeNumber { get; }
	}

	public class RefundAdjustment
	{
		public Int32 AdjustmentKey { get; set; }
	}

	public class RefundPayment
	{
		public Int32 PaymentKey { get; set; }
	}

	public class RefundDepositCharge
	{
		public Int32 DepositChargeKey { get; set; }
	}
}
