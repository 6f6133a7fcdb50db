/*
 * Takes phone orders for the customer held in session. On every request it checks the session
 * customer and shop, and on first load it fills the category list, the pending-order list, the
 * delivery terms and a one-row order grid. Category, subcategory, item and unit (or deal and its
 * two option lists) form a chain of dropdowns: each change handler clears and refills the next
 * list, and the unit or deal handler puts the chosen price into TextBox9. The Add handler copies
 * the current choice into the grid's last row, appends a new blank row, keeps the whole table in
 * ViewState["CurrentTable"] and recomputes the total with grtotal2. Submit saves the order and its
 * lines in one transaction and works out the payable amount. When the branch has printing enabled,
 * it also writes a text receipt to disk and queues it in PrintServer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.IO;

public partial class Order : System.Web.UI.Page 
{
    /// <summary>
    /// data holds the session customer id and data2 the session location. check_data sets both at
    /// the start of every request, because fields of a page object do not survive from one postback
    /// to the next; order_for, submit_Click and the printing code read them later in the same
    /// request.
    /// </summary>
    String data,data2;
    /// <summary>
    /// check_data runs first, so a request without a valid customer is transferred away before any
    /// other query uses the session ids. The lists, grid and delivery labels are built only on the
    /// first load; on postbacks the page keeps what was already there and the change handlers keep
    /// the lists in step.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        check_data();

        // order_for looks up the shop with the field data2, which check_data has just set from
        // Session["location"].
        order_for(data2);

        if (!IsPostBack) 
        {
            get_cat();
            // Called directly so that the subcategory or deal list matches the first category
            // bound just above, before the user has changed anything.
            cat_SelectedIndexChanged(this,  EventArgs.Empty);
            // Creates the single blank row the grid starts from; AddNewRowToGrid, grtotal2 and
            // submit_Click all depend on ViewState["CurrentTable"] being present.
            SetInitialRow();
            get_orders();
            delivery_det();
            qty.Text = "1";     //set qty default for this session as 1

        }
        // Hidden on every request; submit_Click runs after Page_Load and makes it visible again
        // only in the response to a successful submit.
        ordbtn.Visible = false;
    }

    //displays shop name
    private void  order_for (String a)
    {
        // The logged-in user's name shown here is also what submit_Click stores as the order's
        // agent.
        agentname.Text = HttpContext.Current.User.Identity.Name;
        string sql_query = "select shopname from Shop where shopno = @shopno ";
        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection sqlcon = new SqlConnection(CS))
        {
            SqlCommand sqlcom = new SqlCommand(sql_query, sqlcon);
            sqlcom.Parameters.AddWithValue("@shopno", data2);
            SqlDataAdapter adp = new SqlDataAdapter(sqlcom);
            DataSet ds = new DataSet();
            adp.Fill(ds, "Shop");
            // Expects a Shop row for the session location; if there is none, Rows[0] throws.
            order_org.InnerText = ds.Tables["Shop"].Rows[0]["shopname"].ToString();
        }
    }

    //displays delivery details
    protected void delivery_det()
    {
        // Both session values must exist, because ToString on a missing entry throws
        // NullReferenceException.
        string bid = Session["branchid"].ToString();
        String area;
        string Cus_ID = Session["cusid"].ToString();

        string conStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        String query2 = "select area from Customer where cid = @cid";
        using (SqlConnection sqlcon = new SqlConnection(conStr))
        {
            sqlcon.Open();
            using (SqlCommand sqlcmd2 = new SqlCommand(query2, sqlcon))
            {
                sqlcmd2.Parameters.AddWithValue("@cid", Cus_ID);
                // The customer's area decides which delivery terms apply; with no customer row
                // ExecuteScalar returns null and ToString throws.
                area = sqlcmd2.ExecuteScalar().ToString();
            }
            // branch_concat is looked up by branch and area together, so one branch can show a
            // different minimum, charge and time for each area.
            String query = "select min_delivery,delivery_charge,delivery_time from branch_concat where branch_id = @bid and area_id = @area";
            SqlCommand sqlcmd= new SqlCommand(query, sqlcon);
            sqlcmd.Parameters.AddWithValue("@bid", bid);
            sqlcmd.Parameters.AddWithValue("@area", area);
            SqlDataAdapter adp = new SqlDataAdapter(sqlcmd);
            DataSet ds = new DataSet();
            adp.Fill(ds, "branch_concat");
            // These labels carry working values, not just display text: submit_Click compares the
            // order total with dmin and adds dcharge for delivery orders.
            dmin.Text = (ds.Tables["branch_concat"].Rows[0]["min_delivery"]).ToString();
            dcharge.Text = (ds.Tables["branch_concat"].Rows[0]["delivery_charge"]).ToString();
            dtime.Text = (ds.Tables["branch_concat"].Rows[0]["delivery_time"]).ToString();
            sqlcon.Close();
        }
    }

    //gets the category variables
    protected void get_cat()
    {
        string bid = Session["branchid"].ToString();
        // Only categories of the session branch are offered.
        string query = "select catid, catname from category where branchid = @bid";
        string conStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;

        using (SqlConnection sqlcon = new SqlConnection(conStr))
        {
            sqlcon.Open();
            using (SqlCommand sqlcmd = new SqlCommand(query, sqlcon))
            {
                sqlcmd.Parameters.AddWithValue("@bid", bid);
                SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
                DataTable dt = new DataTable();
                adapter.Fill(dt);
                cat.DataSource = dt;
                // After binding, the first category is selected, and Page_Load passes that
                // category on to cat_SelectedIndexChanged.
                cat.DataBind();
            }
            sqlcon.Close();
        }
    }

    //gets the information about the orders pending
    protected void get_orders()
    {
        string bid = Session["branchid"].ToString();
        string cid = Session["cusid"].ToString();
        // Lists this customer's orders at this branch that are still marked pending '1'.
        // submit_Click inserts new orders with pending '1', so they show up here the next time the
        // page first loads.
        string query = "select oid,ordertime from [Order] where orderbranch=@bid and ordername =@cid and pending ='1'";
        string conStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection sqlcon = new SqlConnection(conStr))
        {
            sqlcon.Open();
            using (SqlCommand sqlcmd = new SqlCommand(query, sqlcon))
            {
                sqlcmd.Parameters.AddWithValue("@bid", bid);
                sqlcmd.Parameters.AddWithValue("@cid", cid);
                SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
                DataTable dt = new DataTable();
                adapter.Fill(dt);
                linked.DataSource = dt;
                linked.DataTextField = "ordertime";     // text field name of table dispalyed in dropdown
                // The order id is the value and the order time is the visible text; link_Click
                // copies the value into the order description.
                linked.DataValueField = "oid";
                //bind dropdownlist by data
                linked.DataBind();  //binding dropdownlist
            }
            sqlcon.Close();
        }
    }

    //check to ensure that the customer is logged in | if not customer is directed to login page
    protected void check_data()
    {
        try
        {
            // A missing session key makes ToString throw NullReferenceException; the catch below
            // then sends the user to home.aspx.
            data = Session["cusid"].ToString();
            data2 = Session["location"].ToString();
            string conStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
            using (SqlConnection sqlcon = new SqlConnection(conStr))
            {
                string query = "select phone from customer where cid=@cid";
                SqlCommand sqlcmd = new SqlCommand(query, sqlcon);
                sqlcmd.Parameters.AddWithValue("@cid", data);
                DataTable dt = new DataTable();
                sqlcon.Open();
                SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
                adapter.Fill(dt);
                sqlcon.Close();
                // Only the existence of a customer row is checked and the phone value itself is
                // not used; with no row the user goes to Customer.aspx.
                if (dt.Rows.Count > 0)
                {
                }
                else
                {
                    Server.Transfer("Customer.aspx");
                }
            }
        }
        catch (NullReferenceException)
        {
            Server.Transfer("home.aspx");
        }

    }

    //ddl subcategory
    protected void cat_SelectedIndexChanged(object sender, EventArgs e)
    {

        // Clears the lists further down the chain, so no item or unit from the previous category
        // can still be chosen.
        Subcat.Items.Clear();
        Item.Items.Clear();
        unitsize.Items.Clear();
        string cs;

        // Counts rows that are both this category and flagged as deals; any count other than zero
        // switches the form to the deal path.
        string qry = "select count(catname) from Category where Isdeal = '1' and catid=@catid ";

        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection sqlcon = new SqlConnection(CS))
        {
            sqlcon.Open();
            SqlCommand sqlcmd = new SqlCommand(qry, sqlcon);
            // cat.SelectedItem is null when the category list is empty, so this line throws in
            // that case.
            sqlcmd.Parameters.AddWithValue("@catid", cat.SelectedItem.Value);
            String dealcount = sqlcmd.ExecuteScalar().ToString();

            // ExecuteScalar's result has been turned into text, so it is compared with the string
            // "0".
            if (dealcount == "0")
            {
                Subcat.Visible = true;
                Item.Visible = true;
                unitsize.Visible = true;
                Deals.Visible = false;
                unitlbl.Visible = true;
                // On the item path the option lists are disabled but each gets one placeholder
                // entry, so AddNewRowToGrid can still read their SelectedItem text into Column3
                // and Column4.
                DropDownList1.Enabled = false;
                DropDownList2.Enabled = false;
                Textarea1.Visible = false;

                DropDownList1.Items.Clear();
                DropDownList1.Items.Add(" - - -  - - - ");
                DropDownList2.Items.Clear();
                DropDownList2.Items.Add(" - - -  - - - ");

                // Subcategories are reached through the concat link table; the subcategory and
                // item handlers below use the same table to reach items and units.
                cs = "select subcatid,subcatname from subcategory where subcatid in (select subcatid from concat where catid = @catid)";

                using (SqlCommand cmd = new SqlCommand(cs, sqlcon))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = sqlcon;
                    cmd.Parameters.AddWithValue("@catid", cat.SelectedItem.Value);
                    // A data reader can only be bound while its connection is open, which is why
                    // the connection is closed only after both branches.
                    Subcat.DataSource = cmd.ExecuteReader();
                    Subcat.DataTextField = "subcatname";
                    Subcat.DataValueField = "subcatid";
                    Subcat.DataBind();
                }
            }
            else
            {
                // Only deals marked available and linked to this category through deal_concat are
                // offered.
                cs = "select did,dealname from Deals where Isavailable = '1' and did in ( select did from deal_concat where catid=@catid )";
                Subcat.Visible = false;
                Item.Visible = false;
                unitsize.Visible = false;
                // The item-path controls are hidden, and the deal list, its description box and
                // both option lists are shown or enabled instead.
                Deals.Visible = true;
                Textarea1.Visible = true;
                unitlbl.Visible = false;
                DropDownList1.Enabled = true;
                DropDownList2.Enabled = true;

                using (SqlCommand cmd = new SqlCommand(cs, sqlcon))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = sqlcon;
                    cmd.Parameters.AddWithValue("@catid", cat.SelectedItem.Value);
                    Deals.DataSource = cmd.ExecuteReader();
                    Deals.DataTextField = "dealname";
                    Deals.DataValueField = "did";
                    Deals.DataBind();
                }
            }

            sqlcon.Close();
        }
    }

    //subcategory ddl
    protected void Subcat_SelectedIndexChanged(object sender, EventArgs e)
    {
        Item.Items.Clear();   //clears the item and unitsize boxes whenever there is a change in subcategory selected
        unitsize.Items.Clear();
        string strquery = "select itemid,itemname from item where itemid in (select itemid from concat where subcatid = @subcatid)";
        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection sqlcon = new SqlConnection(CS))
        {
            // This adapter is given the connection string and opens and closes its own connection
            // while filling.
            SqlDataAdapter adp = new SqlDataAdapter(strquery, CS);
            adp.SelectCommand.Parameters.AddWithValue("@subcatid", Subcat.SelectedItem.Value);
            DataSet ds = new DataSet();
            adp.Fill(ds, "Item");
            Item.DataSource = ds;
            Item.DataTextField = "itemname";     // text field name of table dispalyed in dropdown
            Item.DataValueField = "itemid";
            //bind dropdownlist by data
            Item.DataBind();  //binding dropdownlist
        }
    }

    //deals ddl
    protected void Deals_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Option A and option B are read from the same deal_opt rows linked to the deal, one
        // column for each list.
        string cs = "select optionA from deal_opt where optid in (select optid from deal_concat where did = @did)";
        string cs2 = "select optionB from deal_opt where optid in (select optid from deal_concat where did = @did)";
        string cs3 = "select price,description from Deals where did = @did";
        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection con = new SqlConnection(CS))
        {

            con.Open();

            using (SqlCommand cmd = new SqlCommand(cs, con))
            {
                cmd.Parameters.AddWithValue("@did", Deals.SelectedItem.Value);
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable();
                adp.Fill(dt);
                DropDownList1.DataSource = dt;
                DropDownList1.DataBind();
            }

            using (SqlCommand cmd2 = new SqlCommand(cs2, con))
            {
                cmd2.Parameters.AddWithValue("@did", Deals.SelectedItem.Value);
                SqlDataAdapter adp = new SqlDataAdapter(cmd2);
                DataTable dt = new DataTable();
                adp.Fill(dt);
                DropDownList2.DataSource = dt;
                DropDownList2.DataBind();
            }

            SqlCommand cmd3 = new SqlCommand(cs3, con);
            cmd3.Parameters.AddWithValue("@did", Deals.SelectedItem.Value);
            SqlDataAdapter adp2 = new SqlDataAdapter(cmd3);
            DataSet ds = new DataSet();
            adp2.Fill(ds, "Deals");
            // The deal price goes into TextBox9, the same box the unit handler fills, so
            // AddNewRowToGrid takes the price from one place on both paths. Rows[0] expects the
            // deal to exist.
            TextBox9.Text = (ds.Tables["Deals"].Rows[0]["price"]).ToString();
            Textarea1.InnerText = (ds.Tables["Deals"].Rows[0]["description"]).ToString();
            con.Close();
        }
    }

    //item ddl
    protected void Item_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Units are cleared first, so an item with no available units leaves the list empty
        // instead of showing the previous item's units.
        unitsize.Items.Clear();
        // Only units with available = 1 are listed, reached through the concat link table.
        string query = "select unitid,unitsize from Unit where available = 1 and unitid in (select unitid from concat where itemid = @itemid)";
        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection sqlcon = new SqlConnection(CS))
        {
            SqlDataAdapter adp = new SqlDataAdapter(query, CS);
            adp.SelectCommand.Parameters.AddWithValue("@itemid", Item.SelectedItem.Value);
            DataSet ds = new DataSet();
            adp.Fill(ds, "Unit");
            unitsize.DataSource = ds;
            unitsize.DataTextField = "unitsize";     // text field name of table dispalyed in dropdown
            unitsize.DataValueField = "unitid";
            //bind dropdownlist by data
            unitsize.DataBind();  //binding dropdownlist
        }
    }

    //when unit is selected, the price of the selected unit is displayed in the TextBox9 for the order
    protected void Unit_SelectedIndexChanged(object sender, EventArgs e)
    {
        string query = "select price from Unit where unitid=@unitid";
        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection sqlcon = new SqlConnection(CS))
        {
            SqlCommand sqlcmd = new SqlCommand(query, sqlcon);
            sqlcmd.Parameters.AddWithValue("@unitid", unitsize.SelectedItem.Value);
            SqlDataAdapter adp = new SqlDataAdapter(sqlcmd);
            DataSet ds = new DataSet();
            adp.Fill(ds, "Unit");
            // TextBox9 holds the unit price that AddNewRowToGrid copies into Column5; a matching
            // Unit row is expected.
            TextBox9.Text = (ds.Tables["Unit"].Rows[0]["price"]).ToString();
        }
    }

    //works when the order is submitted
    protected void submit_Click(object sender, EventArgs e)
    {
      // Both labels are parsed as whole numbers. For example, grandtot 450 against dmin 500 shows
      // the alert and nothing is saved.
      if (int.Parse(grandtot.Text) < int.Parse(dmin.Text))
        {
          ScriptManager.RegisterClientScriptBlock(this,this.GetType(),"alertMessage","alert('Order must exceed min Order limit!')",true);
          return;
        }
        int maxoid;
        String now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");   // used in multiple occasions later on so is set to a behind the scene variable
        // receipt later finds the saved rows by this exact text, which is cut to whole seconds, so
        // the same value is used for every ordertime written below.
        Session["now"] = now;
        int i = 0;
        string bid = Session["branchid"].ToString();
        String pickup;
        // pickup is stored as '1' for takeaway and '0' for delivery; the same checkbox decides
        // below whether the delivery charge is added.
        if (takeaway.Checked)
        {
            pickup = "1";
        }
        else{ pickup = "0";}

        string query = "select last_oid from tbl_branch with (updlock) where branch_id=@bid";
        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;

        // Without the grid table in view state there are no lines to save, so no order is written
        // at all.
        if (this.ViewState["CurrentTable"] != null)
        {

            using (SqlConnection sqlcon = new SqlConnection(CS))
            {
                sqlcon.Open();
                // the number is read, used and advanced in one transaction that locks the branch row
                SqlTransaction tran = sqlcon.BeginTransaction();
                using (SqlCommand cmd = new SqlCommand(query, sqlcon, tran))
                {
                    cmd.Parameters.AddWithValue("@bid", bid);
                    // last_oid is the branch's last issued number and the new order takes the next
                    // one. For example, 41 gives order 42, which is shown in orderno, used for
                    // every line and written back below.
                    maxoid = Int32.Parse(cmd.ExecuteScalar().ToString());
                }
                // New orders start with pending '1' and closed '0', which is the state get_orders
                // lists as pending.
                string query2 = "insert into [Order](oid,ordername,ordertime,pending,closed,orderbranch,description,pickup,agent) values(@oid,@ordername,@ordertime,'1','0',@orderbranch,@description,@pickup,@agent)";
                using (SqlCommand sqlcmd = new SqlCommand(query2, sqlcon, tran))
                {
                    sqlcmd.Parameters.AddWithValue("@oid", maxoid + 1);
                    sqlcmd.Parameters.AddWithValue("@ordername", data);
                    sqlcmd.Parameters.AddWithValue("@ordertime", now);
                    sqlcmd.Parameters.AddWithValue("@orderbranch", bid);
                    // desc may already contain the link sentence added by link_Click.
                    sqlcmd.Parameters.AddWithValue("@description", desc.InnerText);
                    sqlcmd.Parameters.AddWithValue("@pickup", pickup);
                    sqlcmd.Parameters.AddWithValue("@agent", agentname.Text);
                    sqlcmd.ExecuteNonQuery();
                    orderno.Text = (maxoid + 1).ToString();
                    ordbtn.Visible = true;
                }

                // update last oid in branch table 

                string query3 = "update tbl_branch set last_oid = @lastoid,updated=CURRENT_TIMESTAMP where branch_id =@bid ";
                using (SqlCommand sqlcmd2 = new SqlCommand(query3, sqlcon, tran))
                {
                    sqlcmd2.Parameters.AddWithValue("@lastoid", maxoid + 1);
                    sqlcmd2.Parameters.AddWithValue("@bid", bid);
                    sqlcmd2.ExecuteNonQuery();
                }

                // The table normally ends with the blank row that AddNewRowToGrid appends, so the
                // loop runs Count - 1 times. With three rows it saves grid rows 0 and 1 and skips
                // the blank third row.
                DataTable dt = (DataTable)ViewState["CurrentTable"];
                if (dt.Rows.Count > 0)
                {
                    for (int x = 1; x <= dt.Rows.Count - 1; x++)
                    {
                        // Values are read from the grid's text boxes rather than from the table; i
                        // counts the grid row, while x only counts passes.
                        TextBox box1 = (TextBox)Gridview1.Rows[i].Cells[1].FindControl("TextBox1");
                        TextBox box2 = (TextBox)Gridview1.Rows[i].Cells[2].FindControl("TextBox2");
                        TextBox box3 = (TextBox)Gridview1.Rows[i].Cells[3].FindControl("TextBox3");
                        TextBox box4 = (TextBox)Gridview1.Rows[i].Cells[4].FindControl("TextBox4");
                        TextBox box5 = (TextBox)Gridview1.Rows[i].Cells[5].FindControl("TextBox5");
                        TextBox box6 = (TextBox)Gridview1.Rows[i].Cells[6].FindControl("TextBox6");
                        TextBox box7 = (TextBox)Gridview1.Rows[i].Cells[7].FindControl("TextBox7");
                        // The seven boxes map to Orderdetail in the same order as Column1 to
                        // Column7: item, unit size, option A, option B, price, qty, instruction.
                        string query4 = "insert into Orderdetail(itemname,unitsize,optA,optB,price,qty,instruction,oid,orderbranch,ordertime) values(@itemname,@unitsize,@optA,@optB,@price,@qty,@instruction,@oid,@orderbranch,@ordertime)";
                        SqlCommand sqlcmd3 = new SqlCommand(query4, sqlcon, tran);
                        sqlcmd3.Parameters.AddWithValue("@itemname", box1.Text);
                        sqlcmd3.Parameters.AddWithValue("@unitsize", box2.Text);
                        sqlcmd3.Parameters.AddWithValue("@optA", box3.Text);
                        sqlcmd3.Parameters.AddWithValue("@optB", box4.Text);
                        sqlcmd3.Parameters.AddWithValue("@price", box5.Text);
                        sqlcmd3.Parameters.AddWithValue("@qty", box6.Text);
                        sqlcmd3.Parameters.AddWithValue("@instruction", box7.Text);
                        // Each line carries the order id, branch and the same time text, which is
                        // how receipt finds the lines again.
                        sqlcmd3.Parameters.AddWithValue("@oid", maxoid + 1);
                        sqlcmd3.Parameters.AddWithValue("@orderbranch", bid);
                        sqlcmd3.Parameters.AddWithValue("@ordertime", now);
                        sqlcmd3.ExecuteNonQuery();
                        i++;

                    }
                }
                // Nothing from this submit is kept unless the commit is reached, so the number,
                // the order row and its lines are stored together.
                tran.Commit();
                sqlcon.Close();

                // Delivery orders add the branch charge: for example, a total of 1200 plus a
                // charge of 150 gives 1350. Takeaway orders pay the plain total.
                if (!takeaway.Checked)
                {
                    double a = Convert.ToDouble(grandtot.Text);
                    double b = Convert.ToDouble(dcharge.Text);
                    grossamt.Text = (a + b).ToString();
                }

                else {
                    grossamt.Text = grandtot.Text;
                }
            }
            // Hidden after saving, so this response offers no second submit of the same grid.
            submit.Visible = false;

            // grossamt is set before receipt runs because the receipt prints it.
            if (check_printer())
            {
               receipt();
            }
        }


        else
        {
            Response.Write("ViewState is null");
        }
    }

  //queues the written order file for the branch printer in the PrintServer table
    protected void print(string ip,string name)
    {
        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;

        // The date is stored as yyyy-mm-dd text (style 121 cut to ten characters), the same shape
        // as the date folder receipt writes into. The flags mark the row as an order and not a
        // complaint or reservation.
        string query = "insert into PrintServer(printip,printname,filename,date,notify,isorder,iscomplaint,isreservation) values(@printip,@printname,@filename, convert(varchar(10), getdate(), 121),'0','1','0','0')";
               
                using (SqlConnection sqlcon = new SqlConnection(CS))
                {

                    sqlcon.Open();

                    using (SqlCommand cmd = new SqlCommand(query, sqlcon))
                    {
                        cmd.Parameters.AddWithValue("@printip", ip);
                        cmd.Parameters.AddWithValue("@printname", name);
                        // Only the order number is stored as filename; receipt names the file
                        // itself printname-ordernumber.txt.
                        cmd.Parameters.AddWithValue("@filename", orderno.Text);
                        cmd.ExecuteNonQuery();
                    }

                    sqlcon.Close();
                }

    }

      //works when add button is hit
      private void AddNewRowToGrid()
    {
        // The quantity typed for this selection becomes Column6 of the row being filled.
        string qtyV = qty.Text;
        int rowIndex = 0;
        if (ViewState["CurrentTable"] != null)
        {
            DataTable dtCurrentTable = (DataTable)ViewState["CurrentTable"];
            DataRow drCurrentRow = null;
            if (dtCurrentTable.Rows.Count > 0)
            {
                // Copies every grid row's text boxes back into the table, because edits made in
                // the grid exist only in the controls until now. i runs from 1 to Count and
                // indexes the table at i - 1.
                for (int i = 1; i <= dtCurrentTable.Rows.Count; i++)
                {
                    //extract the TextBox values
                    TextBox box1 = (TextBox)Gridview1.Rows[rowIndex].Cells[1].FindControl("TextBox1");
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("TextBox2");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("TextBox3");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("TextBox4");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("TextBox5");
                    TextBox box6 = (TextBox)Gridview1.Rows[rowIndex].Cells[6].FindControl("TextBox6");
                    TextBox box7 = (TextBox)Gridview1.Rows[rowIndex].Cells[7].FindControl("TextBox7");


                    // NewRow runs on every pass but only the last one is kept. Its RowNumber is
                    // Count + 1, the number of the blank row appended below.
                    drCurrentRow = dtCurrentTable.NewRow();
                    drCurrentRow["RowNumber"] = i + 1;
                    dtCurrentTable.Rows[i - 1]["Column1"] = box1.Text;
                    dtCurrentTable.Rows[i - 1]["Column2"] = box2.Text;
                    dtCurrentTable.Rows[i - 1]["Column3"] = box3.Text;
                    dtCurrentTable.Rows[i - 1]["Column4"] = box4.Text;
                    dtCurrentTable.Rows[i - 1]["Column5"] = box5.Text;
                    dtCurrentTable.Rows[i - 1]["Column6"] = box6.Text;
                    dtCurrentTable.Rows[i - 1]["Column7"] = box7.Text;

                    rowIndex++;
                }
                // rowIndex now equals Count, so rowIndex - 1 is the last row, normally the blank
                // one, and it receives the current selection. For example, after SetInitialRow the
                // single blank row becomes the first item and a blank row 2 is added.
                if (Deals.Visible)
                {
                    // A deal has no unit size, so dashes fill Column2.
                    dtCurrentTable.Rows[rowIndex-1]["Column1"] = Deals.SelectedItem.Text;
                    dtCurrentTable.Rows[rowIndex-1]["Column2"] = "- - - - - -";
                }
                else
                {
                    dtCurrentTable.Rows[rowIndex-1]["Column1"] = Item.SelectedItem.Text;
                    dtCurrentTable.Rows[rowIndex-1]["Column2"] = unitsize.SelectedItem.Text;
                }
                dtCurrentTable.Rows[rowIndex-1]["Column5"] = TextBox9.Text;
                // SelectedItem is null when a list is empty; the resulting NullReferenceException
                // is caught in Add_Click and shown as an alert.
                dtCurrentTable.Rows[rowIndex-1]["Column3"] = DropDownList1.SelectedItem.Text;
                dtCurrentTable.Rows[rowIndex-1]["Column4"] = DropDownList2.SelectedItem.Text;
                dtCurrentTable.Rows[rowIndex-1]["Column6"] = qtyV;
                dtCurrentTable.Rows[rowIndex-1]["Column7"] = instruct.InnerText;


                // Adds the new blank row at the end, where grtotal2, submit_Click and the next Add
                // expect it.
                dtCurrentTable.Rows.Add(drCurrentRow);
                ViewState["CurrentTable"] = dtCurrentTable;

                Gridview1.DataSource = dtCurrentTable;
                // The grid is rebuilt from the table, and SetPreviousData then writes the table
                // values into each row's text boxes.
                Gridview1.DataBind();
            }
        }
        else
        {
            Response.Write("ViewState is null");
        }


        //Set Previous Data on Postbacks
        SetPreviousData();
        // The total is computed from the text boxes that SetPreviousData has just filled, so this
        // call has to come after it.
        grtotal2();
    }

    //set the value of the controls in the gridview after the gridview has been rebound
    private void SetPreviousData()
    {
        int rowIndex = 0;
        if (ViewState["CurrentTable"] != null)
        {
            DataTable dt = (DataTable)ViewState["CurrentTable"];
            if (dt.Rows.Count > 0)
            {
                // Table row i is written into grid row i; this needs at least as many grid rows as
                // table rows, which holds right after binding to this table.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    TextBox box1 = (TextBox)Gridview1.Rows[rowIndex].Cells[1].FindControl("TextBox1");
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("TextBox2");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("TextBox3");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("TextBox4");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("TextBox5");
                    TextBox box6 = (TextBox)Gridview1.Rows[rowIndex].Cells[6].FindControl("TextBox6");
                    TextBox box7 = (TextBox)Gridview1.Rows[rowIndex].Cells[7].FindControl("TextBox7");


                    box1.Text = dt.Rows[i]["Column1"].ToString();
                    box2.Text = dt.Rows[i]["Column2"].ToString();
                    box3.Text = dt.Rows[i]["Column3"].ToString();
                    box4.Text = dt.Rows[i]["Column4"].ToString();
                    box5.Text = dt.Rows[i]["Column5"].ToString();
                    box6.Text = dt.Rows[i]["Column6"].ToString();
                    box7.Text = dt.Rows[i]["Column7"].ToString();


                    rowIndex++;
                }


            }
        }
    }

    //Initializes the gridview with 1 row
    private void SetInitialRow()
    {
        DataTable dt = new DataTable();
        DataRow dr = null;
        // All value columns are strings; price and qty are parsed only when totals are computed.
        dt.Columns.Add(new DataColumn("RowNumber", typeof(string)));
        dt.Columns.Add(new DataColumn("Column1", typeof(string)));
        dt.Columns.Add(new DataColumn("Column2", typeof(string)));
        dt.Columns.Add(new DataColumn("Column3", typeof(string)));
        dt.Columns.Add(new DataColumn("Column4", typeof(string)));
        dt.Columns.Add(new DataColumn("Column5", typeof(string)));
        dt.Columns.Add(new DataColumn("Column6", typeof(string)));
        dt.Columns.Add(new DataColumn("Column7", typeof(string)));
        dr = dt.NewRow();
        dr["RowNumber"] = 1;
        dr["Column1"] = string.Empty;
        dr["Column2"] = string.Empty;
        dr["Column3"] = string.Empty;
        dr["Column4"] = string.Empty;
        dr["Column5"] = string.Empty;
        dr["Column6"] = string.Empty;
        dr["Column7"] = string.Empty;
        // The grid starts with this one blank row, which AddNewRowToGrid fills and then follows
        // with another blank row.
        dt.Rows.Add(dr);

        ViewState["CurrentTable"] = dt;
        Gridview1.DataSource = dt;
        Gridview1.DataBind();
    }

    //deletes a row in the gridview.
    protected void RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        if (ViewState["CurrentTable"] != null)
        {
            DataTable dt = (DataTable)ViewState["CurrentTable"];
            DataRow drCurrentRow = null;
            int rowID = e.RowIndex;

            // A table with a single row is left untouched, so the grid always keeps a row for
            // AddNewRowToGrid to fill.
            if (dt.Rows.Count > 1)
            {
                // e.RowIndex is the grid row, and it matches the table row because the grid is
                // bound directly to this table.
                dt.Rows.Remove(dt.Rows[rowID]);
                drCurrentRow = dt.NewRow();
                ViewState["CurrentTable"] = dt;

                Gridview1.DataSource = dt;
                Gridview1.DataBind();

                // Numbers the first cell of every row except the last. For example, after one of
                // four rows is deleted, the first two remaining rows show 1 and 2.
                for (int i = 0; i < Gridview1.Rows.Count - 1; i++)
                {
                    Gridview1.Rows[i].Cells[0].Text = Convert.ToString(i + 1);
                }

                SetPreviousData();
                grtotal2();
            }
        }
    }

    protected void Gridview1_SelectedIndexChanged(object sender, EventArgs e)
    {
        
    }

    /// <summary>
    /// A NullReferenceException while adding, such as an empty dropdown, becomes an alert; the
    /// instruction box is cleared only when a row was actually added.
    /// </summary>
    protected void Add_Click(object sender, EventArgs e)
    {
        try
        {
              AddNewRowToGrid();
               instruct.InnerText = "";
        }

        catch (NullReferenceException)
        {
            ScriptManager.RegisterClientScriptBlock(this,this.GetType(),"alertMessage","alert('SELECT A VALID OPTION !!!')",true);
            return;
        }
    }

    //shows the "grand total" of the order displayed before the amount of the delivery charges are added
    protected void grtotal2()
    {

        int rowIndex = 0;
        double a, b;
        double finalp = 0;

        // The table is used only for its row count; prices, quantities and instructions are read
        // from the grid text boxes.
        DataTable dt = (DataTable)ViewState["CurrentTable"];
        String recep2="";
        if (dt.Rows.Count > 0)
            {
                // As in submit_Click, the loop covers Count - 1 rows and leaves out the trailing
                // blank row.
                for (int i = 1; i <= dt.Rows.Count-1; i++)
                {
                    TextBox box1 = (TextBox)Gridview1.Rows[rowIndex].Cells[1].FindControl("TextBox1");
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("TextBox2");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("TextBox3");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("TextBox4");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("TextBox5");
                    TextBox box6 = (TextBox)Gridview1.Rows[rowIndex].Cells[6].FindControl("TextBox6");
                    TextBox box7 = (TextBox)Gridview1.Rows[rowIndex].Cells[7].FindControl("TextBox7");
                    rowIndex++;

                    // Price and qty have to be whole-number text, because Convert.ToInt32 throws
                    // on anything else.
                    a = Convert.ToInt32(box5.Text);
                    b = Convert.ToInt32(box6.Text);

                    // Each row's instruction is appended after a space, and the result goes into
                    // the hidden recep field that receipt prints as the note.
                    recep2 = recep2 +  " " + box7.Text;


                    // For example, rows priced 250 with qty 2 and 100 with qty 1 give 600.
                    finalp += (a * b);


                }
                recep.Value = recep2;
            }
            // With no filled rows finalp stays 0, so the label shows 0.
            grandtot.Text = finalp.ToString();
    }

    //replaced by grtotal2 function
    protected void grandtotal()
    {
        // Adds one selection's price times quantity to the running label. An empty or non-numeric
        // grandtot counts as 0, so 250 with qty 2 gives 500.
        int cost = int.Parse(TextBox9.Text);
        int quantity = int.Parse(qty.Text);
        int bk;
        try
        {
            bk = int.Parse(grandtot.Text);
        }
        catch (FormatException)
        {
            bk = 0;
        }
        double tt = bk + (cost * quantity);
        grandtot.Text = tt.ToString();
    }

    //exit ordering
    protected void end_Click(object sender, EventArgs e)
    {

        // contact and location must both be in session; if either is missing, ToString throws
        // before anything is updated.
        string cli = Session["contact"].ToString();
        data2 = Session["location"].ToString();
        string curruser = HttpContext.Current.User.Identity.Name;
        String extno;
        string query = "select Email from Users where username = @username";

        // Closes the open call_log rows for this caller, extension and location by setting endcall
        // to '1' and recording the end time.
        string noti_q = "update call_log set endcall='1', time2=CURRENT_TIMESTAMP where notify='1' and endcall='0' and ext=@ext and cli = @cli and did = @did";
        
        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection sqlcon = new SqlConnection(CS))
        {
            sqlcon.Open();
            using (SqlCommand sqlcmd = new SqlCommand(query, sqlcon))
            {
                sqlcmd.Parameters.AddWithValue("@username", curruser);
                // The Email column of the user's row is what gets matched against ext;
                // Convert.ToString turns a missing row into an empty string instead of throwing.
                extno= Convert.ToString(sqlcmd.ExecuteScalar());
            }
            using (SqlCommand ncmd = new SqlCommand(noti_q, sqlcon))
            {
                ncmd.Parameters.AddWithValue("@ext", extno);
                ncmd.Parameters.AddWithValue("@cli", cli);
                ncmd.Parameters.AddWithValue("@did", data2);
                ncmd.ExecuteNonQuery();
            }
        }
        // All session values are dropped before leaving, so the next page starts without a
        // customer, branch or location.
        Session.RemoveAll();
        Server.Transfer("home.aspx");
    }

    //used to link the orders that were pending displayed in the dropdown to the instruction in the order
    protected void link_Click(object sender, EventArgs e)
    {
        try
        {
            // Appends to the existing description without a separator, so linking twice adds the
            // sentence twice.
            desc.InnerText = desc.InnerText + "This order is linked to Order:  " + linked.SelectedItem.Value;
        }
        catch (NullReferenceException){ }   //ignore the error if user has not selected an order number from the ddl
    }

    protected void orderbtn_Click(object sender, EventArgs e)
    {
        // Transfers to this same page to start another order.
        Server.Transfer("Order.aspx");
    }

    protected void complainbtn_Click(object sender, EventArgs e)
    {
        Server.Transfer("complain.aspx");
    }

    protected void reservebtn_Click(object sender, EventArgs e)
    {
        Server.Transfer("reservation.aspx");
    }
    
    //prints the receipt formatted correctly if printer is enabled
    protected void receipt()
    {
        //variable declaration
        data2 = Session["location"].ToString();
        // now must be the value submit_Click stored earlier in this same request.
        string now = Session["now"].ToString();
        string bid = Session["branchid"].ToString();
        string Cus_ID = Session["cusid"].ToString();
        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        String query3 = "select branch_name,printip,printname from tbl_branch where branch_id=@bid";

        //variable declaration end

        // sql connection goes here
        string order_q = "select (itemname+' - '+unitsize) as itemname, qty, price, qty*price as total from orderdetail where oid = @oid and orderbranch = @bid and convert(varchar(19), ordertime, 121) LIKE @now + '%'";
        // The customer is found through the saved order row, using the same order id, branch and
        // time as the lines.
        string cust_q = "select (Customer.firstname+' '+Customer.lastname) as name,(Customer.phone+','+Customer.phone2) as phone,tbl_city.city_name ,Customer.description,Customer.address from Customer join tbl_city on Customer.city = tbl_city.city_id  where cid in (select ordername from [Order] where oid =@oid and orderbranch = @bid and convert(varchar(19), ordertime, 121) LIKE @now + '%' ) ";
        using (SqlConnection sqlcon = new SqlConnection(CS))
        {
            sqlcon.Open();

            SqlCommand sqlcom = new SqlCommand(order_q, sqlcon);
            sqlcom.Parameters.AddWithValue("@oid", orderno.Text);
            sqlcom.Parameters.AddWithValue("@bid", bid);
            sqlcom.Parameters.AddWithValue("@now", now);
            DataTable ds = new DataTable();
            SqlDataAdapter adp = new SqlDataAdapter(sqlcom);
            adp.Fill(ds);

            SqlCommand sqlcom3 = new SqlCommand(query3, sqlcon);
            sqlcom3.Parameters.AddWithValue("@bid", bid);
            SqlDataAdapter adp3 = new SqlDataAdapter(sqlcom3);
            DataSet ds3 = new DataSet();
            adp3.Fill(ds3, "tbl_branch");
            // The branch row supplies the name printed at the top, plus the printer address and
            // name used for the folder, the file name and the queue row.
            String Branch_name = (ds3.Tables["tbl_branch"].Rows[0]["branch_name"]).ToString();
            String Ip = (ds3.Tables["tbl_branch"].Rows[0]["printip"]).ToString();
            String printname = (ds3.Tables["tbl_branch"].Rows[0]["printname"]).ToString();
            SqlCommand sqlcom2 = new SqlCommand(cust_q, sqlcon);
            sqlcom2.Parameters.AddWithValue("@oid", orderno.Text);
            sqlcom2.Parameters.AddWithValue("@bid", bid);
            sqlcom2.Parameters.AddWithValue("@now", now);
            SqlDataAdapter adp2 = new SqlDataAdapter(sqlcom2);
            DataSet ds2 = new DataSet();
            adp2.Fill(ds2, "Customer");
            // Expects exactly one customer row; because this is an inner join, the customer's city
            // must exist in tbl_city for Rows[0] to succeed.
            String customername = (ds2.Tables["Customer"].Rows[0]["name"]).ToString();
            String customerphone = (ds2.Tables["Customer"].Rows[0]["phone"]).ToString();
            String customeraddress = (ds2.Tables["Customer"].Rows[0]["address"]).ToString();
            String city = (ds2.Tables["Customer"].Rows[0]["city_name"]).ToString();

            // sql connection ends

            // receipt content generation start 

            System.Text.StringBuilder print = new System.Text.StringBuilder();
            print.Append(" PRINT START - - - - - - - - - - - - - - - ");
            print.AppendLine();
            print.AppendLine();
            print.Append("            " + order_org.InnerText);
            print.AppendLine();
            print.Append("            " + Branch_name);
            print.AppendLine();
            print.Append("            " + data2);
            print.AppendLine();
            print.AppendLine();
            print.Append(" - - - - - - - - - - - - - - - - - - - - - ");
            print.AppendLine();
            print.Append("ORDER# :" + orderno.Text);
            print.AppendLine();
            print.Append(" " + desc.InnerText);
            print.AppendLine();
            print.Append(" - - - - - - - - - - - - - - - - - - - - - ");
            print.AppendLine();
            print.Append(" City     :" + city);
            print.AppendLine();
            print.Append(" CallTime : " + DateTime.Now);
            print.AppendLine();
            print.Append(" - - - - - - - - - - - - - - - - - - - - - ");
            print.AppendLine();
            print.Append(" Customer  :" + customername);
            print.AppendLine();
            print.Append(" Phone(s)  : " + customerphone);
            print.AppendLine();
            print.Append(" Address   :");

            //start of address format
            string[] tokens = customeraddress.Split(' ');
            String newtoken = "";
            foreach (string token in tokens)
            {
                if ((newtoken + token).Length > 25)//limits length
                {
                    print.AppendLine(newtoken); //prints the new line with upperlimit number of characters
                    newtoken = "";

                }
                newtoken += string.Format("{0} ", token);   // builds the new line with words
            }

            if (newtoken.Length > 0)  //prints whatever words were left in the new line
            {
                // Only the final piece is indented by seven spaces; earlier pieces start at the
                // left margin.
                print.AppendLine("       "+newtoken);
            }
            // end of address format

            print.AppendLine();
            print.Append(" - - - - - - - - - - - - - - - - - - - - - ");
            print.AppendLine();
            print.Append("Item             Qty     Each      Price   ");
            print.AppendLine();

            //foreach column
            foreach (DataRow dr in ds.Rows)
            {
                print.AppendLine();
                foreach (DataColumn dc in ds.Columns)
                {
                    if (dc.ToString() == "itemname")     //formats correct spacing for default 10 and prints the first line. if there are more lines that can't be printed i.e. less than 10 characters its printed in the new line
                    {
                        string colval = dr[dc].ToString();
                        // Item names wrap the same way as the address, but at 10 characters.
                        string[] tokens2 = colval.Split(' ');
                        String newtoken2 = "";
                        foreach (string token2 in tokens2)
                        {
                            if ((newtoken2 + token2).Length > 10)
                            {
                                print.AppendLine(newtoken2);
                                newtoken2 = "";

                            }
                            newtoken2 += string.Format("{0} ", token2);
                        }

                        if (newtoken2.Length > 0)
                        {
                            // Pads the last piece to 11 characters: "Pizza " (6 characters) runs q
                            // from 0 to 4 and adds five spaces. A piece already longer than 10
                            // gets no padding.
                            for (int q = 0; q <= (10 - newtoken2.Length); q++)  // pads the last line with spaces
                            {
                                newtoken2 += " ";
                            }
                            print.Append(newtoken2);
                        }
                        print.Append("       ");
                    }
                    else          // for price and qty column prints spaces for aligning the column
                    {
                        // qty, price and total are printed as stored, each followed by seven
                        // spaces, so the alignment depends on their widths.
                        print.Append(dr[dc]);
                        print.Append("       ");
                    }
                }
                print.AppendLine();
            }
            // print of rows end 

            // printing the bottom details

            print.AppendLine();
            print.Append(" - - - - - - - - - - - - - - - - - - - - - ");
            print.AppendLine();
            // grandtot is the sum before delivery; grossamt includes the delivery charge for
            // delivery orders.
            print.Append("  Total Order Amount :         " + grandtot.Text);
            print.AppendLine();
            print.Append(" - - - - - - - - - - - - - - - - - - - - - ");
            print.AppendLine();
            print.Append("  Total Payable      :         " + grossamt.Text);
            print.AppendLine();
            print.Append(" - - - - - - - - - - - - - - - - - - - - - ");
            print.AppendLine();
            print.Append("  Note : ");

            //start of notes format
            String notes = recep.Value;   // the notes need the right formatting
            // recep begins with the space grtotal2 puts before each instruction, so the first
            // token is empty. Notes wrap at 25 characters, as the address does.
            string[] tokens3 = notes.Split(' ');
            String notes2 = "";
            foreach (string token3 in tokens3)
            {
                if ((notes2 + token3).Length > 25)
                {
                    print.AppendLine(notes2);
                    notes2 = "";

                }
                notes2 += string.Format("{0} ", token3);
            }

            if (notes2.Length > 0)
            {
                print.AppendLine(notes2);
            }
            // end of notes format

            print.AppendLine();
            print.Append(" - - - - - - - - - - - - - - - - - - - - - ");
            print.AppendLine();
            print.AppendLine();
            print.Append(" Printed on " + DateTime.Now);
            print.AppendLine();
            print.AppendLine();
            print.Append(" PRINT END- - - - - - - - - - - - - - - - -");

            // formatting for saw
            print.AppendLine();
            print.Append(".");
            print.AppendLine();
            print.Append(".");
            print.AppendLine();
            print.Append(".");
            print.AppendLine();
            print.Append(".");
            print.AppendLine();
            print.Append(".");
            print.AppendLine();
            print.Append(".");
            print.AppendLine();
            // saw formatting end

            string date1 = DateTime.Now.ToString("yyyy-MM-dd");
            // CreateDirectory creates any missing folders on the path and does nothing for folders
            // that already exist, so the writer below has a folder to write into.
            Directory.CreateDirectory("C:\\HOSTED\\printinfo\\" + Ip + "\\" + date1 + "\\orders");

            // writes a file in the Printinfo\ "IP address of branch"\"todays date"\orders\ "printname of branch- order number".txt
            string strPath = "C:\\HOSTED\\printinfo\\" + Ip + "\\" + date1 + "\\orders\\" + printname + "-" + orderno.Text + ".txt";
            // StreamWriter creates the file, or overwrites an existing file with the same name.
            using (StreamWriter outputFile = new StreamWriter(strPath))
            {
                outputFile.Write(print.ToString());
            }

            sqlcon.Close();

            // The queue row is inserted only after the receipt file has been written and closed.
            this.print(Ip,printname);

        }
    }

    //checks if printer is enabled for branch
    protected bool check_printer()
    {
        String isp;
        string bid = Session["branchid"].ToString();
        string CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        // printen '1' maps to TRUE, '0' to FALSE, and any other value to NULL.
        String query4 = "select case printen when '1' then 'TRUE' when '0' then 'FALSE' END from tbl_branch where branch_id=@bid";
        using (SqlConnection sqlcon = new SqlConnection(CS))
        {

            sqlcon.Open();

            using (SqlCommand sqlcmd = new SqlCommand(query4, sqlcon))
            {
                sqlcmd.Parameters.AddWithValue("@bid", bid);
                // A NULL from the CASE comes back as DBNull, whose text is empty, so such a branch
                // counts as not enabled. If the branch has no row, ExecuteScalar returns null and
                // this line throws.
                isp = sqlcmd.ExecuteScalar().ToString();
            }

            sqlcon.Close();
            if(isp == "TRUE")
            {
                return true;
            }
            return false;
        }
    }
}
