using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.Billing
{
	/// <summary>
	/// The status of a refund and of each of its approvals; the values are the stored IDs.
	/// </summary>
	public enum ApprovalStatus
	{
		Submitted = 1,
		PreApproved = 2,
		Approved = 3,
		Rejected = 4
	}

	/// <summary>
	/// A refund, loaded by its key with its approvals.
	/// </summary>
	public interface IRefund
	{
		Int32 RefundKey { get; set; }
		RefundCode Reason { get; }
		Decimal RefundAmount { get; }
		RefundCode RefundLineItemSetup { get; }
		RefundCode Priority { get; }
		RefundUser RefundedBy { get; }
		DateTime RefundedDateTime { get; }
		ApprovalStatus Status { get; }
		RefundUser StatusBy { get; }
		DateTime StatusDateTime { get; }
		Boolean IsAdvancedApprovalRequired { get; }
		RefundApprovalLevel ApprovalLevel { get; }
		RefundComments Comments { get; }
		IEnumerable<IRefundApproval> RefundApprovals { get; }
		Result LoadByKey();
	}

	/// <summary>
	/// One step of a refund's approval history.
	/// </summary>
	public interface IRefundApproval
	{
		Int32 RefundDetailApprovalKey { get; }
		ApprovalStatus Status { get; }
		RefundUser SubmittedBy { get; }
		DateTime SubmissionDateTime { get; }
		RefundComments SubmissionComments { get; }
		RefundUser ApprovalBy { get; }
		DateTime ApprovalDateTime { get; }
		RefundComments ApprovalComments { get; }
		RefundApprovalLevel ApprovalLevel { get; }
	}

	public class RefundCode
	{
		public String Code { get; set; }
		public String Description { get; set; }
	}

	public class RefundComments
	{
		public String Text { get; set; }
	}

	public class RefundApprovalLevel
	{
		public String ApprovalLevelName { get; set; }
		public String Description { get; set; }
	}

	public class RefundUser
	{
		public String Name { get; set; }
		public RefundContact Contact { get; set; }
	}

	public class RefundContact
	{
		public RefundIdentity Identity { get; set; }
	}

	public class RefundIdentity
	{
		public String FullName { get; set; }
	}
}
