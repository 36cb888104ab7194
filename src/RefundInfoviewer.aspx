<%@ Page Language="C#" Inherits="Welririx.Billing.RefundInfoviewer" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<!DOCTYPE html>
<html>
<head><title>Refund</title><link rel="stylesheet" href="Billing.css" /></head>
<body>
<form runat="server">
	<asp:PlaceHolder ID="uccRefundInformation" runat="server" />
	<wx:TabPane ID="tpRefundDetails" runat="server">
		<wx:TabPage ID="tPageApprovalHistory" Caption="Approval History" Method="OnClickApprovalHistoryTab" runat="server" />
		<wx:TabPage ID="tPageRefundPayments" Caption="Refund Payments" Method="OnClickRefundPaymentsTab" runat="server" />
	</wx:TabPane>
</form>
</body>
</html>
