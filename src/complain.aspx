<%@ Page Language="C#" AutoEventWireup="true" CodeFile="complain.aspx.cs" Inherits="complain" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Complaint</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<h2 id="order_org" runat="server"></h2>
<label>Agent <asp:Label ID="agentname" runat="server" /></label>
<asp:Button ID="orderbtn" runat="server" Text="Order" OnClick="orderbtn_Click" />
<asp:Button ID="reservebtn" runat="server" Text="Reservation" OnClick="reservebtn_Click" />
<asp:Button ID="back" runat="server" Text="End call" OnClick="back_Click" />
<label>Name <input type="text" id="name" runat="server" /></label>
<label>Phone <input type="text" id="phone" runat="server" /></label>
<asp:GridView ID="GridView1" runat="server" AllowPaging="true" OnPageIndexChanging="order_PageIndexChanging" OnRowCommand="GridView1_RowCommand">
  <Columns>
    <asp:TemplateField><ItemTemplate>
      <asp:Button ID="pick" runat="server" Text="Select" CommandName="Pick" CommandArgument='<%# Eval("oid") %>' />
    </ItemTemplate></asp:TemplateField>
  </Columns>
</asp:GridView>
<label><asp:RadioButton ID="order" runat="server" GroupName="about" Text="About an order" AutoPostBack="true" OnCheckedChanged="order_CheckedChanged" /></label>
<label><asp:RadioButton ID="nonorder" runat="server" GroupName="about" Text="Not about an order" AutoPostBack="true" OnCheckedChanged="nonorder_CheckedChanged" /></label>
<label>Order number <asp:Label ID="orderno" runat="server" /></label>
<label>Type <select id="type" runat="server"><option>Late delivery</option><option>Food quality</option><option>Staff</option><option>Other</option></select></label>
<label>Priority <select id="priority" runat="server"><option>High</option><option>Medium</option><option>Low</option></select></label>
<label>Description <textarea id="description" runat="server"></textarea></label>
<asp:Button ID="send" runat="server" Text="Send" OnClick="send_Click" />
<label>Complaint number <asp:Label ID="complainid" runat="server" /></label>
<asp:Button ID="cmpbtn" runat="server" Text="New complaint" OnClick="complainbtn_Click" />
</form>
</body>
</html>
