<%@ Control Language="C#" Inherits="Welririx.Billing.RefundInformation" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:GroupArea ID="gaRefundInfo" runat="server" />
