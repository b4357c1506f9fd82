<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.LinkBusinessObjectInfo" CodeBehind="LinkBusinessObjectInfo.aspx.cs" %>
<html><body><form runat="server">
<w:Label id="lblPageName" runat="server" Text="Page: " /> <w:Label id="lblPrimaryComponent" runat="server" />
<w:Splitter id="Splitter1" runat="server">
<w:GroupBox id="GroupBoxTree" runat="server"><w:Tree id="trComp" runat="server" Handler="OnClickComponentNode" /></w:GroupBox>
<w:GroupBox id="GroupBoxGrid" runat="server"><w:Grid id="GdChildTblMoniker" runat="server" /></w:GroupBox>
</w:Splitter>
<w:GroupBox id="GroupBoxInstructions" runat="server"><w:TextTemplate id="TextTemplate2" runat="server" Text="Pick a business object, then the table to link, and name the link." />
<w:Label id="Label3" runat="server" Text="Class name" /> <w:EditBox id="ebClassName" runat="server" /> Title <w:EditBox id="ebDispName" runat="server" /></w:GroupBox>
<w:NavigationBar id="NavigationBar1" runat="server"><w:Button runat="server" Text="Add Table" Handler="OnAddTableClick" />
<w:Button runat="server" Text="Edit Table" Handler="OnEditTableClicked" /> <w:Button runat="server" Text="Next" Handler="NextButtonClicked" /></w:NavigationBar>
</form></body></html>
