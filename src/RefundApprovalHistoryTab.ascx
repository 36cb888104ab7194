<%@ Control Language="C#" Inherits="Welririx.Billing.RefundApprovalHistoryTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:Grid ID="grdApprovalHistory" runat="server">
	<wx:GridColumn ID="gcStatus" Caption="Status" runat="server" />
	<wx:GridColumn ID="gcRefundApprovalKey" HideAlways="true" runat="server" />
	<wx:GridColumn ID="gcStatusBy" Caption="By" runat="server" />
	<wx:GridColumn ID="gcStatusDate" Caption="Date" runat="server" />
	<wx:GridColumn ID="gcComments" Caption="Comments" runat="server" />
	<wx:GridColumn ID="gcApprovalLevel" Caption="Approval Level" runat="server" />
</wx:Grid>
