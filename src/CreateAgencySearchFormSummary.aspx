<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.CreateAgencySearchFormSummary" CodeBehind="CreateAgencySearchFormSummary.aspx.cs" %>
<html><body><form runat="server">
<w:Label id="Label1" runat="server" Text="The search form was created." />
<w:NavigationBar id="NavigationBar1" runat="server"><w:Button runat="server" Text="Edit Search Form" Handler="OnClickEditSearchForm" />
<w:Button runat="server" Text="Close" Handler="OnClickCloseButton" /></w:NavigationBar>
</form></body></html>
