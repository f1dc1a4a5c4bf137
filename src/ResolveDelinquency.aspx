<%@ Page Inherits="Welririx.Billing.ResolveDelinquency" %>
<w:GroupArea ID="gaResolution" Title="Resolution" runat="server">
	<w:EditBox ID="ebResolution" Required="true" runat="server" />
</w:GroupArea>
<w:Button ID="btnSave" OnClick="OnClickSave" runat="server" />
<w:Button ID="btnCancel" OnClick="OnClickClose" runat="server" />
