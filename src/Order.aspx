<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Order.aspx.cs" Inherits="Order" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Order</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<h2 id="order_org" runat="server"></h2>
<label>Agent <asp:Label ID="agentname" runat="server" /></label>
<asp:Button ID="ordbtn" runat="server" Text="New order" OnClick="orderbtn_Click" />
<asp:Button ID="complainbtn" runat="server" Text="Complaint" OnClick="complainbtn_Click" />
<asp:Button ID="reservebtn" runat="server" Text="Reservation" OnClick="reservebtn_Click" />
<asp:Button ID="end" runat="server" Text="End call" OnClick="end_Click" />
<label>Category <asp:DropDownList ID="cat" runat="server" DataTextField="catname" DataValueField="catid" AutoPostBack="true" OnSelectedIndexChanged="cat_SelectedIndexChanged" /></label>
<label>Subcategory <asp:DropDownList ID="Subcat" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Subcat_SelectedIndexChanged" /></label>
<label>Item <asp:DropDownList ID="Item" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Item_SelectedIndexChanged" /></label>
<label><asp:Label ID="unitlbl" runat="server" Text="Unit size" /> <asp:DropDownList ID="unitsize" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Unit_SelectedIndexChanged" /></label>
<label>Deal <asp:DropDownList ID="Deals" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Deals_SelectedIndexChanged" /></label>
<label>Option A <asp:DropDownList ID="DropDownList1" runat="server" DataTextField="optionA" DataValueField="optionA" /></label>
<label>Option B <asp:DropDownList ID="DropDownList2" runat="server" DataTextField="optionB" DataValueField="optionB" /></label>
<label>Deal description <textarea id="Textarea1" runat="server"></textarea></label>
<label>Price <asp:TextBox ID="TextBox9" runat="server" /></label>
<label>Quantity <asp:TextBox ID="qty" runat="server" /></label>
<label>Instruction <textarea id="instruct" runat="server"></textarea></label>
<asp:Button ID="add" runat="server" Text="Add" OnClick="Add_Click" />
<asp:GridView ID="Gridview1" runat="server" AutoGenerateColumns="false" OnRowDeleting="RowDeleting" OnSelectedIndexChanged="Gridview1_SelectedIndexChanged">
  <Columns>
    <asp:BoundField DataField="RowNumber" HeaderText="#" />
    <asp:TemplateField HeaderText="Item"><ItemTemplate><asp:TextBox ID="TextBox1" runat="server" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="Unit size"><ItemTemplate><asp:TextBox ID="TextBox2" runat="server" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="Option A"><ItemTemplate><asp:TextBox ID="TextBox3" runat="server" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="Option B"><ItemTemplate><asp:TextBox ID="TextBox4" runat="server" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="Price"><ItemTemplate><asp:TextBox ID="TextBox5" runat="server" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="Quantity"><ItemTemplate><asp:TextBox ID="TextBox6" runat="server" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="Instruction"><ItemTemplate><asp:TextBox ID="TextBox7" runat="server" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField><ItemTemplate><asp:Button ID="del" runat="server" Text="Delete" CommandName="Delete" /></ItemTemplate></asp:TemplateField>
  </Columns>
</asp:GridView>
<label>Total <asp:Label ID="grandtot" runat="server" Text="0" /></label>
<label>Minimum order <asp:Label ID="dmin" runat="server" /></label>
<label>Delivery charge <asp:Label ID="dcharge" runat="server" /></label>
<label>Delivery time <asp:Label ID="dtime" runat="server" /></label>
<label>Pending orders <asp:DropDownList ID="linked" runat="server" /></label>
<asp:Button ID="link" runat="server" Text="Link" OnClick="link_Click" />
<label>Description <textarea id="desc" runat="server"></textarea></label>
<label>Takeaway <asp:CheckBox ID="takeaway" runat="server" /></label>
<input type="hidden" id="recep" runat="server" />
<asp:LinkButton ID="submit" runat="server" Text="Submit order" OnClick="submit_Click" />
<label>Order number <asp:Label ID="orderno" runat="server" /></label>
<label>Gross amount <asp:Label ID="grossamt" runat="server" /></label>
</form>
</body>
</html>
