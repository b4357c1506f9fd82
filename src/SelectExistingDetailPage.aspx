<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.SelectExistingDetailPage" CodeBehind="SelectExistingDetailPage.aspx.cs" %>
<html><body><form runat="server">
<w:GroupBox id="GroupBox1" runat="server"><w:TextTemplate id="TextTemplate1" runat="server" Text="Pick the detail page to copy." />
<w:EditBox id="ebDetailPage" runat="server" /> <w:Button runat="server" Text="..." Handler="OnPopupDetailClick" />
<w:TextTemplate id="TextTemplate2" runat="server" Text="Its control collection is copied." /></w:GroupBox>
<w:NavigationBar id="NavigationBar1" runat="server"><w:Button runat="server" Text="Previous" Handler="OnPreviousExistingDetailClick" />
<w:Button runat="server" Text="Next" Handler="OnNextExistingDetailClick" /></w:NavigationBar>
</form></body></html>
