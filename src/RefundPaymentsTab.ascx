<%@ Control Language="C#" Inherits="Welririx.Billing.RefundPaymentsTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:Grid ID="grdRefundPayments" runat="server" />
