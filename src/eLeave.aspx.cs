/*
 * Code-behind for the e-Leave home page. It covers navigation buttons that set session flags and
 * redirect, setup of the leave-filing modal, a stored-procedure check for leave already filed on a
 * date, a count of work days in a range that skips holidays, and email notices built by rendering
 * a panel to HTML and sending it over SMTP. A single ADODB connection (dbConn) is opened in
 * Page_Load and closed in Page_Unload, and every query in the class goes through it. Catch blocks
 * record the exception with ProjectData.SetProjectError and then call CatchErrors, which either
 * redirects to login or raises a swal alert. Several methods share the ViewState keys Mode,
 * LeaveCode and pRowID and the session keys Biocode and dtFormat.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ADODB;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Configuration;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
public partial class eLeave : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Sends one notice. The body is panEmailMsg as it currently renders, followed by a fixed
    /// signature and login block. SMTP settings come from the session keys MailFrom, MailPass,
    /// EmailSVR and MailPorts. When isFiler is false, the leave balance is shown inside the
    /// rendered body. An empty or whitespace address sends nothing, but the panel styles are still
    /// changed and the balance is still hidden at the end.
    /// </summary>
    private void MailMessenger(string gEmailSubj, string SendToEmail, bool isFiler = false)
    {
        string sBody;
        HtmlTextWriter htw;

        StringBuilder sb = new System.Text.StringBuilder();
        StringWriter sw = new StringWriter(sb);
        htw = new HtmlTextWriter(sw);

        // The panel is made visible and the page's signature div is hidden and emptied, so the
        // mail carries only the signature block appended below.
        panEmailMsg.Style.Remove("display");
        dvSignature.Style.Add("display", "none");
        dvSignature.Controls.Clear();
        if (!isFiler) EmailLeaveBalance.Style.Add("display", "inline");
        // RenderControl captures the panel's markup at this moment, so any labels inside it must
        // be filled before this method is called.
        panEmailMsg.RenderControl(htw);
        sBody = sw.ToString();

        string gMessage;

        gMessage = "<br /><br />  <span style='font-family: Calibri; font-size: 11pt;'>Thanks and Regards, <br /><br /></span> " +
                    "<span style ='font-weight: bold;font-family: Arial, Helvetica, sans-serif; font-size: 15pt;'> " +
                    "<span style='color:#0665A5;'>E-LEAVE</span> <span style='color:#F03A47;'> SYSTEM</span></span> <br /> " +
                    "<span style='font-family: Calibri; font-size: 10pt; color: #808080;'> <i> <div style='height: 3px;'></div> " +
                    "<span style='background:#0665A5;'> &nbsp; </span> &nbsp; This is an automated service from E-Leave System, please do not reply to this e-mail. <br /> " +
                    "<span style='background:#F03A47;'> &nbsp; </span> &nbsp; For your inquiry or response, you can login to our e-Leave web page. </i> </span><br /><br />" +
                    " <table width='100%' border='0' cellspacing='0' cellpadding='0'>" +
                    "   <tr>" +
                    "    <td>" +
                    "      <table border='0' cellspacing='0' cellpadding='0'>" +
                    "        <tr>" +
                    "          <td>" +
                    "       <td align='center' style='-webkit-border-radius: 3px; -moz-border-radius: 3px; border-radius: 3px;' bgcolor='#4CAF50'><a href='http://203.0.113.10:8080/e-leave/Login.aspx' target='_blank' " +
                    "style='font-size: 16px; font-family: Helvetica, Arial, sans-serif; color: white; text-decoration: none; text-decoration: none !important;" +
                    "text-decoration: none; -webkit-border-radius: 3px; -moz-border-radius: 3px; border-radius: 3px; padding: 12px 18px; border: 1px solid #4CAF50; display: inline-block;'>Login to e-Leave</a></td>" +
                    "          </td>" +
                    "        </tr>" +
                    "      </table>" +
                    "    <br/><span style='font-family: Calibri; font-size: 11pt;'>Or copy the URL below and paste it to your browser<br /</span>" +
                    "    <span style='font-family: Calibri; font-size: 11pt;'>http://203.0.113.10:8080/e-leave/Login.aspx<br /</span>" +
                    "    </td>" +
                    "  </tr></table>";

        // Appending "" turns a null address into "", so null and blank addresses both skip
        // sending.
        if (Strings.Trim(SendToEmail+"") != "")
        {
            NetworkCredential LoginInfo;
            MailMessage Msg = new MailMessage();
            Msg.IsBodyHtml = true;
            Msg.Subject = gEmailSubj;
            Msg.Body = sBody + gMessage;
            Msg.From = new System.Net.Mail.MailAddress(Session["MailFrom"].ToString());
            Msg.Priority = MailPriority.High;
            // MailAddressCollection.Add accepts a comma-separated list, so several addresses in
            // SendToEmail each become a recipient.
            Msg.To.Add(SendToEmail);
            LoginInfo = new NetworkCredential();
            LoginInfo.UserName = Session["MailFrom"].ToString();
            LoginInfo.Password = Session["MailPass"].ToString();
            SmtpClient SmtpMail = new SmtpClient(Session["EmailSVR"].ToString());
            SmtpMail.UseDefaultCredentials = true;
            SmtpMail.Credentials = LoginInfo;
            SmtpMail.DeliveryMethod = SmtpDeliveryMethod.Network;

            // MailPorts is a semicolon list tried in order. For "587;25", a successful send on 587
            // breaks out of the loop, while a failure on 587 raises an alert and moves on to 25.
            string[] EmailPorts = Session["MailPorts"].ToString().Split(';');
            string EmailPort = null;

            // UBound of the first dimension is Length - 1, so the loop visits every entry,
            // including empty ones, which the trim check skips.
            for (int i = 0; i <= Information.UBound(EmailPorts, 1); i++)
            {
                EmailPort = EmailPorts[i];

                if (Strings.Trim(EmailPort) != "")
                {
                    try
                    {
                        // Conversion.Val reads the leading number, so " 587" gives 587 and text
                        // with no digits gives 0.
                        SmtpMail.Port = (int)Math.Round(Conversion.Val(EmailPort));
                        SmtpMail.SendCompleted += new SendCompletedEventHandler(sendMail_SendCompleted);
                        SmtpMail.Send(Msg);
                        break;
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        // A failed send after the session has lost Logged is treated as an expired
                        // login rather than a mail error.
                        if (Session["Logged"] == null)
                        {
                            Session["expired"] = "1";
                            Response.Redirect("~/Login.aspx");

                        }
                        else
                        {
                            // Every alert registers under the same "Alert" key, and ClientScript
                            // keeps only the first script per type and key, so only the first
                            // failure in a request is shown.
                            SendAlert("Error", Information.Err().Description, "warning");
                        }
                    }
                }
            }
            Msg.Dispose();
            SmtpMail.Dispose();
        }

        // The balance is hidden again so the page's own render after this call does not show it.
        EmailLeaveBalance.Style.Add("display", "none");
    }


    //Check if new date already has existing Leave
    private bool CheckExistingLeave(string NewDate = "")
    {
        // Holds the result. It becomes true only when the procedure returns at least one row and
        // Mode is not "delete".
        bool CheckExistingLeave = false;

        string temp_existingAM, AddDate_AM, existingTimeFrom, FromDate, Query_;
        string existingTimeTo, AddDate_PM, temp_existingPM;
        string LeaveCode;
        DataTable dt = new DataTable();
        DataRow drow = null;
        Recordset rs;
        DataTable DistinctDT;

        try
        {
            FromDate = null;

            dt.Columns.Add(new DataColumn("Date", typeof(string)));
            dt.Columns.Add(new DataColumn("Leave", typeof(string)));

            string RowIDArg = null;
            // With no date passed, the date is taken from txtDateTo in the session dtFormat and
            // the leave code from the dropdown value. With a date passed, the leave code comes
            // from ViewState, so it must be stored before this call.
            if (NewDate == "")        // FROM DTP
            {
                FromDate = Conversions.ToDate(txtDateTo.Text).ToString(Session["dtFormat"].ToString());
                if (LeaveTypesUsingTime.Contains(Strings.Trim(drpTypesOfLeaves.SelectedValue.ToString().ToUpper())))
                {
                    // Builds times such as "08" and "30" into "08:30". Hour 8 is below NoonHour,
                    // so that time is marked AM, while 13:30 gives hour 13 and PM.
                    existingTimeFrom = drpFHours.SelectedValue + ":" + drpFMinutes.SelectedValue;
                    existingTimeTo = drpTHours.SelectedValue + ":" + drpTMinutes.SelectedValue;

                    //Get AM/PM in Time
                    if (Convert.ToDateTime(txtDateFrom.Text + " " + existingTimeFrom).Hour < NoonHour) //Converter > Less Than 12
                    {
                        temp_existingAM = "AM";
                    }
                    else
                    {
                        temp_existingAM = "PM";
                    }

                    //Get AM/PM in Time
                    if (Convert.ToDateTime(FromDate + " " + existingTimeTo).Hour < NoonHour) //Converter > Less Than 12
                    {
                        temp_existingPM = "AM";
                    }
                    else
                    {
                        temp_existingPM = "PM";
                    }

                    // The start time is joined to txtDateFrom and the end time to FromDate, then
                    // each is normalised to 24-hour "HH:mm".
                    AddDate_AM = Convert.ToDateTime(txtDateFrom.Text + " " + existingTimeFrom).ToString("HH:mm");
                    AddDate_PM = Convert.ToDateTime(FromDate + " " + existingTimeTo).ToString("HH:mm");
                }

                // When amending, the row being edited is passed as a fourth argument, which the
                // procedure leaves out so it is not reported as its own duplicate.
                if (Session["Amend"]+"" == "1")
                {
                    RowIDArg = ", ?";
                }
                LeaveCode = drpTypesOfLeaves.SelectedValue;
            }
            else
            {
                FromDate = NewDate;
                LeaveCode = Conversions.ToString(this.ViewState["LeaveCode"]);
            }

            Query_ = "EXEC sp_CheckExistingLeave ?, ?, ?";
            // The RowID placeholder comes fourth. Its parameter must be appended last and only
            // when RowIDArg is set, or the placeholders and values fall out of step.
            Query_ += RowIDArg;

            ADODB.Command cmd = new ADODB.Command();
            cmd.ActiveConnection = dbConn;
            cmd.CommandText = Query_;
            // ADODB binds "?" placeholders by position, so the append order Biocode, Date,
            // LeaveCode must match the procedure call. The names are labels only, and the date
            // travels as text in dtFormat.
            cmd.Parameters.Append(cmd.CreateParameter("Biocode", DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, 255, Session["Biocode"].ToString()));
            cmd.Parameters.Append(cmd.CreateParameter("Date", DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, 255, FromDate + ""));
            cmd.Parameters.Append(cmd.CreateParameter("LeaveCode", DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, 255, LeaveCode + ""));
            if (RowIDArg != null)
            {
                cmd.Parameters.Append(cmd.CreateParameter("RowID", DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, 255, Conversions.ToString(this.ViewState["pRowID"]) + ""));
            }

            object RecordsAffected;
            object Params = Type.Missing;
            // Type.Missing makes Execute use the parameters appended above, and -1 leaves the
            // command options unspecified.
            rs = cmd.Execute(out RecordsAffected, ref Params, -1);

            // In delete mode the rows are never read, so the method returns false and no duplicate
            // dialog is raised.
            if (Convert.ToString(this.ViewState["Mode"]) != "delete")
            {
                while (!rs.EOF)
                {
                    drow = dt.NewRow();
                    // Dates are redisplayed in dtFormat2, which may differ from the dtFormat used
                    // to query.
                    drow["Date"] = Conversions.ToDate(rs.Fields["Date"].Value).ToString(Session["dtFormat2"].ToString());
                    drow["Leave"] = rs.Fields["Leave"].Value;

                    dt.Rows.Add(drow);

                    CheckExistingLeave = true;

                    rs.MoveNext();
                }
            }
            rs.Close();

            if (CheckExistingLeave == true)
            {
                //ERROR LIST WILL SHOW
                DistinctDT = dt.DefaultView.ToTable(true, new string[] { "Date", "Leave" });
                // ToTable with distinct set to true collapses repeated Date/Leave pairs, so two
                // returned rows with the same date and leave show once.
                grdDupLeave.DataSource = DistinctDT;
                grdDupLeave.DataBind();
                lblDupMsg.Text = "You already have an existing leave on the date you are filing: <br />";

                // When the check came from the filing form, that modal is reopened too, so the
                // user sees the entries behind the duplicate list after the postback.
                ClientScript.RegisterStartupScript(this.GetType(), "ShowErrMsg", "<script> $('#modDuplicateLeave').modal('show');</script>");

                if (NewDate == "")
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "Show", "<script> $('#modFileLeave').modal('show');</script>");
                }

            }
        }
        catch (Exception e)
        {
            // On failure the method returns whatever the flag held when the exception hit, after
            // CatchErrors reports it.
            ProjectData.SetProjectError(e);
            CatchErrors();
        }

        return CheckExistingLeave;
    }

    /// <summary>
    /// Compares the item text, not its code, so the date pickers hide only for the entry whose name
    /// is "UNDERTIME". Any change of type clears the field error labels.
    /// </summary>
    protected void cmbLeave_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        //Setting of visibility on UNDERTIME
        dtpTo.Visible = drpTypesOfLeaves.SelectedItem.ToString() != "UNDERTIME";
        dtpFrom.Visible = drpTypesOfLeaves.SelectedItem.ToString() != "UNDERTIME";

        lblerrDateFrom.Visible = false;
        lblerrDateTo.Visible = false;
        lblInvalidTimeFrom.Visible = false;
        lblerrTimeTo.Visible = false;
        lblerrRemarks.Visible = false;
    }

    protected void btnLogoff_Click(object sender, System.EventArgs e)
    {
        // The logout is logged before RemoveAll because the biocode is read from the session.
        eLeaveLogs("Logout", Conversions.ToString(Session["Biocode"]), "");
        Session.RemoveAll();
        Response.Redirect("~/Login.aspx");
    }
    #region HomeButtons

    /// <summary>
    /// These buttons only set flags that the target page reads. "amend" is 1 for amendments and 0
    /// otherwise, and "endorsements" and "EMLL" pick the variant of the approval and maintenance
    /// pages.
    /// </summary>
    protected void btnamend_Click(object sender, System.EventArgs e)
    {
        Session["amend"] = 1;
        Response.Redirect("~/eLeaveFiling.aspx");
    }

    protected void btnCheckamend_Click(object sender, System.EventArgs e)
    {
        Session["amend"] = 1;
        Response.Redirect("~/eLeaveChecking.aspx");
    }

    protected void btnLeave_Click(object sender, System.EventArgs e)
    {
        Session["amend"] = 0;
        Response.Redirect("~/eLeaveFiling.aspx");
    }

    protected void btnChecking_Click(object sender, System.EventArgs e)
    {
        Session["amend"] = 0;
        Response.Redirect("~/eLeaveChecking.aspx");
    }

    protected void btnEMLL_Click(object sender, System.EventArgs e)
    {
        Session["EMLL"] = 1;
        Response.Redirect("~/eLeaveMaintenance.aspx");
    }

    protected void btnLeaveSetting_Click(object sender, System.EventArgs e)
    {
        Session["EMLL"] = 0;
        Response.Redirect("~/eLeaveMaintenance.aspx");
    }

    protected void btnOpenCancellation_Click(object sender, System.EventArgs e)
    {
        Session["EMLL"] = 0;
        Response.Redirect("~/eLeaveOpenCancellation.aspx");
    }
    protected void btnApproveEndorsed_Click(object sender, System.EventArgs e)
    {
        Session["amend"] = 0;
        Session["endorsements"] = 1;
        Response.Redirect("~/eLeaveApproval.aspx");
    }

    /// <summary>
    /// Unlike its neighbours, this leaves "endorsements" untouched, so the approval page sees
    /// whatever value an earlier button stored.
    /// </summary>
    public void btnApproveEndorsedAmend_Click(object sender, System.EventArgs e)
    {
        Session["amend"] = 1;
        Response.Redirect("~/eLeaveApproval.aspx");
    }
    public void btnApproveAmendment_Click(object sender, System.EventArgs e)
    {
        Session["amend"] = 1;
        Session["endorsements"] = 0;
        Response.Redirect("~/eLeaveApproval.aspx");
    }
    protected void btnApproveLeave_Click(object sender, System.EventArgs e)
    {
        Session["amend"] = 0;
        Session["endorsements"] = 0;
        Response.Redirect("~/eLeaveApproval.aspx");
    }
    #endregion
    /// <summary>
    /// Resets ViewState and the form, refills the lists, balance, legend and time lists, and then
    /// opens the filing modal through a startup script.
    /// </summary>
    protected void btnAdd_Click(object sender, System.EventArgs e)
    {
        try
        {
            this.ViewState["Generated"] = false;
            this.ViewState["pEdit"] = 0;
            this.ViewState["Mode"] = "DtaEntry";
            Session["LeaveStatus"] = "PENDING";

            AddFile.Value = "1";

            // LoadDropDowns must run before the leave type is set to index 0, because it is the
            // call that places the blank entry at that index.
            LoadDropDowns();
            InitObjs();


            lblLateFiling.Visible = false;// mainly for late additems
            lblerrTypesOfLeaves.Visible = false; // mainly to validate if atleast one leave type is selectd  
            lblNoRemainingBalance.Visible = false;
            lblInvalidMLMinDays.Visible = false;
            lblInvalidMLMaxDays.Visible = false;

            //For File Upload
            lblInvalidExtension.Visible = false;
            lblReqFileUpload.Visible = false;
            lblLimitFileUpload.Visible = false;
            lblUploadedFile.Visible = false;

            //Init Object Values
            drpTypesOfLeaves.SelectedIndex = 0;
            lblLeaveConsumed.Text = "0";
            txtDateFrom.Text = "";
            txtDateTo.Text = "";
            lblFileUploaded.Text = "";
            txtRemarks.Text = "";
            dvChargeToVL.Visible = false;

            // Both date boxes are empty at this point, so the details grid loads for an empty
            // range.
            LoadGrdDetails3(txtDateFrom.Text, txtDateTo.Text, grdLeaveDetails3);
            //Disable Reason by default
            // Reasons stay empty and disabled until a leave type fills them.
            drpReason.Items.Clear();
            // Reasons stay empty and disabled until a leave type fills them.
            drpReason.Enabled = false;

            drpWithLunchBreak.SelectedIndex = 0;

            // officers / approvers names and email
            if (divOfficer2.Visible)
            {
                //endorser / immediate Authority
                lblOfficer1.Text = "Endorsing Officer";
                // With a second officer, the chain is an endorser followed by an approver.
                // Otherwise the single officer is the approver and the second labels are blanked.
                lblOfficer1Email.Text = "Email";
                //Approving / Endorsable Authority
                lblOfficer2.Text = "Approving Officer";
                lblOfficer2Email.Text = "Email";
            }
            else
            {
                //Approving / Endorsable Authority
                lblOfficer1.Text = "Approving Officer";
                lblOfficer1Email.Text = "Email";
                lblOfficer2.Text = "";
                lblOfficer2Email.Text = "";
            }
            

            DisplayLeaveBalance();
            Legend();
            LoadHoursMin();
            //Set Max Length of remarks textbox
            txtRemarks.Attributes.Add("maxlength", "300");
            // The emails area is hidden only when the session Biocode equals this literal.
            dvEmailsArea.Visible = Conversions.ToString(Session["Biocode"]) != "00085";

            // The "Show" key is shared with CheckExistingLeave and cmdRemoveAttachment, and only
            // one script per key is registered in a request.
            ClientScript.RegisterStartupScript(this.GetType(), "Show", "<script> $('#modFileLeave').modal('show');</script>");
        }

        catch (Exception EX)
        {
            ProjectData.SetProjectError(EX);
            CatchErrors();
        }
    }

    //We remove the attachment
    protected void cmdRemoveAttachment_Click(object sender, System.EventArgs e)
    {
        // Replaces both the fleUpload field and the session copy with fresh, empty FileUpload
        // objects. It then clears the picker in the browser, reopens the modal and reloads the
        // grid.
        lblerrFileUpload.Visible = false;
        fleUpload = new FileUpload();
        Session["FileUpload1"] = new FileUpload();
        this.lblFileUploaded.Text = "";

        ClientScript.RegisterStartupScript(this.GetType(), "RemoveAttch", "<script> removeAttachment();</script>");
        ClientScript.RegisterStartupScript(this.GetType(), "Show", "<script> $('#modFileLeave').modal('show');</script>");

        LoadGrid(true);
    }

    protected bool CheckIfMultipleDates(bool isAddDate = false)
    {
        // Counts the qualifying days from txtDateFrom to txtDateTo inclusive. It returns true when
        // there are at least three, or when grdLeaveDetails already has at least three rows. An
        // empty or unparsable date makes Convert.ToDateTime throw, so the method alerts and
        // returns false.
        bool CheckIfMultipleDates = false;
        DataRow drow;
        DataTable dt;
        DateTime currentDate, endDate;

        try
        {
            currentDate = Convert.ToDateTime(txtDateFrom.Text);
            endDate = Convert.ToDateTime(txtDateTo.Text);
            if (!isAddDate)
            {
                currentDate = Convert.ToDateTime(txtDateFrom.Text);
                endDate = Convert.ToDateTime(txtDateTo.Text);
            }


            dt = new DataTable();
            drow = null;
            dt.Columns.Add(new DataColumn("Date", typeof(string)));

            if (!((DateTime.Compare(currentDate, DateTime.MinValue) == 0) | (DateTime.Compare(endDate, DateTime.MinValue) == 0)))
            {
                while (DateTime.Compare(currentDate, endDate) <= 0)
                {
                    // A day counts when its name is in WorkDays and it is not a holiday, but ML
                    // and MCW also count holidays. For example, Fri to Mon with a Monday holiday
                    // gives 1 day for VL and 2 for ML. Because && short-circuits, CheckHoliday
                    // queries only on work days.
                    if (WorkDays.Contains(currentDate.DayOfWeek.ToString()) && (!CheckHoliday(currentDate) 
                        || Strings.Trim(drpTypesOfLeaves.SelectedValue + "") == "ML" ||
                        Strings.Trim(drpTypesOfLeaves.SelectedValue + "") == "MCW"
                        ))
                    {
                        drow = dt.NewRow();
                        // Dates are stored in the session dtFormat, and only the row count is used
                        // afterward.
                        drow["Date"] = currentDate.ToString(Session["dtFormat"].ToString());
                        dt.Rows.Add(drow);
                    }

                    currentDate = currentDate.AddDays(1);
                }
            }

            CheckIfMultipleDates = (dt.Rows.Count >= 3 | grdLeaveDetails.Rows.Count >= 3);
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            CatchErrors();
        }

        return CheckIfMultipleDates;
    }

    protected void CatchErrors()
    {
        try
        {
            // A missing Logged flag means the session is gone, so the user is sent to login with
            // the expired marker instead of seeing an alert.
            if (Session["Logged"] == null)
            {
                Session["expired"] = "1";
                Response.Redirect("~/Login.aspx");

            }
            else
            {
                // The text comes from the VB Err object, which each catch block fills with
                // ProjectData.SetProjectError before it calls here.
                SendAlert("Error", Information.Err().Description + " at error number : " + Conversions.ToString(Information.Err().Number), "warning");
            }
        }
        catch (Exception e)
        { }
    }

    /// <summary>
    /// These initialisers run for each page instance, so every request gets its own connection
    /// object and settings.
    /// </summary>
    protected string gServerName = ConfigurationManager.AppSettings["ServerName"];
    protected string gDatabaseName = ConfigurationManager.AppSettings["DatabaseName"];
    protected ADODB.Connection dbConn = new ADODB.Connection();
    // The hour at which PM begins.
    protected const int NoonHour = 12;
    // Leave codes filed by the hour rather than by the day.
    protected List<string> LeaveTypesUsingTime = new List<string> { "UT" };
    /// <summary>
    /// Entries must match DayOfWeek names exactly, such as "Monday". Split(',') does not trim, so a
    /// space after a comma in the setting would stop that day from matching.
    /// </summary>
    protected List<string> WorkDays = new List<string>(ConfigurationManager.AppSettings["WorkDays"].Split(','));

    protected void Page_Load(object sender, System.EventArgs e)
    {
        try
        {
            // The user ID is taken from the DatabaseName setting and the password from
            // Session["eLeave"]. If the open throws, CatchErrors handles it.
            dbConn.Open("Data Source=" + gServerName + ";" + "Integrated Security=False;User ID=" + gDatabaseName + ";pwd=" + Session["eLeave"] + ";database=" + gDatabaseName + "");
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            CatchErrors();
        }
    }

    protected void Page_Unload(object sender, System.EventArgs e)
    {
        // Closes the connection after rendering, once every query for the request has run.
        dbConn.Close();
    }

    // Runs new SQL through dbConn with its values as "?" parameters.
    private Recordset ExecuteParams(string sql, params string[] values)
    {
        // Each value is appended in order as a varchar(255) input, so callers must pass values in
        // the same order as the "?" marks.
        ADODB.Command cmd = new ADODB.Command();
        cmd.ActiveConnection = dbConn;
        cmd.CommandText = sql;
        foreach (string value in values)
        {
            cmd.Parameters.Append(cmd.CreateParameter("", DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, 255, value));
        }
        object RecordsAffected;
        object Params = Type.Missing;
        return cmd.Execute(out RecordsAffected, ref Params, -1);
    }

    protected bool CheckHoliday(DateTime dDate)
    {
        // The date is sent as yyyy-MM-dd whatever the session format is. The result is true when
        // any matching holiday row exists.
        return !ExecuteParams("SELECT HolidayDate FROM Holidays WHERE HolidayDate = ?", dDate.ToString("yyyy-MM-dd")).EOF;
    }

    // Puts the filing form's objects back to their first state before the modal opens.
    private void InitObjs()
    {
        // Hides every field error and shows both date pickers again, undoing the UNDERTIME hide
        // from cmbLeave_SelectedIndexChanged.
        foreach (Label lbl in new Label[] { lblerrDateFrom, lblerrDateTo, lblInvalidTimeFrom, lblerrTimeTo, lblerrRemarks, lblerrFileUpload })
        {
            lbl.Visible = false;
        }
        dtpFrom.Visible = true;
        dtpTo.Visible = true;
    }

    private void LoadDropDowns()
    {
        // Lists the leave codes for the session EmpCode. Each item shows LeaveName and carries
        // LeaveCode as its value, after a blank first entry.
        Recordset rst = ExecuteParams("EXEC sp_GetLeaveCodes ?", Session["EmpCode"].ToString());
        drpTypesOfLeaves.Items.Clear();
        drpTypesOfLeaves.Items.Add(new ListItem(""));
        for (; !rst.EOF; rst.MoveNext())
        {
            drpTypesOfLeaves.Items.Add(new ListItem(Convert.ToString(rst.Fields["LeaveName"].Value), Convert.ToString(rst.Fields["LeaveCode"].Value)));
        }
    }

    private void eLeaveLogs(string Action, string Biocode, string Remarks)
    {
        // The log time comes from CURRENT_TIMESTAMP on the database server, not from the web
        // server clock.
        ExecuteParams("INSERT INTO eLeaveLogs (Action, Biocode, Remarks, LogTime) VALUES (?, ?, ?, CURRENT_TIMESTAMP)", Action, Biocode, Remarks);
    }

    private void SendAlert(string Title, string Text, string Icon)
    {
        // JavaScriptStringEncode with true adds the quotes and escapes the text, so quotes in an
        // error message stay inside the string literal.
        ClientScript.RegisterStartupScript(this.GetType(), "Alert", "<script> swal(" + HttpUtility.JavaScriptStringEncode(Title, true) + ", " +
            HttpUtility.JavaScriptStringEncode(Text, true) + ", " + HttpUtility.JavaScriptStringEncode(Icon, true) + ");</script>");
    }

    private void sendMail_SendCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        // Only a failed send is reported, and it goes through the same single "Alert" key.
        if (e.Error != null)
        {
            SendAlert("Error", e.Error.Message, "warning");
        }
    }
} //End of Class 
