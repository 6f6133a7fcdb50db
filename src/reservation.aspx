<%@ Page Language="C#" AutoEventWireup="true" CodeFile="reservation.aspx.cs" Inherits="reservation" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Reservation</title></head>
<body>
<form id="form1" runat="server">
<h2 id="order_org" runat="server"></h2>
<label>Agent <asp:Label ID="agentname" runat="server" /></label>
<asp:Button ID="orderbtn" runat="server" Text="Order" OnClick="orderbtn_Click" />
<asp:Button ID="complainbtn" runat="server" Text="Complaint" OnClick="complainbtn_Click" />
<asp:Button ID="reservebtn" runat="server" Text="New reservation" OnClick="reservebtn_Click" />
<asp:Button ID="back" runat="server" Text="End call" OnClick="back_Click" />
<label>Name <input type="text" id="name" runat="server" /></label>
<label>Phone <input type="text" id="phone" runat="server" /></label>
<label>Date (yyyy-mm-dd) <input type="text" id="dateofreserve" runat="server" /></label>
<label>Time <asp:TextBox ID="timepicker1" runat="server" /></label>
<label>Guests <input type="text" id="Text1" runat="server" /></label>
<label>Children <input type="text" id="Text2" runat="server" /></label>
<label>Chairs <input type="text" id="Text3" runat="server" /></label>
<label>Senior citizens <input type="text" id="Text4" runat="server" /></label>
<label>Wheelchairs <input type="text" id="Text5" runat="server" /></label>
<label>Smoking <asp:CheckBox ID="smoke" runat="server" /></label>
<label>Type <select id="type" runat="server"><option>Family</option><option>Birthday</option><option>Business</option></select></label>
<label>Note <textarea id="description" runat="server"></textarea></label>
<asp:Button ID="send" runat="server" Text="Book" OnClick="send_Click" />
<div id="reserveinfo" runat="server">Reservation number <asp:Label ID="reserveno" runat="server" /></div>
</form>
</body>
</html>
