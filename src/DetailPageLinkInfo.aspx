<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.DetailPageLinkInfo" CodeBehind="DetailPageLinkInfo.aspx.cs" %>
<html><body><form runat="server">
<w:Label id="label1" runat="server" Text="Component: " /><w:Label id="lblCompName" runat="server" />
<w:GroupBox id="GroupBoxInstructions" runat="server"><w:TextTemplate id="TextTemplate1" runat="server" Text="Pick the table of the detail page." />
<w:TextTemplate id="TextTemplate2" runat="server" Text="Name the class of the detail page." /></w:GroupBox>
<w:Label id="label2" runat="server" Text="Tables" /> <w:Grid id="GdChildTblMoniker" runat="server" />
<w:Label id="label4" runat="server" Text="Class name" /> <w:EditBox id="ebClassName" runat="server" /> <w:Label id="label5" runat="server" />
<w:NavigationBar id="NavigationBar1" runat="server"><w:Button runat="server" Text="Add Table" Handler="OnAddTableClick" />
<w:Button runat="server" Text="Edit Table" Handler="OnEditTableClicked" /> <w:Button runat="server" Text="Schema Manager" Handler="OnSchemaManagerClick" />
<w:Button runat="server" Text="Next" Handler="NextButtonClicked" /></w:NavigationBar>
</form></body></html>
