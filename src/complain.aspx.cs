/*
 * Serves the page where an agent files a complaint for the customer and shop held in session,
 * optionally tied to one of that customer's orders at the current branch. Every request first
 * checks the session keys cusid, location and branchid and that the customer exists, then shows
 * the agent name and shop name. The first load also fills the customer's name and phone and the
 * order grid. Picking a grid row stores the order number, which send_Click saves with a new
 * per-branch complaint number. back_Click closes the agent's open call-log entry for this caller
 * and number, clears the whole session and returns home.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
using System.Web.Configuration;
using System.Web.Security;

public partial class complain : System.Web.UI.Page
{
    /// <summary>
    /// Customer id from Session["cusid"], set by check_data and again by create_orderlist.
    /// </summary>
    private string data;
    /// <summary>
    /// Shop number from Session["location"]; it selects the shop name and, in back_Click, matches
    /// the did column of call_log.
    /// </summary>
    private string data2;

    protected void Page_Load(object sender, EventArgs e)
    {
        // check_data must run first because it fills data and data2, and it transfers away when
        // the session is incomplete or the customer is unknown. It runs on postbacks too, so no
        // click handler runs once the session has lost its keys.
        check_data();
        order_for(data2);
        // Customer fields, order grid and radio default are set only on first load. On postbacks
        // they come back from view state and posted values, so anything the agent typed into name
        // or phone is kept.
        if (!IsPostBack)
        {
            retreive_data(data);
            create_orderlist();
            order.Checked = true;
        }
        // Hidden on every load. send_Click runs after Page_Load and shows it again once a
        // complaint is stored, so it appears only on the response to a successful send.
        cmpbtn.Visible = false;
    }
    protected void check_data()
    {

        // A missing session key makes ToString throw NullReferenceException, which sends the agent
        // home. branchid is read only so that its absence takes the same path.
        try
        {
            data = Session["cusid"].ToString();
            data2 = Session["location"].ToString();
            string branchid = Session["branchid"].ToString();

            string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                string sql1 = "select phone from customer where cid=@cid";
                SqlCommand cmd1 = new SqlCommand(sql1, conn);
                cmd1.Parameters.AddWithValue("@cid", data);
                DataTable dt = new DataTable();
                conn.Open();
                SqlDataAdapter da = new SqlDataAdapter(cmd1);
                da.Fill(dt);
                conn.Close();
                // A customer id with no row in customer sends the agent to Customer.aspx instead.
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
    private void order_for(string data)
    {
        // The logged-in user name is shown as the agent and is later stored with the complaint by
        // send_Click.
        agentname.Text = System.Web.HttpContext.Current.User.Identity.Name;
        string sql = "select shopname from Shop where shopno = @shopno ";
        string dataConnetions = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection dbConnection = new SqlConnection(dataConnetions))
        {
            SqlCommand dbCommand = new SqlCommand(sql, dbConnection);
            dbCommand.Parameters.AddWithValue("@shopno", data2 ?? "");
            SqlDataAdapter dbAdapter = new SqlDataAdapter(dbCommand);
            DataSet dataset = new DataSet();
            dbAdapter.Fill(dataset, "Shop");
            // Rows[0] throws IndexOutOfRangeException if the shop number matches no shop, and this
            // method does not catch it.
            order_org.InnerText = dataset.Tables["Shop"].Rows[0]["shopname"].ToString();


        }
    }
    protected void retreive_data(string id)
    {

        string sql = "select (firstname+' '+lastname) as name,phone from Customer where cid=@cid";

        string dataConnetions = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection dbConnection = new SqlConnection(dataConnetions))
        {
            SqlCommand dbCommand = new SqlCommand(sql, dbConnection);
            dbCommand.Parameters.AddWithValue("@cid", id ?? "");
            SqlDataAdapter dbAdapter = new SqlDataAdapter(dbCommand);
            DataSet dataset = new DataSet();
            dbAdapter.Fill(dataset, "Customer");
            // Row 0 exists because check_data has already found this id in customer. send_Click
            // stores whatever the editable inputs hold at submit time.
            name.Value = dataset.Tables["Customer"].Rows[0]["name"].ToString();
            phone.Value = dataset.Tables["Customer"].Rows[0]["phone"].ToString();
        }
    }
    protected void create_orderlist()
    {
        string branchid = Session["branchid"].ToString();
        data = Session["cusid"].ToString();
        // Lists the customer's orders placed at the session branch. The status column maps pending
        // '1' to Dispatched and '0' to Not Dispatched; any other value gives NULL.
        string sql = "select [Order].[oid], (Customer.firstname+' '+Customer.lastname) as name,CASE pending WHEN '1' THEN 'Dispatched' WHEN '0' THEN 'Not Dispatched' END AS status,[Order].[ordertime] as time from [Order] join Customer on [Order].[ordername] = Customer.cid where [Order].[ordername]=@cusid and [Order].[orderbranch]=@branchid";
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(ConnectionString))
        {
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.AddWithValue("@cusid", data);
            cmd.Parameters.AddWithValue("@branchid", branchid);
            cmd.Connection = conn;
            conn.Open();
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                cmd.ExecuteNonQuery();
                DataSet ds = new DataSet();
                // The first table of the filled DataSet is bound, and the grid shows the page
                // given by PageIndex.
                da.Fill(ds);
                GridView1.DataSource = ds;
                GridView1.DataBind();
            }
            conn.Close();
        }

    }
    protected void order_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The new index must be set before rebinding, or the grid redraws the old page.
        GridView1.PageIndex = e.NewPageIndex;
        create_orderlist();
    }
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // The chosen order number is kept in a label, so it survives postbacks through view state
        // and is what send_Click checks and stores.
        // Only the grid's pick button sets it; paging raises this event too.
        if (e.CommandName == "Pick")
        {
            string oid = e.CommandArgument.ToString();
            orderno.Text = oid;
        }

    }
    protected void orderbtn_Click(object sender, EventArgs e)
    {
        Server.Transfer("Order.aspx");
    }
    protected void complainbtn_Click(object sender, EventArgs e)
    {
        Server.Transfer("complain.aspx");
    }
    protected void back_Click(object sender, EventArgs e)
    {

        // A missing contact or location in session throws NullReferenceException here, which is
        // not caught, and no call is closed.
        string cli = Session["contact"].ToString();
        data2 = Session["location"].ToString();
        string curruser = System.Web.HttpContext.Current.User.Identity.Name;
        string extentionuser;

        string sql1 = "select Email from Users where username = @username";
        string cstring = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(cstring))
        {
            conn.Open();
            using (SqlCommand check1 = new SqlCommand(sql1, conn))
            {
                check1.Parameters.AddWithValue("@username", curruser ?? "");
                // The agent's extension is held in the Email column of Users. If the user has no
                // row, the extension is empty and no call is closed.
                extentionuser = Convert.ToString(check1.ExecuteScalar());
            }
            // Affects only rows that home's call_picker has already marked notify='1' and that
            // have not yet ended, for this extension, caller and dialled number. Every matching
            // row is closed, and none is closed if no row matches.
            string sql = "update call_log set endcall='1', time2=CURRENT_TIMESTAMP where notify='1' and endcall='0' and ext=@ext and cli = @cli and did = @did";
            using (SqlCommand myCommand = new SqlCommand(sql, conn))
            {
                myCommand.Parameters.AddWithValue("@ext", extentionuser);
                myCommand.Parameters.AddWithValue("@cli", cli);
                myCommand.Parameters.AddWithValue("@did", data2);
                myCommand.ExecuteNonQuery();
            }
        }

        // The session is cleared only after the update, because the update needs contact and
        // location from it.
        Session.RemoveAll();
        Server.Transfer("home.aspx");
    }
    protected void send_Click(object sender, EventArgs e)
    {
        // An order complaint needs a picked order. A non-order complaint goes through and stores
        // whatever orderno holds, which is empty unless a row was picked.
        if (order.Checked && orderno.Text == "")
        {
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, GetType(), "alertMessage", "alert('Select order no !! ')", true);
        }
        else
        {

            string branchid = Session["branchid"].ToString();
            string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
            // Complaint numbers run per branch. The next number is last_cid + 1, so if last_cid is
            // 41 the new complaint is 42 and last_cid becomes 42. The read, insert and update run in
            // one transaction that locks the branch row, so two agents on a branch get their own numbers.
            string sql = "select last_cid from tbl_branch with (updlock) where branch_id=@branchid";
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                SqlTransaction tran = conn.BeginTransaction();
                int lastcid;
                using (SqlCommand check1 = new SqlCommand(sql, conn, tran))
                {
                    check1.Parameters.AddWithValue("@branchid", branchid);
                    // ExecuteScalar returns null when the branch has no row, and int.Parse throws
                    // on text that is not an integer. Either way the exception comes before
                    // Commit, so the insert and update never commit.
                    lastcid = int.Parse(check1.ExecuteScalar().ToString());
                }
                // A new complaint starts with initiate '1' and with process, resolved and closed
                // all '0'.
                string sql2 = "insert into complaints(cid,name,phone,type,priority,description,oid,initiate,process,resolved,closed,branchid,inittime,agent) values(@cid,@name,@phone,@type,@priority,@description,@oid,'1','0','0','0',@branchid,CURRENT_TIMESTAMP,@agent) ";
                using (SqlCommand myCommand = new SqlCommand(sql2, conn, tran))
                {
                    myCommand.Parameters.AddWithValue("@cid", (lastcid + 1).ToString());
                    myCommand.Parameters.AddWithValue("@name", name.Value);
                    myCommand.Parameters.AddWithValue("@phone", phone.Value);
                    myCommand.Parameters.AddWithValue("@type", type.Value);
                    myCommand.Parameters.AddWithValue("@priority", priority.Value);
                    myCommand.Parameters.AddWithValue("@description", description.Value);
                    myCommand.Parameters.AddWithValue("@oid", orderno.Text);
                    myCommand.Parameters.AddWithValue("@branchid", branchid);
                    myCommand.Parameters.AddWithValue("@agent", agentname.Text);
                    myCommand.ExecuteNonQuery();
                }
                string sql3 = "update tbl_branch set last_cid = @cid,updated2=CURRENT_TIMESTAMP where branch_id =@branchid ";
                using (SqlCommand myCommand1 = new SqlCommand(sql3, conn, tran))
                {
                    myCommand1.Parameters.AddWithValue("@cid", (lastcid + 1).ToString());
                    myCommand1.Parameters.AddWithValue("@branchid", branchid);
                    myCommand1.ExecuteNonQuery();
                }
                // Commit releases the branch row lock. The new number is shown only after the
                // commit succeeds.
                tran.Commit();
                conn.Close();
                complainid.Text = (lastcid + 1).ToString();
                // Hiding send keeps the agent from filing the same complaint twice from this
                // response.
                send.Visible = false;
                cmpbtn.Visible = true;
            }

        }
    }
    protected void order_CheckedChanged(object sender, EventArgs e)
    {
        // Keeps the two radio buttons exclusive on the server, so exactly one of order and
        // nonorder is checked after either one changes.
        if (order.Checked)
        {
            nonorder.Checked = false;
        }
        else
        {
            nonorder.Checked = true;
        }
    }
    protected void nonorder_CheckedChanged(object sender, EventArgs e)
    {
        // Mirror of order_CheckedChanged.
        if (nonorder.Checked)
        {
            order.Checked = false;
        }
        else
        {
            order.Checked = true;
        }
    }
    protected void reservebtn_Click(object sender, EventArgs e)
    {

        Server.Transfer("reservation.aspx");
    }
}
