<%@ Page Language="C#" AutoEventWireup="true" CodeFile="home.aspx.cs" Inherits="home" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Home</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:Timer ID="Timer1" runat="server" Interval="5000" OnTick="Timer1_Tick" />
<label>Shop <asp:DropDownList ID="location" runat="server" /></label>
<label>Caller's number <input type="text" id="customer" runat="server" /></label>
<asp:Button ID="submitbtn" runat="server" Text="Submit" OnClick="submit_Click" />
</form>
</body>
</html>
