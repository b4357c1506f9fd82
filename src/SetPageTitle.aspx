<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.SetPageTitle" CodeBehind="SetPageTitle.aspx.cs" %>
<html><body><form runat="server">
<w:GroupBox id="GroupBoxForPageTitle" runat="server">Page title: <w:EditBox id="ebDispName" runat="server" /></w:GroupBox>
<w:NavigationBar id="NavigationBar1" runat="server"><w:Button runat="server" Text="Save" Handler="OnPageTitleSave" /></w:NavigationBar>
</form></body></html>
