/*
 * Starting page where an agent chooses a shop and either enters a caller by hand or is taken to
 * the next incoming call. Page_Load fills the shop list once, and a timer polls call_log for a
 * call on the agent's extension that has not yet been announced. Either path puts the caller
 * number in Session["contact"] and the shop number in Session["location"], then moves on to
 * Customer.aspx with id 0. A picked call is marked notify='1', which is the state that complain's
 * back_Click later ends.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.Configuration;
using System.Web.Security;
public partial class home : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack) {

            // The list is bound only on first load, so the dropdown keeps the agent's selection
            // across timer and submit postbacks.
            initpage();
        }    
    }
   
    protected void initpage()
    {
        try {
            string sql1 = "select shopno,shopname from Shop ";
            string dataConnetions1 = WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
            using (SqlConnection dbConnection = new SqlConnection(dataConnetions1))
            {

                dbConnection.Open();
                SqlDataAdapter dbAdapter = new SqlDataAdapter(sql1, dbConnection);
                DataTable dataset = new DataTable();
                dbAdapter.Fill(dataset);
                location.DataSource = dataset;
                location.DataTextField = "shopname";
                // The shop number is the value that submit_Click stores in session; the shop name
                // is only shown.
                location.DataValueField = "shopno";
                location.DataBind();
                dbConnection.Close();
            }
        }
        catch (NullReferenceException)
        {
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, GetType(), "alertMessage", "alert('No Live Campaign added !')", true);

        }


    }
    protected void Timer1_Tick(object sender, EventArgs e)
    {
        // Each tick checks for a new call; when none is waiting, the page stays as it is.
        call_picker();
    }
    protected void submit_Click(object sender, EventArgs e)
    {
        Session["contact"] = customer.Value;
        // SelectedItem is null when the list is empty, which makes this line throw.
        Session["location"] = location.SelectedItem.Value;
        Server.Transfer("Customer.aspx?id=0");
    }
    protected void call_picker()
    {
        string did, cli, extentionuser;
        string curruser = System.Web.HttpContext.Current.User.Identity.Name;
        string sql1 = "select Email from Users where username = @username";
        string cstring = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection conn = new SqlConnection(cstring))
        {
            conn.Open();
            using (SqlCommand check1 = new SqlCommand(sql1, conn))
            {
                check1.Parameters.AddWithValue("@username", curruser ?? "");
                // The extension comes from the Email column; a user with no row gives an empty
                // string.
                extentionuser = Convert.ToString(check1.ExecuteScalar());
            }
            try
            {
                string sql = "select cli,did from call_log where ext = @ext and notify='0' and endcall='0'";
                SqlCommand getcall = new SqlCommand(sql, conn);
                getcall.Parameters.AddWithValue("@ext", extentionuser);
                SqlDataAdapter da = new SqlDataAdapter(getcall);
                DataSet ds = new DataSet();
                da.Fill(ds, "call_log");
                // Only the first waiting call is taken. With no row, Rows[0] throws
                // IndexOutOfRangeException, and the catch below treats that as no call waiting.
                cli = ds.Tables["call_log"].Rows[0]["cli"].ToString();
                did = ds.Tables["call_log"].Rows[0]["did"].ToString();
                // Marking notify='1' keeps the next tick from picking the same call. Every open,
                // unannounced row with the same extension, caller and number is marked at once.
                string sql1q = "update call_log set notify='1' where notify='0' and endcall='0' and ext=@ext and cli = @cli and did = @did";
                using (SqlCommand myCommand = new SqlCommand(sql1q, conn))
                {
                    myCommand.Parameters.AddWithValue("@ext", extentionuser);
                    myCommand.Parameters.AddWithValue("@cli", cli);
                    myCommand.Parameters.AddWithValue("@did", did);
                    myCommand.ExecuteNonQuery();
                }
                Session["contact"] = cli;
                Session["location"] = did;
                // Redirect with true ends the response here, so the connection is released by the
                // using block's dispose rather than by the Close below.
                Response.Redirect("Customer.aspx?id=0", true);
            }
            catch (IndexOutOfRangeException)
            { }
            conn.Close();
        }
    }
}
