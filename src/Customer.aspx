<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Customer.aspx.cs" Inherits="Customer" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Customer</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<h2 id="order_org" runat="server"></h2>
<asp:Button ID="O" runat="server" Text="Pending orders" OnClick="O_Click" />
<asp:Button ID="Button1" runat="server" Text="All orders" OnClick="Button1_Click" />
<asp:Button ID="Button4" runat="server" Text="Complaints" OnClick="Button4_Click" />
<asp:Button ID="Button5" runat="server" Text="Reservations" OnClick="Button5_Click" />
<asp:Button ID="Button2" runat="server" Text="Customer" OnClick="Button2_Click" />
<asp:Button ID="Button3" runat="server" Text="Order" OnClick="front_Click" />
<asp:Button ID="back" runat="server" Text="Back" OnClick="back_Click" />
<h3 id="H2" runat="server">No record found for this number</h3>
<asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="profile_PageIndexChanging" OnRowCommand="GridView2_RowCommand">
  <Columns>
    <asp:BoundField DataField="cid" HeaderText="Id" />
    <asp:BoundField DataField="firstname" HeaderText="Name" />
    <asp:BoundField DataField="phone" HeaderText="Phone" />
    <asp:BoundField DataField="phone2" HeaderText="Phone 2" />
    <asp:BoundField DataField="address" HeaderText="Address" />
    <asp:TemplateField><ItemTemplate>
      <asp:Button ID="pick" runat="server" Text="Action" CommandName="Action" CommandArgument='<%# Eval("cid") %>' />
    </ItemTemplate></asp:TemplateField>
  </Columns>
</asp:GridView>
<div id="Div1" runat="server">
  <label>First name <input type="text" id="firstname" runat="server" /></label>
  <label>Last name <input type="text" id="lastname" runat="server" /></label>
  <label>Phone <input type="text" id="phone" runat="server" /></label>
  <label>Phone 2 <input type="text" id="phone2" runat="server" /></label>
  <label>City <asp:DropDownList ID="DropDownList1" runat="server" DataTextField="city_name" DataValueField="city_id" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged"><asp:ListItem /></asp:DropDownList></label>
  <label>Area <asp:DropDownList ID="DropDownList2" runat="server" DataTextField="area_name" DataValueField="area_id" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="DropDownList2_SelectedIndexChanged" /></label>
  <label>Branch area <asp:DropDownList ID="DropDownList3" runat="server" DataTextField="brancharea_name" DataValueField="brancharea_id" /></label>
  <label>Branch <asp:DropDownList ID="DropDownList4" runat="server" DataTextField="branch_name" DataValueField="branch_id" AutoPostBack="true" OnSelectedIndexChanged="DropDownList4_SelectedIndexChanged" /></label>
  <label>Address <input type="text" id="address" runat="server" /></label>
  <label>Description <input type="text" id="description" runat="server" /></label>
  <label>Minimum order <asp:Label ID="dmin" runat="server" /></label>
  <label>Delivery charge <asp:Label ID="dcharge" runat="server" /></label>
  <label>Delivery time <asp:Label ID="dtime" runat="server" /></label>
  <asp:Button ID="submitbtn" runat="server" Text="Save new customer" OnClick="submit_Click" />
  <asp:Button ID="ok" runat="server" Text="Update" OnClick="ok_Click" />
  <label>Complaint note <textarea id="Textarea1" runat="server"></textarea></label>
  <asp:Button ID="send" runat="server" Text="Send" OnClick="send_Click" />
</div>
<div id="orderdiv" runat="server">
  <asp:Label ID="orderlbl" runat="server" Text="No pending orders" />
  <asp:GridView ID="orders" runat="server" AllowPaging="true" OnPageIndexChanging="orders_PageIndexChanging" />
</div>
<div id="Allorderdiv" runat="server">
  <h3 id="H1" runat="server">No orders</h3>
  <asp:GridView ID="GridView1" runat="server" AllowPaging="true" OnPageIndexChanging="Allorders_PageIndexChanging" />
</div>
<div id="complaindiv" runat="server">
  <h3 id="H3" runat="server">No complaints</h3>
  <asp:GridView ID="GridView3" runat="server" AllowPaging="true" OnPageIndexChanging="complain_PageIndexChanging" />
</div>
<div id="reservediv" runat="server">
  <h3 id="H4" runat="server">No reservations</h3>
  <asp:GridView ID="GridView4" runat="server" AllowPaging="true" OnPageIndexChanging="reserve_PageIndexChanging" />
</div>
</form>
</body>
</html>
