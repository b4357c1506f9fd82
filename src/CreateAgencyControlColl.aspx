<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.CreateAgencyControlColl" CodeBehind="CreateAgencyControlColl.aspx.cs" %>
<html><body><form runat="server">
<w:GroupBox id="GroupBox1" runat="server"><w:Label id="Label1" runat="server" Text="Columns" />
<w:Grid id="gdColumns" runat="server" /><w:GridColumn id="ColumnDescription" runat="server" Text="" />
<w:Label id="Label4" runat="server" Text="Control" /> <w:DropDownBox id="DDBControlType" runat="server"><asp:ListItem>Edit Box</asp:ListItem>
<asp:ListItem>Grid</asp:ListItem><asp:ListItem>Drop Down Box</asp:ListItem></w:DropDownBox>
<w:Button id="button1" runat="server" Text="Add" Handler="AddControlsClicked" /></w:GroupBox>
<w:NavigationBar id="NBCreateASCX" runat="server"><w:Button id="button2" runat="server" Text="Preview" Handler="ShowPreview" />
<w:Button id="button3" runat="server" Text="Save" Handler="Save" /> <w:Button runat="server" Text="Close" Handler="Close" /></w:NavigationBar>
</form></body></html>
