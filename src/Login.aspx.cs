/*
 * Signs a user in: btnLogin_Click looks up the typed biocode and password in Employees, and on a
 * match stores the employee's codes, a logged-in flag and several app settings in the session
 * before redirecting to eLeave.aspx. Page_Load shows the session-expiry notice and clears it.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

public partial class Login : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // eLeave.aspx sets "expired" before it sends back a user whose session was lost.
        if (Session["expired"] + "" == "1")
        {
            lblMessage.Text = "Your session has expired. Please login again.";
            // Removing the flag makes the notice show once, so a later visit to the login page
            // shows no message.
            Session.Remove("expired");
        }
    }

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        string gDatabaseName = ConfigurationManager.AppSettings["DatabaseName"];
        string gPassword = ConfigurationManager.AppSettings["DatabasePassword"];
        // The login name and the database name both come from the one DatabaseName setting.
        using (SqlConnection dbConnection = new SqlConnection("Data Source=" + ConfigurationManager.AppSettings["ServerName"] + ";" + "Integrated Security=False;User ID=" + gDatabaseName + ";pwd=" + gPassword + ";database=" + gDatabaseName + ""))
        {
            dbConnection.Open();
            SqlCommand dbCommand = new SqlCommand("SELECT Biocode, EmpCode FROM Employees WHERE Biocode = @Biocode AND Password = @Password", dbConnection);
            dbCommand.Parameters.AddWithValue("@Biocode", txtBiocode.Text);
            dbCommand.Parameters.AddWithValue("@Password", txtPassword.Text);
            SqlDataReader myReader = dbCommand.ExecuteReader();
            // Only the first matching row is read; with no match the user stays on the page and
            // the session is left unchanged.
            if (!myReader.Read())
            {
                lblMessage.Text = "Invalid Biocode or password.";
                return;
            }
            Session["Biocode"] = myReader["Biocode"].ToString();
            Session["EmpCode"] = myReader["EmpCode"].ToString();
        }
        Session["Logged"] = "1";
        Session["eLeave"] = gPassword;
        foreach (string key in new string[] { "dtFormat", "dtFormat2", "MailFrom", "MailPass", "EmailSVR", "MailPorts" })
        {
            Session[key] = ConfigurationManager.AppSettings[key];
        }
        Response.Redirect("~/eLeave.aspx");
    }
}
