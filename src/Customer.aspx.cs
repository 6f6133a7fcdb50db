/*
 * Code-behind for a customer profile page that works from two session values, the caller's phone
 * ("contact") and the current shop number ("location"). On the first request, Page_Load checks
 * that phone against the customer table, fills the city list and, when the query string carries a
 * customer id, loads that customer and cascades the city, area, branch-area and branch lists
 * before binding the order, complaint and reservation grids. Without an id it pre-fills the phone
 * box and hides the history buttons. Buttons on later postbacks insert or update the customer, log
 * a complaint, switch which panel is shown, or move on to Order.aspx through session values.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;

public partial class Customer : System.Web.UI.Page
{
    //global variables
    private string data;
    /// <summary>
    /// data2 holds the shop number read from Session["location"], and data, just above, holds the
    /// phone read from Session["contact"]; several methods reload them, because a page object is
    /// created anew for each request.
    /// </summary>
    private string data2;
    /// <summary>
    /// Customer id returned by insert_data in this request; front_Click uses it when present and
    /// otherwise falls back to the id in the query string.
    /// </summary>
    private string cusid;

    /// <summary>
    /// Runs the initial load; all later interaction arrives as postbacks that this method ignores.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Controls keep their state in view state on postbacks, so lists and grids are filled only
        // on the first request.
        if (IsPostBack == false)
        {
            // check_data has to run first: it sets data and data2, which the phone box, order_for
            // and profileBind read further down.
            bool customerFound = check_data();
            // The city list must be filled before retreive_data, which selects the stored city in
            // it by value.
            create_DropDownList1();
            // True only when some customer row already has the session phone as its main phone; it
            // does not depend on the id in the query string.
            if (customerFound == true)
            {
                //the query string
                string id = Request.QueryString["id"];
                // An id of "0" counts as no id, so for example Customer.aspx?id=0 takes the same
                // branch as a URL with no id at all.
                if (id != "0" && id != null)
                {
                    //retrieve info from table customers
                    retreive_data(id);
                    // These binds filter on DropDownList4's selected branch, which retreive_data
                    // has just set, so they must come after it.
                    orderBind();
                    Allorderbind();
                    complainbind();
                    reservebind();
                    
                }
                else
                {
                    // New-customer mode: pre-fill the phone with the session contact and hide the
                    // buttons that open history panels.
                    phone.Value = data;
                    Button4.Visible = false;                    
                    Button1.Visible = false;
                    Button3.Visible = false;
                    Button5.Visible = false;

                }
            }
            else
            {
                // The phone is unknown, so the page behaves as in new-customer mode whatever id
                // was passed.
                phone.Value = data;
                Button1.Visible = false;
                Button3.Visible = false;
                Button4.Visible = false;
                Button5.Visible = false;
            }
            // order_for filters on the data2 field, which check_data has already set.
            order_for(data2);
            profileBind();
           // History panels start hidden; the button handlers below reveal one at a time.
           orderdiv.Visible = false;
           Allorderdiv.Visible = false;
           complaindiv.Visible = false;
           reservediv.Visible = false;
        }
    }

    //shop name of the current location
    private void order_for(string shopNo)
    {
        // Looks up the display name of the shop whose number is in the session.
        string query = "select shopname from Shop where shopno = @shopno ";

        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd = new SqlCommand(query, conn);
            // The value bound here is the data2 field, not the shopNo argument, so the result
            // depends on check_data having run before.
            cmd.Parameters.AddWithValue("@shopno", data2);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            da.Fill(ds, "Shop");
            // Expects at least one Shop row; when none matches, Rows[0] throws.
            order_org.InnerText = ds.Tables["Shop"].Rows[0]["shopname"].ToString();
        }
    }


    //verify the system data phone,location
    protected bool check_data()
    {
        // Any missing session key makes ToString throw NullReferenceException, which is handled
        // below.
        try
        {
            data = Session["contact"].ToString();
            data2 = Session["location"].ToString();
            string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                // Only checks the main phone column; profileBind below also matches phone2.
                string sql = "select phone from customer where phone=@phone";
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@phone", data);
                DataTable dt = new DataTable();
                conn.Open();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                conn.Close();
                // One or more matching rows means the caller is already a customer.
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        catch (NullReferenceException ex)
        {
            // A missing session value sends the request to home.aspx instead of rendering this
            // page.
            Server.Transfer("home.aspx");
            return false;
        }
        
    }

    //retrieve the data
    protected void retreive_data(string id)
    {
        // Loads a single customer by cid; only the first row returned is used.
        string query = "select firstname,lastname,phone2,phone,city,description,address,area,brancharea,branch,area,brancharea,branch from Customer where cid=@cid";

        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd = new SqlCommand(query, conn);
            // A null id is bound as an empty string rather than DBNull.
            cmd.Parameters.AddWithValue("@cid", id ?? "");
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            da.Fill(ds, "Customer");
            // When no customer has this cid, Rows[0] throws and the page fails to load.
            firstname.Value = ds.Tables["Customer"].Rows[0]["firstname"].ToString();
            lastname.Value = ds.Tables["Customer"].Rows[0]["lastname"].ToString();
            phone2.Value = ds.Tables["Customer"].Rows[0]["phone2"].ToString();
            phone.Value = ds.Tables["Customer"].Rows[0]["phone"].ToString();
            // City, area, branch area and branch are kept as list values and applied to the
            // dropdowns below rather than to text boxes.
            string city = ds.Tables["Customer"].Rows[0]["city"].ToString();
            description.Value = ds.Tables["Customer"].Rows[0]["description"].ToString();
            address.Value= ds.Tables["Customer"].Rows[0]["address"].ToString();
         
            //set dropdownlist values
            string area = ds.Tables["Customer"].Rows[0]["area"].ToString();
            string brancharea = ds.Tables["Customer"].Rows[0]["brancharea"].ToString();
            string branch = ds.Tables["Customer"].Rows[0]["branch"].ToString();

            //---selects the city using the returned row sets------>
            DropDownList1.ClearSelection();
            // FindByValue returns null when the stored value is not in the list, and setting
            // Selected on it then throws.
            DropDownList1.Items.FindByValue(city).Selected = true;
            // The handler is called directly because selecting an item in code raises no change
            // event; it refills the area list for the chosen city.
            DropDownList1_SelectedIndexChanged(this, EventArgs.Empty);
            //---selects the area using the returned row sets------>
            DropDownList2.ClearSelection();
            // Possible only after the previous call, which filled DropDownList2 for the selected
            // city.
            DropDownList2.Items.FindByValue(area).Selected = true;
            // Refills the branch-area and branch lists for the selected area and the current shop.
            DropDownList2_SelectedIndexChanged(this, EventArgs.Empty);
            //---selects the stored branch area and branch------>
            DropDownList3.ClearSelection();
            // The stored branch area and branch are selected in the lists that were just rebuilt,
            // and no further rebinding happens here.
            DropDownList3.Items.FindByValue(brancharea).Selected = true;
            DropDownList4.ClearSelection();
            DropDownList4.Items.FindByValue(branch).Selected = true;
            //---loads the delivery details of the branch------>
            DropDownList4_SelectedIndexChanged(this, EventArgs.Empty);
        }
       
    }

    //update data
    protected void upd_data()
    {

        // Overwrites every editable column of the customer named by the query-string id, including
        // the main phone.
        string query = "UPDATE Customer SET firstname=@FirstName, lastname=@LastName, phone2=@phone2, city=@city, address=@address,description=@description,area=@area,brancharea=@brancharea,branch=@branch,phone=@phone WHERE cid=@cid";

        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd = new SqlCommand(query, conn);
            conn.Open();

            // The SqlDbType passed to AddWithValue is overwritten at once by .Value, so each
            // parameter ends up holding the control's text.
            cmd.Parameters.AddWithValue("@FirstName", SqlDbType.VarChar).Value = firstname.Value;
            cmd.Parameters.AddWithValue("@LastName", SqlDbType.VarChar).Value = lastname.Value;
            cmd.Parameters.AddWithValue("@phone2", SqlDbType.VarChar).Value = phone2.Value;
            // City, area, branch area and branch come from the selected items; an empty list
            // leaves SelectedItem null and this line throws.
            cmd.Parameters.AddWithValue("@city", SqlDbType.Int).Value = DropDownList1.SelectedItem.Value;
            cmd.Parameters.AddWithValue("@address", SqlDbType.VarChar).Value = address.Value;
            cmd.Parameters.AddWithValue("@description", SqlDbType.VarChar).Value = description.Value;
            cmd.Parameters.AddWithValue("@area", SqlDbType.VarChar).Value = DropDownList2.SelectedItem.Value;
            cmd.Parameters.AddWithValue("@phone", SqlDbType.VarChar).Value = phone.Value;            
            cmd.Parameters.AddWithValue("@brancharea", SqlDbType.VarChar).Value = DropDownList3.SelectedItem.Value;
            cmd.Parameters.AddWithValue("@branch", SqlDbType.VarChar).Value = DropDownList4.SelectedItem.Value;
            // A missing id becomes an empty string, which matches no cid row in a typical schema,
            // so nothing is updated.
            cmd.Parameters.AddWithValue("@cid", Request.QueryString["id"] ?? "");

            cmd.ExecuteNonQuery();
            conn.Close();
        }
    }

    //create city dropdownlist
    protected void create_DropDownList1()
    {
        // Fills the city list from tbl_city; the adapter opens and closes the connection itself
        // during Fill.
        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand("select city_id,city_name from tbl_city", conn);
        SqlDataAdapter da = new SqlDataAdapter(cmd);
        DataTable ds = new DataTable();
        da.Fill(ds);
        DropDownList1.DataSource = ds;
        DropDownList1.DataBind();
    }

    //city dropdown select index
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Clearing and re-adding rebuilds the area list from scratch for each city, starting with
        // an empty entry.
        DropDownList2.Items.Clear();
        DropDownList2.Items.Add("");

        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand("select area_id,area_name,city_id from tbl_area where city_id=@city_id",conn);
        // The value of the selected city is taken as the city_id filter.
        cmd.Parameters.AddWithValue("@city_id", DropDownList1.SelectedItem.Value);
        SqlDataAdapter da = new SqlDataAdapter(cmd);
        DataTable ds = new DataTable();
        da.Fill(ds);
        DropDownList2.DataSource = ds;
        DropDownList2.DataBind();

        
    }

    //area dropdown select index
    protected void DropDownList2_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Both dependent lists are cleared, so a stale branch never stays selected under a new
        // area.
        DropDownList3.Items.Clear();
        DropDownList4.Items.Clear();
        // Reloaded here because this handler also runs on its own postback, when the data2 field
        // has not been set.
        data2 = Session["location"].ToString();

        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        // Lists only branch areas that are linked to this area in branch_concat and that belong to
        // the current shop's branch.
        SqlCommand cmd = new SqlCommand("select brancharea_id, brancharea_name from tbl_brancharea where brancharea_id in (select brancharea_id from branch_concat where area_id = @area_id and branch_id in(select branchid from shop where shopno = @shopno))", conn);
        cmd.Parameters.AddWithValue("@area_id", DropDownList2.SelectedItem.Value);
        cmd.Parameters.AddWithValue("@shopno", data2);

        SqlDataAdapter da = new SqlDataAdapter(cmd);
        DataTable ds = new DataTable();
        da.Fill(ds);
        DropDownList3.DataSource = ds;
        DropDownList3.DataBind();

        // When no branch area matched, DropDownList3 is empty and its SelectedItem is null; the
        // NullReferenceException that follows is caught below.
        try
        { 

       
        conn = new SqlConnection(connectionString);
          cmd = new SqlCommand("select branch_id, branch_name from tbl_branch where branch_id in (select branch_id from branch_concat where brancharea_id = @brancharea_id and branch_id in(select branchid from shop where shopno = @shopno))", conn);
        // After DataBind the first branch area is the selected one, so the branch list is built
        // for that first entry.
        cmd.Parameters.AddWithValue("@brancharea_id", DropDownList3.SelectedItem.Value);
        cmd.Parameters.AddWithValue("@shopno", data2);
        da = new SqlDataAdapter(cmd);
        ds = new DataTable();
        da.Fill(ds);
        DropDownList4.DataSource = ds;
        DropDownList4.DataBind();
        }
        catch(NullReferenceException ab)
        {
            // Example: an area with no branch of this shop leaves the branch list empty, and the
            // browser shows this alert.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('NO BRANCH FOUND IN THIS AREA !!')", true);
        }

    }

    //branch dropdown select index
    protected void DropDownList4_SelectedIndexChanged(object sender, EventArgs e)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        // Delivery terms are stored per branch and area pair in branch_concat.
        string query = "select min_delivery,delivery_charge,delivery_time from branch_concat where branch_id = @branch_id and area_id = @area_id";
        // Both values must be selected; a null SelectedItem throws before any query runs.
        string branchId = DropDownList4.SelectedItem.Value;
        string areaId = DropDownList2.SelectedItem.Value;
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.Parameters.AddWithValue("@branch_id", branchId);
            cmd.Parameters.AddWithValue("@area_id", areaId);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                da.Fill(ds, "branch_concat");
                // Uses the first matching row; with no row for the pair, Rows[0] throws.
                dmin.Text = ds.Tables["branch_concat"].Rows[0]["min_delivery"].ToString();
                dcharge.Text = ds.Tables["branch_concat"].Rows[0]["delivery_charge"].ToString();
                dtime.Text  = ds.Tables["branch_concat"].Rows[0]["delivery_time"].ToString();
        }
            
    }


    //inserting data into database
    protected void insert_data()
    {
        //retrieve whole datas

        string firstName=firstname.Value;
        // Each field is read from the posted controls; the dropdown reads throw if any list has no
        // selected item.
        string lastName=lastname.Value;
        string phoneno2=phone2.Value;
        string phoneno=phone.Value;
        string city=DropDownList1.SelectedItem.Value;
        string address1 = address.Value;
        string note = description.Value;
        string area=DropDownList2.SelectedItem.Value;
        string brancharea = DropDownList3.SelectedItem.Value;
        string branch = DropDownList4.SelectedItem.Value;
        // The current shop number is stored in the ref column, which profileBind later uses to
        // limit matches to this shop.
        data2 = Session["location"].ToString();
        //insert into Customer into db

        string query = "insert into Customer(firstname,lastname,phone2,phone,city,description,address,area,brancharea,branch,ref) values(@firstname,@lastname,@phone2,@phone,@city,@description,@address,@area,@brancharea,@branch,@ref)";

        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand(query, conn);
        cmd.Parameters.AddWithValue("@firstname", firstName);
        cmd.Parameters.AddWithValue("@lastname", lastName);
        cmd.Parameters.AddWithValue("@phone2", phoneno2);
        cmd.Parameters.AddWithValue("@phone", phoneno);
        cmd.Parameters.AddWithValue("@city", city);
        cmd.Parameters.AddWithValue("@description", note);
        cmd.Parameters.AddWithValue("@address", address1);
        cmd.Parameters.AddWithValue("@area", area);
        cmd.Parameters.AddWithValue("@brancharea", brancharea);
        cmd.Parameters.AddWithValue("@branch", branch);
        // This ties the new customer to the shop that created it.
        cmd.Parameters.AddWithValue("@ref", data2);
        try
        {
            conn.Open();
            int RowsAffected = cmd.ExecuteNonQuery();
            if (RowsAffected > 0)
            {
                // @@IDENTITY on the same open connection returns the last identity value generated
                // in that session, taken here as the new customer's cid.
                cusid = new SqlCommand("select @@IDENTITY", conn).ExecuteScalar().ToString();
                // Rebinds the matching-customers grid so the new row shows up.
                profileBind();
            }
        }
        finally
        {
            // The command is released and the connection closed even when the insert throws.
            if (cmd != null)
                cmd.Dispose();
            conn.Close();
        }
    }

    //submit a new customer and go to order
    protected void submit_Click(object sender, EventArgs e)
    {
        // Insert first so cusid is set before front_Click copies it into the session.
        insert_data();
        front_Click(null,EventArgs.Empty);
    }

    //update 
    protected void ok_Click(object sender, EventArgs e)
    {
        // Saves the edited fields back to the customer row named in the query string.
        upd_data();
    }

    //compare with grid view from phone
    protected void profileBind()
    {
        // Reloaded from the session since this method is also called on paging postbacks.
        data = Session["contact"].ToString();
        data2 = Session["location"].ToString();
        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd;

            // Lists customers of this shop whose main or second phone equals the session contact.
            cmd = new SqlCommand("SELECT cid,firstname,phone,phone2,address from customer where (phone=@phone OR phone2=@phone) and ref=@ref", conn);
            cmd.Parameters.AddWithValue("@phone", data);
            cmd.Parameters.AddWithValue("@ref", data2);
            cmd.Connection = conn;
            conn.Open();
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            try
            {
                // Runs the SELECT once without using its result; the Fill call that follows runs
                // it again to load the rows.
                cmd.ExecuteNonQuery();
                DataSet ds = new DataSet();
                da.Fill(ds);
                GridView2.DataSource = ds;
                GridView2.DataBind();
                // H2 is shown only when no customer matches, as an empty-list message.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    H2.Visible = false;
                }
                else
                {
                    H2.Visible = true;
                }
            }
            finally
            {
                if (da != null)
                    da.Dispose();
            }
            conn.Close();
        }

    }
    protected void orderBind()
    {
        //taking id from url query
        string id = Request.QueryString["id"];
        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd;
            // Only pending orders ('1') for this customer at the selected branch; DISTINCT removes
            // repeated oid and ordertime pairs.
            cmd = new SqlCommand("SELECT DISTINCT [oid],[ordertime] from [Order] where [ordername] = @ordername and [orderbranch] = @orderbranch and pending = '1'", conn);
            cmd.Parameters.AddWithValue("@ordername", id ?? "");
            cmd.Parameters.AddWithValue("@orderbranch", DropDownList4.SelectedItem.Value);
            cmd.Connection = conn;
            conn.Open();
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            try
            {
                cmd.ExecuteNonQuery();
                DataSet ds = new DataSet();
                da.Fill(ds);
                orders.DataSource = ds;
                orders.DataBind();
                // orderlbl acts as the empty message for the pending-orders grid.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    orderlbl.Visible = false;
                }
                else
                {
                    orderlbl.Visible = true;
                }
            }
            finally
            {
                if (da != null)
                    da.Dispose();
            }
            conn.Close();
        }
    }
    protected void Allorderbind()
    {
        //taking id from url query
        string id = Request.QueryString["id"];
        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd;
            // Same as orderBind but with no pending filter, so it lists every order at this
            // branch.
            cmd = new SqlCommand("SELECT DISTINCT [oid],[ordertime] from [Order] where [ordername] = @ordername and [orderbranch] = @orderbranch", conn);
            cmd.Parameters.AddWithValue("@ordername", id ?? "");
            cmd.Parameters.AddWithValue("@orderbranch", DropDownList4.SelectedItem.Value);
            cmd.Connection = conn;
            conn.Open();
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            try
            {
                cmd.ExecuteNonQuery();
                DataSet ds = new DataSet();
                da.Fill(ds);
                GridView1.DataSource = ds;
                GridView1.DataBind();
                if (ds.Tables[0].Rows.Count > 0)
                {
                    H1.Visible = false;
                }
                else
                {
                    H1.Visible = true;
                }
            }
            finally
            {
                if (da != null)
                    da.Dispose();
            }
            conn.Close();
        }
    }
    protected void complainbind()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd;
            // Matches complaints by either of the customer's phones at the selected branch; the
            // CASE maps the four flags to one label, for example initiate=1, process=1,
            // resolved=0, closed=0 gives 'PROCESS', and any combination not listed gives NULL.
            cmd = new SqlCommand("SELECT cid,name ,type, CASE when initiate = 1 and process = 1 and resolved = 1 and closed = 1 then 'CLOSED' when initiate = 1 and process = 1 and resolved = 1 and closed = 0 then 'RESOLVED'  when initiate = 1 and process = 1 and resolved = 0 and closed = 0 then 'PROCESS' when  initiate = 1 and process = 0 and resolved = 0 and closed = 0 then 'INITIATE' END as status,inittime from complaints where (phone = @phone or phone = @phone2) and branchid = @branchid", conn);
            // Reads the phone boxes, so retreive_data must have filled them first.
            cmd.Parameters.AddWithValue("@phone", phone.Value);
            cmd.Parameters.AddWithValue("@phone2", phone2.Value);
            cmd.Parameters.AddWithValue("@branchid", DropDownList4.SelectedItem.Value);
            cmd.Connection = conn;
            conn.Open();
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            try
            {
                cmd.ExecuteNonQuery();
                DataSet ds = new DataSet();
                da.Fill(ds);
                GridView3.DataSource = ds;
                GridView3.DataBind();
                if (ds.Tables[0].Rows.Count > 0)
                {
                    H3.Visible = false;
                }
                else
                {
                    H3.Visible = true;
                }
            }
            finally
            {
                if (da != null)
                    da.Dispose();
            }
            conn.Close();
        }
    }
    protected void reservebind()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd;
            // Reservations are matched on the cli column by either phone; approved 1 or 0 becomes
            // a text status, and any other value gives NULL.
            cmd = new SqlCommand("SELECT rid,name ,type, CASE when approved=1 then 'APPROVED' when approved=0 then 'NOT APPROVED' END as status,reservetime from reservation where (cli = @phone or cli = @phone2) and branchid = @branchid", conn);
            cmd.Parameters.AddWithValue("@phone", phone.Value);
            cmd.Parameters.AddWithValue("@phone2", phone2.Value);
            cmd.Parameters.AddWithValue("@branchid", DropDownList4.SelectedItem.Value);
            cmd.Connection = conn;
            conn.Open();
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            try
            {
                cmd.ExecuteNonQuery();
                DataSet ds = new DataSet();
                da.Fill(ds);
                GridView4.DataSource = ds;
                GridView4.DataBind();
                if (ds.Tables[0].Rows.Count > 0)
                {
                    H4.Visible = false;
                }
                else
                {
                    H4.Visible = true;
                }
            }
            finally
            {
                if (da != null)
                    da.Dispose();
            }
            conn.Close();
        }
    }
    protected void send_Click(object sender, EventArgs e)
    {
        // The complaint is filed under the session phone and shop, not under the phone boxes on
        // the form.
        data = Session["contact"].ToString();
        data2 = Session["location"].ToString();
        // The database clock supplies the time through CURRENT_TIMESTAMP.
        string query = "insert into Complain(phone,location,description,time ) values(@phone,@location,@description,CURRENT_TIMESTAMP)";
        string connectionString = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand(query,conn);
        cmd.Parameters.AddWithValue("@phone", data);
        cmd.Parameters.AddWithValue("@location", data2);
        cmd.Parameters.AddWithValue("@description", Textarea1.Value);
        try { 
        conn.Open();
        cmd.ExecuteNonQuery();
        conn.Close();
        }
        finally
        {
            if (cmd != null)
                cmd.Dispose();
            conn.Close();
        }
    }

    //back to home
    protected void back_Click(object sender, EventArgs e)
    { 
        Server.Transfer("home.aspx");
    }

    //front end order page transfer
    protected void front_Click(object sender, EventArgs e)
    {
        // Order.aspx gets the selected branch and customer id through the session, since
        // Server.Transfer passes no query string.
        Session["branchid"] = DropDownList4.SelectedItem.Value;

        // After submit_Click this is the newly inserted id; on other postbacks cusid is null and
        // the URL id is used.
        Session["cusid"] = cusid ?? Request.QueryString["id"];

        Server.Transfer("Order.aspx");
        
       
    }

    //order button
    protected void O_Click(object sender, EventArgs e)
    {
        // Each panel button shows one panel and hides the rest, Div1 included.
        orderdiv.Visible = true;
        Allorderdiv.Visible = false;
        Div1.Visible = false;
        complaindiv.Visible = false;
        reservediv.Visible = false;

    }
    //all order button
    protected void Button1_Click(object sender, EventArgs e)
    {
         orderdiv.Visible = false;
         Allorderdiv.Visible = true;
         Div1.Visible = false;
        complaindiv.Visible = false;
        reservediv.Visible = false;
    }

    //databaseclicked
    protected void profile_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
         // Grids do not keep their data source between requests, so each paging handler sets the
         // new index and binds again.
         GridView2.PageIndex = e.NewPageIndex;
         profileBind();
    }

    //orderclicked
     protected void orders_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        orders.PageIndex = e.NewPageIndex;
         orderBind();
    }
    //allorderclicked
     protected void Allorders_PageIndexChanging(object sender, GridViewPageEventArgs e)
     {
         GridView1.PageIndex = e.NewPageIndex;
         Allorderbind();
     }
     //reserveclicked
     protected void reserve_PageIndexChanging(object sender, GridViewPageEventArgs e)
     {
         GridView4.PageIndex = e.NewPageIndex;
         reservebind();
     }
     //complainclicked
     protected void complain_PageIndexChanging(object sender, GridViewPageEventArgs e)
     {
         GridView3.PageIndex = e.NewPageIndex;
         complainbind();
     }

     protected void Button2_Click(object sender, EventArgs e)
     {
         orderdiv.Visible = false;
         Allorderdiv.Visible = false;
         Div1.Visible = true;
         complaindiv.Visible = false;
         reservediv.Visible = false;
     }

     protected void GridView2_RowCommand(object sender, GridViewCommandEventArgs e)
     {
         // Only the "Action" command is handled; its argument is taken as the customer id.
         if (e.CommandName == "Action")
         {
             string id = e.CommandArgument.ToString();
             Button1.Visible = true;
             Button3.Visible = true;
             Button4.Visible = true;
             // Redirect starts a new GET request whose Page_Load sets the button visibility again,
             // this time loading the chosen customer.
             Response.Redirect("Customer.aspx?id=" + id, true); 
         }
     }


     protected void Button4_Click(object sender, EventArgs e)
     {
         // Shows the complaints panel.
         orderdiv.Visible = false;
         Allorderdiv.Visible = false;
         Div1.Visible = false;
         complaindiv.Visible = true;
         reservediv.Visible = false;
     }
     protected void Button5_Click(object sender, EventArgs e)
     {
         // Shows the reservations panel.
         orderdiv.Visible = false;
         Allorderdiv.Visible = false;
         Div1.Visible = false;
         complaindiv.Visible = false;
         reservediv.Visible = true;
     }
}
