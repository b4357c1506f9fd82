<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.CreateAgencySearchForm" CodeBehind="CreateAgencySearchForm.aspx.cs" %>
<html><body><form runat="server">
<w:TextTemplate id="TextTemplate1" runat="server" Text="Enter the name of the new search form." />
<w:EditBox id="ebFormName" runat="server" />
<w:NavigationBar id="nbNavBar" runat="server"><w:Button runat="server" Text="Next" Handler="OnNextButtonClicked" /></w:NavigationBar>
</form></body></html>
