<%@ Page Language="C#" Inherits="Welririx.Core.AgencyUtils.SynchronizePrompt" CodeBehind="SynchronizePrompt.aspx.cs" %>
<html><body><form runat="server">
<w:Label id="lblMessage" runat="server" Text="The table is not synchronized with the database. Synchronize it now?" />
<w:NavigationBar id="NavigationBar1" runat="server"><w:Button runat="server" Text="Save" Handler="OnSaveSynchClick" />
<w:Button runat="server" Text="Cancel" Handler="OnCancelSynchClick" /></w:NavigationBar>
</form></body></html>
