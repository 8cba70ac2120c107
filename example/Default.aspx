<%@ Page Language="C#" %>
<!DOCTYPE html>
<script runat="server">
    protected void Fail_Click(object sender, EventArgs e)
    {
        throw new InvalidOperationException("The partial postback failed on the server.");
    }
</script>
<html>
<head runat="server">
    <title>Ajax.Logging example</title>
</head>
<body>
    <form id="Form" runat="server">
        <asp:ScriptManager ID="Scripts" runat="server" EnablePartialRendering="true" />
        <ajax:ExceptionManager ID="Exceptions" runat="server">
            <ajax:AlertListener />
            <ajax:SysDebugListener />
            <ajax:PanelListener Panel="ErrorPanel" />
            <ajax:WebServiceListener ServicePath="~/ExceptionLogService.asmx" ServiceMethod="Log" LogInterval="3000" />
        </ajax:ExceptionManager>
        <input type="button" id="ScriptError" value="Script error" onclick="functionThatDoesNotExist();" />
        <asp:UpdatePanel ID="Update" runat="server">
            <ContentTemplate>
                <asp:Button ID="Fail" runat="server" Text="Failed partial postback" OnClick="Fail_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:Panel ID="ErrorPanel" runat="server" />
    </form>
</body>
</html>
