<%@ Control Language="C#" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:SearchGridLayout ID="sglAccounts" runat="server">
	<wx:GroupArea ID="gaAccountCriteria" Title="Account Number" runat="server">
		<label>Account <wx:EditBox ID="ebAccountNumber" Bind="Account.Number" runat="server" /></label>
	</wx:GroupArea>
	<wx:GroupArea ID="gaAccounts" Title="Accounts" runat="server">
		<wx:Grid ID="gdAccounts" Bind="Account" Selectable="true" runat="server">
			<wx:GridColumn ID="gcAccountNumber" Caption="Account" Bind="Account.Number" runat="server" />
			<wx:GridColumn ID="gcAccountName" Caption="Name" Bind="Account.Name" runat="server" />
		</wx:Grid>
	</wx:GroupArea>
</wx:SearchGridLayout>
