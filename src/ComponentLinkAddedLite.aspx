<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.ComponentLinkAddedLite" CodeBehind="ComponentLinkAddedLite.aspx.cs" %>
<html><body><form runat="server">
<w:SubProcessBox id="SubProcessBox1" runat="server">The component was linked to the page.</w:SubProcessBox>
<w:NavigationBar id="NavigationBar1" runat="server"><w:Button runat="server" Text="Finish" Handler="FinishLink" /></w:NavigationBar>
</form></body></html>
