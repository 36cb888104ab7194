<%@ Control Language="C#" Inherits="Welririx.Billing.RefundLookup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:SearchGridLayout ID="sglContainer" runat="server">
	<wx:GroupArea ID="gaLookup" Title="Refund Lookup" runat="server">
		<label>Account <wx:EditBox ID="ebAccount" Bind="Account.Number" runat="server" /></label>
		<wx:Button ID="btnAccountPopup" Text="..." ToolTip="Find an account" Method="OnClickAccountPopup" runat="server" />
		<label>Reason <wx:EditBox ID="ebReason" Bind="Refund.Reason" runat="server" /></label>
		<label>Line Item <wx:EditBox ID="ebLineItem" Bind="Refund.LineItem" runat="server" /></label>
		<label>Type <wx:EditBox ID="ebAdjustmentType" Bind="Refund.Type" runat="server" /></label>
		<label>Date <wx:EditBox ID="ebAdjustmentDate" Bind="Refund.RefundedDate" Format="Date" runat="server" /></label>
		<label>Status <wx:DropDownBox ID="ddStatus" runat="server">
			<asp:ListItem Value="" Text="" />
			<asp:ListItem Value="SUBMITTED" Text="Submitted" />
			<asp:ListItem Value="PREAPPROVED" Text="Pre-Approved" />
			<asp:ListItem Value="APPROVED" Text="Approved" />
			<asp:ListItem Value="REJECTED" Text="Rejected" />
		</wx:DropDownBox></label>
	</wx:GroupArea>
	<wx:GroupArea ID="gaAdjustmentResults" Title="Refunds" runat="server">
		<wx:Grid ID="gdAdjustmentResults" Bind="Refund" runat="server">
			<wx:GridColumn ID="gcAdjustmentKey" Caption="Refund #" Bind="Refund.RefundKey" Zoom="Welririx.Billing.RefundInfoviewerApplet" runat="server" />
			<wx:GridColumn ID="gcAdjustedDate" Caption="Refunded" Bind="Refund.RefundedDate" Format="Date" runat="server" />
			<wx:GridColumn ID="gcAdjustmentStatus" Caption="Status" Bind="Refund.StatusName" runat="server" />
			<wx:GridColumn ID="gcAmount" Caption="Amount" Bind="Refund.Amount" Format="Currency" DecimalPlaces="2" DataType="NUMBER" runat="server" />
			<wx:GridColumn ID="gcReason" Caption="Reason" Bind="Refund.Reason" runat="server" />
			<wx:GridColumn ID="gcAccount" Caption="Account" Bind="Account.Number" runat="server" />
			<wx:GridColumn ID="gcLineItem" Caption="Line Item" Bind="Refund.LineItem" runat="server" />
			<wx:GridColumn ID="gcDesignator" Caption="Type" Bind="Refund.Type" runat="server" />
		</wx:Grid>
	</wx:GroupArea>
</wx:SearchGridLayout>
