/*
 * Runs a call-center reservation screen for one customer and one branch. The customer id, location
 * and branch id come from session. Every load checks that the customer exists and fills in the
 * shop name, and the first load also fills in the name and phone fields. On send, one transaction
 * takes the branch's next reservation number, stores the reservation and advances the counter. If
 * the branch has printing enabled, a text receipt is then written to a folder for each printer and
 * date, and a PrintServer row is queued. Back closes the agent's open call_log entry, clears the
 * session and returns home.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;
using System.IO;

public partial class reservation : System.Web.UI.Page
{
    /// <summary>
    /// Customer id taken from session "cusid" by check_data on every request and passed to
    /// retreive_data.
    /// </summary>
    private string data;
    /// <summary>
    /// Session "location" value, used as the shop number in order_for, as the did filter in
    /// back_Click and as the third header line of the receipt.
    /// </summary>
    private string data2;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Must run first because it sets data and data2, which the next calls read; its
        // Server.Transfer calls end this page's execution, so nothing below runs for a missing
        // session or unknown customer.
        check_data();
        order_for(data2);
        if (!IsPostBack)
        {
            // Name and phone are loaded only on the first request so that values the agent edited
            // are kept on postback.
            retreive_data(data);
        }
        // Hidden on every load; send_Click runs after Page_Load and shows it again only in the
        // response that completed a reservation.
        reserveinfo.Visible = false;

    }
    /// <summary>
    /// Any missing session key makes ToString throw NullReferenceException, which sends the user to
    /// home.aspx; a customer id with no Customer row sends the user to Customer.aspx.
    /// </summary>
    protected void check_data()
    {
        try
        {
            data = Session["cusid"].ToString();
            data2 = Session["location"].ToString();
            // Not used here; reading it makes a missing branch id also lead to home.aspx before
            // send_Click or receipt need it.
            string branchid = Session["branchid"].ToString();
            string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                string query = "select phone from customer where cid=@cid";
                SqlCommand command = new SqlCommand(query, connection);
                command.Parameters.AddWithValue("@cid", data);
                DataTable dt = new DataTable();
                connection.Open();
                // create data adapter
                SqlDataAdapter da = new SqlDataAdapter(command);
                // this will query your database and return the result to your datatable
                da.Fill(dt);
                connection.Close();
                // A found customer needs no action, so only the no-rows case branches.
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

    /// <summary>
    /// Sets the agent label to the signed-in user name, which send_Click later stores as the
    /// reservation's agent, and shows the shop name for the location.
    /// </summary>
    private void order_for(string data2)
    {
        agentname.Text = HttpContext.Current.User.Identity.Name;
        string query = "select shopname from Shop where shopno = @shopno ";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection connection = new SqlConnection(connectionString))
        {
            SqlCommand command = new SqlCommand(query, connection);
            command.Parameters.AddWithValue("@shopno", data2 ?? "");
            SqlDataAdapter sda = new SqlDataAdapter(command);
            DataSet ds = new DataSet();
            // Fill opens and closes the connection itself, which is why it is never opened here.
            sda.Fill(ds, "Shop");
            // Reads the first row, so a shop with this number must exist; this text is reused as
            // the first header line of the printed receipt.
            order_org.InnerText = ds.Tables["Shop"].Rows[0]["shopname"].ToString();

        }
    }

    protected void retreive_data(string id)
    {
        // Builds the display name in SQL, for example "Ann" and "Lee" give "Ann Lee"; a NULL part
        // makes the whole value NULL, which ToString turns into an empty string.
        string query = "select (firstname+' '+lastname) as name,phone from Customer where cid=@cid";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection connection = new SqlConnection(connectionString))
        {
            SqlCommand command = new SqlCommand(query, connection);
            command.Parameters.AddWithValue("@cid", id ?? "");
            SqlDataAdapter sda = new SqlDataAdapter(command);
            DataSet ds = new DataSet();
            sda.Fill(ds, "Customer");
            name.Value = ds.Tables["Customer"].Rows[0]["name"].ToString();
            phone.Value = ds.Tables["Customer"].Rows[0]["phone"].ToString();
        }
    }



    protected void reservebtn_Click(object sender, EventArgs e)
    {
        // Transfers to this same page, so the form reloads with the session values still set.
        Server.Transfer("reservation.aspx");
    }
    protected void complainbtn_Click(object sender, EventArgs e)
    {
        Server.Transfer("complain.aspx");
    }
    protected void orderbtn_Click(object sender, EventArgs e)
    {
        Server.Transfer("Order.aspx");
    }
    /// <summary>
    /// Maps the checkbox to 1 or 0 for the smoking column; receipt turns '1' and '0' back into YES
    /// and NO.
    /// </summary>
    protected int smoke_checked()
    {
        if (smoke.Checked)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
    protected void send_Click(object sender, EventArgs e)
    {
        int lastrid;

        // Kept to the second and saved in session so that receipt can find this row again by
        // matching reservetime, formatted with style 121, against this text as a prefix.
        string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        Session["now"] = now;
        // Date input plus time text, separated by a space and parsed on the server by
        // CONVERT(DATETIME, @dor, 0).
        string dor = dateofreserve.Value + " " + timepicker1.Text;
        string branchid = Session["branchid"].ToString();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        // The updlock hint holds the branch row until the transaction ends, so a second send for
        // the same branch waits and then reads the already advanced number.
        string query = "select last_rid from tbl_branch with (updlock) where branch_id=@branchid";
        using (SqlConnection connection = new SqlConnection(connectionString))
        {
            connection.Open();
            // the number is read, used and advanced in one transaction that locks the branch row
            SqlTransaction tran = connection.BeginTransaction();
            using (SqlCommand command = new SqlCommand(query, connection, tran))
            {
                command.Parameters.AddWithValue("@branchid", branchid);
                // For example, last_rid 41 gives reservation 42, which is written both as the new
                // rid and as the new last_rid.
                lastrid = int.Parse(command.ExecuteScalar().ToString());
            }
            // approved and finished start as '0' for every new reservation.
            string query3 = "insert into reservation(rid,name,cli,date,guest,child,chairqty,citizen,wheelchairqty,smoking,type,description,branchid,reservetime,approved,finished,agent) " +
                                "values(@rid,@name,@cli,"+
                                "CONVERT(DATETIME, @dor, 0),@guest,@child,@chairqty,@citizen,@wheelchairqty,@smoking,@type,@description,@branchid,@reservetime,'0','0',@agent) ";
            using (SqlCommand command = new SqlCommand(query3, connection, tran))
            {
                command.Parameters.AddWithValue("@rid", (lastrid + 1).ToString());
                command.Parameters.AddWithValue("@name", name.Value ?? "");
                command.Parameters.AddWithValue("@cli", phone.Value ?? "");
                command.Parameters.AddWithValue("@dor", dor);
                command.Parameters.AddWithValue("@guest", Text1.Value ?? "");
                command.Parameters.AddWithValue("@child", Text2.Value ?? "");
                command.Parameters.AddWithValue("@chairqty", Text3.Value ?? "");
                command.Parameters.AddWithValue("@citizen", Text4.Value ?? "");
                command.Parameters.AddWithValue("@wheelchairqty", Text5.Value ?? "");
                command.Parameters.AddWithValue("@smoking", smoke_checked().ToString());
                command.Parameters.AddWithValue("@type", type.Value ?? "");
                command.Parameters.AddWithValue("@description", description.Value ?? "");
                command.Parameters.AddWithValue("@branchid", branchid);
                command.Parameters.AddWithValue("@reservetime", now);
                command.Parameters.AddWithValue("@agent", agentname.Text ?? "");
                command.ExecuteNonQuery();
            }

            // If any step throws before Commit, disposing the connection ends the transaction
            // without committing, so the insert and the counter change are kept or lost together.
            string query2 = "update tbl_branch set last_rid = @rid,updated3=CURRENT_TIMESTAMP where branch_id =@branchid ";
            using (SqlCommand command = new SqlCommand(query2, connection, tran))
            {
                command.Parameters.AddWithValue("@rid", (lastrid + 1).ToString());
                command.Parameters.AddWithValue("@branchid", branchid);
                command.ExecuteNonQuery();
            }
            // Finish
            tran.Commit();
            connection.Close();
            // receipt and print read the reservation number back from this label, so it must be
            // set before receipt is called.
            reserveno.Text = (lastrid + 1).ToString();
            // Hiding the send button stops the same form from being submitted again from this
            // response.
            send.Visible = false;
            reserveinfo.Visible = true;
            // The receipt file and the print queue row are produced only when the branch's printen
            // column is '1'.
            if (check_printer() == true)
            {
                receipt();
            }

        }

    }
    protected void back_Click(object sender, EventArgs e)
    {
        // for releasing call in call log
        string cli = Session["contact"].ToString();
        // Re-read from session because this handler may run without the values Page_Load set on an
        // earlier request.
        data2 = Session["location"].ToString();
        string curuser = HttpContext.Current.User.Identity.Name;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        using (SqlConnection connection = new SqlConnection(connectionString))
        {
            // The user's Email column is used as the telephone extension, as stored.
            string query4 = "select Email from Users where username = @username";
            connection.Open();
            string extno;
            using (SqlCommand command = new SqlCommand(query4, connection))
            {
                command.Parameters.AddWithValue("@username", curuser ?? "");
                // Convert.ToString turns a null result (no matching user) into an empty string,
                // which then matches no call_log row.
                extno = Convert.ToString(command.ExecuteScalar());
            }

            // Closes every matching call that has been notified and is still open, and records
            // when it ended.
            string query5 = "update call_log set endcall='1', time2=CURRENT_TIMESTAMP where notify='1' and endcall='0' and ext=@ext and cli = @cli and did = @did";
            using (SqlCommand command = new SqlCommand(query5, connection))
            {
                command.Parameters.AddWithValue("@ext", extno);
                command.Parameters.AddWithValue("@cli", cli);
                command.Parameters.AddWithValue("@did", data2);
                command.ExecuteNonQuery();
            }
        }
        // end
        Session.RemoveAll();
        // With the session cleared, any later visit to this page fails check_data and goes to
        // home.aspx.
        Server.Transfer("home.aspx");
    }
    /// <summary>
    /// Queues a reservation print job: filename holds the reservation number, date is today as
    /// yyyy-mm-dd (style 121 cut to 10 characters), isreservation is '1' and the other flags are
    /// '0'.
    /// </summary>
    protected void print(string ip,string name)
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        string query = "insert into PrintServer(printip,printname,filename,date,notify,isorder,iscomplaint,isreservation) values(@ip,@name,@filename, convert(varchar(10), getdate(), 121),'0','0','0','1')";
        using (SqlConnection connection = new SqlConnection(connectionString))
        {
            connection.Open();
            SqlCommand command = new SqlCommand(query, connection);
            command.Parameters.AddWithValue("@ip", ip ?? "");
            command.Parameters.AddWithValue("@name", name ?? "");
            command.Parameters.AddWithValue("@filename", reserveno.Text ?? "");
            command.ExecuteNonQuery();
            connection.Close();
        }
    }

    /// <summary>
    /// Returns true only when printen is '1'; any other value makes the CASE yield NULL, whose text
    /// is empty, so the result is false.
    /// </summary>
    protected bool check_printer()
    {
        string check;
        string branchid = Session["branchid"].ToString();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        string query = "select case printen when '1' then 'TRUE' when '0' then 'FALSE' END from tbl_branch where branch_id=@branchid";
        using (SqlConnection connection = new SqlConnection(connectionString))
        {
            connection.Open();
            using (SqlCommand command = new SqlCommand(query, connection))
            {
                command.Parameters.AddWithValue("@branchid", branchid);
                // If the branch row is missing, ExecuteScalar returns null and this ToString
                // throws.
                check = command.ExecuteScalar().ToString();
            }
            connection.Close();
            if (check == "TRUE")
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }

    /// <summary>
    /// Builds the receipt text from session values set before send_Click, the reservation just
    /// saved and the customer and branch rows, then writes it to a file and queues it with print.
    /// </summary>
    protected void receipt()
    {
        data2 = Session["location"].ToString();
        string now = Session["now"].ToString();
        string branchid = Session["branchid"].ToString();
        string cid = Session["cusid"].ToString();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["myConnectionString"].ConnectionString;
        string query = "select date,guest,child,chairqty,citizen,wheelchairqty,CASE smoking when '1' then 'YES' when '0' then 'NO' END as smoking,type,description,reservetime from reservation where rid = @rid and branchid = @branchid and convert(varchar(19), reservetime, 121) LIKE @now + '%'";
        // Phone and phone2 are joined with a comma; as with the name, a NULL in either gives NULL,
        // printed as empty text.
        string query1 = "select (Customer.firstname+' '+Customer.lastname) as name,(Customer.phone+','+Customer.phone2) as phone,tbl_city.city_name,Customer.description,Customer.address from Customer join tbl_city on Customer.city = tbl_city.city_id  where Customer.cid = @cid";
        // Establish Connection
        using (SqlConnection connection = new SqlConnection(connectionString))
        {
            // Open connection
            connection.Open();
            using (SqlCommand command = new SqlCommand(query, connection))
            {
                command.Parameters.AddWithValue("@rid", reserveno.Text ?? "");
                command.Parameters.AddWithValue("@branchid", branchid);
                command.Parameters.AddWithValue("@now", now);
                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(command);
                da.Fill(dt);
            }
            // The branch row supplies the header name and the printer address and name that choose
            // the output folder and file.
            string query2 = "select branch_name,printip,printname from tbl_branch where branch_id=@branchid";
            using (SqlCommand command = new SqlCommand(query2, connection))
            {
                command.Parameters.AddWithValue("@branchid", branchid);
                SqlDataAdapter sda = new SqlDataAdapter(command);
                DataSet ds = new DataSet();
                sda.Fill(ds, "tbl_branch");
                string branchname = ds.Tables["tbl_branch"].Rows[0]["branch_name"].ToString();
                string printip = ds.Tables["tbl_branch"].Rows[0]["printip"].ToString();
                string printer = ds.Tables["tbl_branch"].Rows[0]["printname"].ToString();
                using (SqlCommand command1 = new SqlCommand(query1, connection))
                {
                    command1.Parameters.AddWithValue("@rid", reserveno.Text ?? "");
                    command1.Parameters.AddWithValue("@branchid", branchid);
                    command1.Parameters.AddWithValue("@now", now);
                    command1.Parameters.AddWithValue("@cid", cid);
                    SqlDataAdapter sda1 = new SqlDataAdapter(command1);
                    DataSet ds1 = new DataSet();
                    sda1.Fill(ds1, "Customer");
                    string customername = ds1.Tables["Customer"].Rows[0]["name"].ToString();
                    string customerphone = ds1.Tables["Customer"].Rows[0]["phone"].ToString();
                    string customeraddress = ds1.Tables["Customer"].Rows[0]["address"].ToString();
                    string customercity = ds1.Tables["Customer"].Rows[0]["city_name"].ToString();
                    // Reloads the reservation by number, branch and the session timestamp prefix,
                    // so the receipt shows the values as the database stored them.
                    using (SqlCommand command2 = new SqlCommand(query, connection))
                    {
                        command2.Parameters.AddWithValue("@rid", reserveno.Text ?? "");
                        command2.Parameters.AddWithValue("@branchid", branchid);
                        command2.Parameters.AddWithValue("@now", now);
                        SqlDataAdapter sda2 = new SqlDataAdapter(command2);
                        DataSet ds2 = new DataSet();
                        sda2.Fill(ds2, "reservation");
                        string date = ds2.Tables["reservation"].Rows[0]["date"].ToString();
                        string guest = ds2.Tables["reservation"].Rows[0]["guest"].ToString();
                        string child = ds2.Tables["reservation"].Rows[0]["child"].ToString();
                        string chairqty = ds2.Tables["reservation"].Rows[0]["chairqty"].ToString();
                        string citizenqty = ds2.Tables["reservation"].Rows[0]["citizen"].ToString();
                        string wheelqty = ds2.Tables["reservation"].Rows[0]["wheelchairqty"].ToString();
                        string smoke = ds2.Tables["reservation"].Rows[0]["smoking"].ToString();
                        string rtype = ds2.Tables["reservation"].Rows[0]["type"].ToString();
                        string description = ds2.Tables["reservation"].Rows[0]["description"].ToString();
                        string reservetime = ds2.Tables["reservation"].Rows[0]["reservetime"].ToString();




                        //configure print
                        StringBuilder build = new StringBuilder();
                        build.Append(" PRINT START - - - - - - - - - - - - - - - ");
                        build.AppendLine();
                        build.AppendLine();
                        build.Append("            " + order_org.InnerText);
                        build.AppendLine();
                        build.Append("            " + branchname);
                        build.AppendLine();
                        build.Append("            " + data2);
                        build.AppendLine();
                        build.AppendLine();
                        build.Append(" - - - - - - - - - - - - - - - - - - - - - ");
                        build.AppendLine();
                        build.Append(" RESERVATION# :" + reserveno.Text);
                        build.AppendLine();
                        build.Append(" TYPE: " + rtype);
                        build.AppendLine();
                        build.Append(" - - - - - - - - - - - - - - - - - - - - - ");
                        build.AppendLine();
                        build.Append(" City     :" + customercity);
                        build.AppendLine();
                        build.Append(" CallTime : " + DateTime.Now);
                        build.AppendLine();
                        build.Append(" - - - - - - - - - - - - - - - - - - - - - ");
                        build.AppendLine();
                        build.Append(" Customer  :" + customername);
                        build.AppendLine();
                        build.Append(" Phone(s)  : " + customerphone);
                        build.AppendLine();
                        build.Append(" Address   :");
                        // Wraps the address at about 25 characters: "12 Long Road North Side
                        // District" prints "12 Long Road North Side " next to the label, because
                        // adding "District" would make 32 characters, then "District " on its own
                        // indented line.
                        string[] words = customeraddress.Split(' ');
                        string line = "";
                        foreach (string word in words)
                        {
                            // If the first word alone is longer than 25 characters, an empty line
                            // is emitted before it.
                            if ((line + word).Length > 25)
                            {
                                build.AppendLine(line);
                                line = "";
                            }
                            line += string.Format("{0} ", word);
                        }
                        // Only the last piece gets the seven-space indent; the first piece sits on
                        // the "Address" label line.
                        if (line.Length > 0)
                            build.AppendLine("       " + line);
                        build.AppendLine();
                        build.Append(" - - - - - - - - - - - - - - - - - - - - - ");
                        build.AppendLine();
                        build.Append(" RESERVATION FOR: " + date);
                        build.AppendLine();
                        build.Append(" - - - - - - - - - - - - - - - - - - - - - ");
                        build.AppendLine();
                        build.AppendLine("  Note : ");
                        // Splits the note into its own lines and drops blank ones; a line shorter
                        // than 30 characters prints as one line with a trailing space.
                        string[] words2 = description.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                        string line2 = "";
                        foreach (string word2 in words2)
                        {
                            if ((line2 + word2).Length < 30)
                            {
                                line2 += string.Format("{0} ", word2);
                                build.AppendLine(line2);
                                line2 = "";
                            }
                            else
                            {
                                // a longer line is wrapped by words, as the address is
                                foreach (string word in word2.Split(' '))
                                {
                                    // Starts a new printed line before a word that would bring the
                                    // line to 30 characters or more.
                                    if ((line2 + word).Length >= 30)
                                    {
                                        build.AppendLine(line2);
                                        line2 = "";
                                    }
                                    line2 += string.Format("{0} ", word);
                                }
                                // Flushes the rest of the wrapped note line so the next note line
                                // starts fresh.
                                build.AppendLine(line2);
                                line2 = "";
                            }
                        }
                        if (line2.Length > 0)
                            build.AppendLine(line2);
                        build.AppendLine();
                        build.Append(" - - - - - - - - - - - - - - - - - - - - - ");
                        build.AppendLine();
                        build.AppendLine();
                        build.Append(" Printed on " + DateTime.Now);
                        build.AppendLine();
                        build.AppendLine();
                        build.Append(" PRINT END- - - - - - - - - - - - - - - - -");
                        build.AppendLine();
                        build.Append(".");
                        build.AppendLine();
                        build.Append(".");
                        build.AppendLine();
                        build.Append(".");
                        build.AppendLine();
                        build.Append(".");
                        build.AppendLine();
                        build.Append(".");
                        build.AppendLine();
                        build.Append(".");
                        build.AppendLine();

                        string strCurrentDate, sPath;
                        strCurrentDate = DateTime.Now.ToString("yyyy-MM-dd");
                        // The folder is C:\HOSTED\printinfo\, then the printer IP, then today's
                        // date as yyyy-MM-dd, then reservations; CreateDirectory makes any missing
                        // levels and does nothing if they already exist.
                        Directory.CreateDirectory(@"C:\HOSTED\printinfo\" + printip + @"\" + strCurrentDate + @"\reservations");
                        // The file is named after the printer and the reservation number; a file
                        // with the same name in that folder is overwritten.
                        sPath = @"C:\HOSTED\printinfo\" + printip + @"\" + strCurrentDate + @"\reservations\"+printer+"-"+reserveno.Text+".txt";
                        using (StreamWriter sw = new StreamWriter(sPath))
                        {
                            sw.Write(build);
                        }

                        //for insert to print server
                        connection.Close();
                        // print uses its own connection, and its row carries the same reservation
                        // number that names the file.
                        print(printip,printer);


                    }
                }
            }
        }






    }
}
