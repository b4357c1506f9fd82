<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.ComponentLinkAdded" CodeBehind="ComponentLinkAdded.aspx.cs" %>
<html><body><form runat="server">
<w:SubProcessBox id="SubProcessBox1" runat="server"><w:Label id="Label4" runat="server" Text="The component was linked to the page." />
<w:Button id="button1" runat="server" Text="Create Control Collection" Handler="NextCreateContButtonClicked" /></w:SubProcessBox>
<w:NavigationBar id="NavigationBar1" runat="server"><w:Button id="button2" runat="server" Text="Finish" Handler="FinishLink" />
<w:Button id="button3" runat="server" Text="Close" Handler="FinishLink" /></w:NavigationBar>
</form></body></html>
