<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.DetailPageSummary" CodeBehind="DetailPageSummary.aspx.cs" %>
<html><body><form runat="server">
<w:GroupBox id="GroupBox1" runat="server"><w:Label id="Label1" runat="server" Text="The detail page was created." />
<w:TextTemplate id="TextTemplate1" runat="server" Text="Edit it now, or finish." /></w:GroupBox>
<w:NavigationBar id="NavigationBar1" runat="server"><w:Button runat="server" Text="Edit Detail Page" Handler="OnEditDetailPageClick" />
<w:Button runat="server" Text="Finish" Handler="OnFinishDetailPageClick" /></w:NavigationBar>
</form></body></html>
