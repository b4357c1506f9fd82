<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.PreviewPersPagePage" CodeBehind="PreviewPersPage.aspx.cs" %>
<html><body><form runat="server">
<w:UserControlContainer id="UserControlContainer1" runat="server" />
<w:NavigationBar id="NBCreateASCX" runat="server"><w:Button id="button1" runat="server" Text="Close" Handler="Close" />
<w:Button id="button2" runat="server" Text="Close" Handler="Close" Visible="false" /><w:Button id="button3" runat="server" Text="Close" Handler="Close" Visible="false" />
<w:Button id="button4" runat="server" Text="Close" Handler="Close" Visible="false" /></w:NavigationBar>
</form></body></html>
