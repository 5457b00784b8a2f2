/*
 * Fills the leave filing page. It reads the employee's leave balances and leave codes from the
 * database using the session keys Biocode and EmpCode, then shows the legend and summary panels
 * for the codes the employee holds. LoadGrid binds one row for the form's date range to
 * grdLeaveDetails. As that row binds, grdLeaveDetails_RowDataBound hides the Deduct and RowIndex
 * columns, fills the row's leave-type list, drops ML when CheckMLOnGridview reports the span out
 * of range, and fills a nested grid with one row per date. The ML removal only happens once Legend
 * has shown the ML legend, and LoadHoursMin fills the hour and minute lists and picks default
 * times by shift.
 */
using System;
using ADODB;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic.CompilerServices;

partial class eLeave : System.Web.UI.Page
{
    /// <summary>
    /// Shows the employee's leave balances, trying sp_BalanceStatus by Biocode first and falling
    /// back to fn_LeaveBalanceComplete by EmpCode; when neither yields a row, every label keeps the
    /// text it already had.
    /// </summary>
    protected void DisplayLeaveBalance()
    {
        Recordset rst;
        string strsql = "";
        object recordsAffected;

        // Single quotes are doubled so a code containing one stays inside the SQL string literal;
        // only the first row of the result is read.
        strsql = "EXEC [sp_BalanceStatus] '" + Convert.ToString(Session["Biocode"]).Replace("'", "''") + "'";

        rst = dbConn.Execute(strsql, out recordsAffected, -1);

        if (!rst.EOF)
        {
            // Each of the seven balances goes to three label sets: the balance display, the
            // remaining-balance labels, and the copies used for the email, so all three start
            // equal.
            lblVL.Text = Convert.ToString(rst.Fields["VL"].Value);
            lblSL.Text = Convert.ToString(rst.Fields["SL"].Value);
            lblML.Text = Convert.ToString(rst.Fields["ML"].Value);
            lblPL.Text = Convert.ToString(rst.Fields["PL"].Value);
            lblSPL.Text = Convert.ToString(rst.Fields["SPL"].Value);
            lblEMLL.Text = Convert.ToString(rst.Fields["EMLL"].Value);
            lblMCW.Text = Convert.ToString(rst.Fields["MCW"].Value);

            lblRemainVL.Text = Convert.ToString(rst.Fields["VL"].Value);
            lblRemainSL.Text = Convert.ToString(rst.Fields["SL"].Value);
            lblRemainML.Text = Convert.ToString(rst.Fields["ML"].Value);
            lblRemainPL.Text = Convert.ToString(rst.Fields["PL"].Value);
            lblRemainSPL.Text = Convert.ToString(rst.Fields["SPL"].Value);
            lblRemainEMLL.Text = Convert.ToString(rst.Fields["EMLL"].Value);
            lblRemainMCW.Text = Convert.ToString(rst.Fields["MCW"].Value);

            lblEmailVL.Text = Convert.ToString(rst.Fields["VL"].Value);
            lblEmailSL.Text = Convert.ToString(rst.Fields["SL"].Value);
            lblEmailML.Text = Convert.ToString(rst.Fields["ML"].Value);
            lblEmailPL.Text = Convert.ToString(rst.Fields["PL"].Value);
            lblEmailSPL.Text = Convert.ToString(rst.Fields["SPL"].Value);
            lblEmailEMLL.Text = Convert.ToString(rst.Fields["EMLL"].Value);
            lblEmailMCW.Text = Convert.ToString(rst.Fields["MCW"].Value);
        }
        else
        {
            // Only rows whose stat column is BAL are taken; the columns read are the same as the
            // stored procedure's, so the label code below mirrors the block above.
            strsql = "Select * from fn_LeaveBalanceComplete('" + Session["EmpCode"].ToString().Replace("'", "''") + "') where stat = 'BAL'";
            rst = dbConn.Execute(strsql, out recordsAffected, -1);

            if (!rst.EOF)
            {
                lblVL.Text = Convert.ToString(rst.Fields["VL"].Value);
                lblSL.Text = Convert.ToString(rst.Fields["SL"].Value);
                lblML.Text = Convert.ToString(rst.Fields["ML"].Value);
                lblPL.Text = Convert.ToString(rst.Fields["PL"].Value);
                lblSPL.Text = Convert.ToString(rst.Fields["SPL"].Value);
                lblEMLL.Text = Convert.ToString(rst.Fields["EMLL"].Value);
                lblMCW.Text = Convert.ToString(rst.Fields["MCW"].Value);

                lblRemainVL.Text = Convert.ToString(rst.Fields["VL"].Value);
                lblRemainSL.Text = Convert.ToString(rst.Fields["SL"].Value);
                lblRemainML.Text = Convert.ToString(rst.Fields["ML"].Value);
                lblRemainPL.Text = Convert.ToString(rst.Fields["PL"].Value);
                lblRemainSPL.Text = Convert.ToString(rst.Fields["SPL"].Value);
                lblRemainEMLL.Text = Convert.ToString(rst.Fields["EMLL"].Value);
                lblRemainMCW.Text = Convert.ToString(rst.Fields["MCW"].Value);

                lblEmailVL.Text = Convert.ToString(rst.Fields["VL"].Value);
                lblEmailSL.Text = Convert.ToString(rst.Fields["SL"].Value);
                lblEmailML.Text = Convert.ToString(rst.Fields["ML"].Value);
                lblEmailPL.Text = Convert.ToString(rst.Fields["PL"].Value);
                lblEmailSPL.Text = Convert.ToString(rst.Fields["SPL"].Value);
                lblEmailEMLL.Text = Convert.ToString(rst.Fields["EMLL"].Value);
                lblEmailMCW.Text = Convert.ToString(rst.Fields["MCW"].Value);
            }
        }
    }

    /// <summary>
    /// Checks the day span of a row's dates against limits chosen by the page's leave type,
    /// returning "MinDays", "MaxDays", or an empty string when the span fits.
    /// </summary>
    protected string CheckMLOnGridview(TextBox txtDateFrom, TextBox txtDateTo)
    {
        string strDaysCount = "";
        int iDays;
        int NoOfDayLimit;
        int NoOfDayMinimum;

        // The dates are the row's own date boxes; the leave code is the page-level selection,
        // since the row's list has none selected while it binds.
        string cboLeave = drpTypesOfLeaves.SelectedValue;

        // ML allows 60 to 120 days and MCW 0 to 60; every other type passes only at exactly 98,
        // since its minimum and limit are equal.
        if ((cboLeave == "ML"))
        {
            NoOfDayLimit = 120;
            NoOfDayMinimum = 60;
        }
        else if (cboLeave == "MCW")
        {
            NoOfDayLimit = 60;
            NoOfDayMinimum = 0;
        }
        else
        {
            NoOfDayLimit = 98;
            NoOfDayMinimum = 98;
        }

        string dtFormat = Convert.ToString(Session["dtFormat"]);
        // Both dates are formatted with the session date format and parsed back, and one day is
        // added to the end so both ends count: equal dates give 1, and dates nine days apart give
        // 10.
        TimeSpan dtCount = (Convert.ToDateTime(Convert.ToDateTime(txtDateTo.Text).ToString(dtFormat)).AddDays(1)) - Convert.ToDateTime(Convert.ToDateTime(txtDateFrom.Text).ToString(dtFormat));
        iDays = dtCount.Days;

        // With ML, a 50-day span gives "MinDays", 130 gives "MaxDays" and 90 gives an empty
        // string.
        if (iDays < NoOfDayMinimum)
        {
            strDaysCount = "MinDays";
        }
        else if ((iDays > NoOfDayLimit))
        {
            strDaysCount = "MaxDays";
        }
        else
        {
            strDaysCount = "";
        }

        return strDaysCount;
    }

    /// <summary>
    /// Shows the legend panel of each leave code the employee holds; codes outside the ten handled
    /// are skipped, and no panel is hidden here, so panels already visible stay visible.
    /// </summary>
    protected void Legend()
    {
        Recordset rstBio;
        string strCommand;
        object recordsAffected;
        strCommand = "EXEC sp_GetLeaveCodes '" + Session["EmpCode"].ToString().Replace("'", "''") + "'";

        rstBio = dbConn.Execute(strCommand, out recordsAffected, -1);

        // Walks the recordset by RecordCount, calling MoveNext at the end of each pass; codes are
        // trimmed before comparison, so padded values still match.
        for (int i = 0; i <= rstBio.RecordCount - 1; i++)
        {
            String LeaveCode = Convert.ToString(rstBio.Fields["LeaveCode"].Value) + "";

            if (LeaveCode.Trim() == "VL")
            {
                dvLegendVL.Visible = true;
            }
            else if (LeaveCode.Trim() == "SL")
            {
                dvLegendSL.Visible = true;
            }
            else if (LeaveCode.Trim() == "ML")
            {
                dvLegendML.Visible = true;
            }
            else if (LeaveCode.Trim() == "SPL")
            {
                dvLegendSPL.Visible = true;
            }
            else if (LeaveCode.Trim() == "EL")
            {
                dvLegendEL.Visible = true;
            }
            else if (LeaveCode.Trim() == "NEL")
            {
                dvLegendNEL.Visible = true;
            }
            else if (LeaveCode.Trim() == "PL")
            {
                dvLegendPL.Visible = true;
            }
            else if (LeaveCode.Trim() == "UT")
            {
                dvLegendUT.Visible = true;
            }
            else if (LeaveCode.Trim() == "EMLL")
            {
                dvLegendEMLL.Visible = true;
            }
            else if (LeaveCode.Trim() == "MCW")
            {
                dvLegendMCW.Visible = true;
            }

            rstBio.MoveNext();
        }
    }

    /// <summary>
    /// Runs for each grid row as it binds; the header row comes first and stores the hidden
    /// columns' indexes in fields that the data rows then reuse.
    /// </summary>
    protected void grdLeaveDetails_RowDataBound(Object sender, GridViewRowEventArgs e)
    {
        try
        {
            if ((e.Row.RowType == DataControlRowType.Header))
            {
                // A header text that matches no cell gives -1, and indexing Cells with it throws,
                // which the catch hands to CatchErrors.
                DeductColumn = GetColumnIndex("Deduct", e);
                RowIndexColumn = GetColumnIndex("RowIndex", e);
            }

            if ((e.Row.RowType == DataControlRowType.DataRow) | (e.Row.RowType == DataControlRowType.Header))
            {
                // Hiding the cell in header and data rows alike keeps the visible columns aligned,
                // while the values stay bound in the row.
                e.Row.Cells[DeductColumn].Visible = false;
                e.Row.Cells[RowIndexColumn].Visible = false;
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DropDownList drpTypesOfLeaves = (DropDownList)e.Row.FindControl("drpTypesOfLeaves");
                GridView grdLeaveDetails2 = (GridView)e.Row.FindControl("grdLeaveDetails2");
                TextBox txtDateFrom = (TextBox)e.Row.FindControl("txtDateFromGrd");
                TextBox txtDateTo = (TextBox)e.Row.FindControl("txtDateToGrd");
                ADODB.Recordset rstBio;
                string strCommand;
                object recordsAffected;

                using System.Data.SqlClient.SqlConnection dbConnection = new System.Data.SqlClient.SqlConnection("Data Source=" + gServerName + ";" + "Integrated Security=False;User ID=" + gDatabaseName + ";pwd=" + Session["eLeave"] + ";database=" + gDatabaseName + "");
                SqlCommand dbCommand = new SqlCommand();

                // This connection serves only the parameterized leave-code query; the row's other
                // queries go through dbConn, and the using declaration disposes the connection
                // when the data-row block ends.
                dbConnection.Open();

                strCommand = "EXEC sp_GetLeaveCodes @EmpCode";

                dbCommand.CommandText = strCommand;
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Connection = dbConnection;
                dbCommand.Parameters.AddWithValue("@EmpCode", Session["EmpCode"].ToString());

                using SqlDataReader myReader = dbCommand.ExecuteReader();
                if (myReader.HasRows == true)
                {
                    // The list binds straight from the open reader, with both value and text set
                    // to the leave code; with no rows, the list is left unbound.
                    drpTypesOfLeaves.DataSource = myReader;
                    drpTypesOfLeaves.DataValueField = "LeaveCode";
                    drpTypesOfLeaves.DataTextField = "LeaveCode";
                    drpTypesOfLeaves.DataBind();
                }

                // The blank item is inserted after binding so it stays first.
                drpTypesOfLeaves.Items.Insert(0, new ListItem(""));

                // The reader must be closed before anything else uses this connection; the
                // connection is closed when the row's setup ends.
                myReader.Close();

                if ((txtDateFrom.Text != "") & (txtDateTo.Text != ""))
                {
                    String MLDaysCheck = CheckMLOnGridview(txtDateFrom, txtDateTo);

                    // ML is dropped only when the span is out of range and Legend has already
                    // shown the ML legend.
                    if ((MLDaysCheck != "") & dvLegendML.Visible)
                    {
                        drpTypesOfLeaves.Items.Remove("ML");
                    }
                }

                // Each leave code left in the list reveals its summary span and its applied and
                // remaining labels; because this runs after the ML removal, a removed ML is not
                // revealed by this row.
                for (int i = 0; i <= drpTypesOfLeaves.Items.Count - 1; i++)
                {
                    string sLeaveValue = drpTypesOfLeaves.Items[i].Value.Trim().ToUpper();

                    if (sLeaveValue == "ML")
                    {
                        spanML.Visible = true;
                        lblAppliedML.Visible = true;
                        lblRemainML.Visible = true;
                    }
                    else if (sLeaveValue == "PL")
                    {
                        spanPL.Visible = true;
                        lblAppliedPL.Visible = true;
                        lblRemainPL.Visible = true;
                    }
                    else if (sLeaveValue == "SPL")
                    {
                        spanSPL.Visible = true;
                        lblAppliedSPL.Visible = true;
                        lblRemainSPL.Visible = true;
                    }
                    else if (sLeaveValue == "EMLL")
                    {
                        spanEMLL.Visible = true;
                        lblAppliedEMLL.Visible = true;
                        lblRemainEMLL.Visible = true;
                    }
                    else if (sLeaveValue == "MCW")
                    {
                        spanMCW.Visible = true;
                        lblAppliedMCW.Visible = true;
                        lblRemainMCW.Visible = true;
                    }
                }

                for (int i = 0; i <= drpTypesOfLeaves.Items.Count - 1; i++)
                {
                    // One sp_GetLeaveDescription call per item, the blank one included, sets the
                    // item's title attribute to the description; an item with no description row
                    // gets no title.
                    strCommand = "EXEC sp_GetLeaveDescription '" + drpTypesOfLeaves.Items[i].Text.Replace("'", "''") + "'";
                    rstBio = dbConn.Execute(strCommand, out recordsAffected, -1);

                    if (!rstBio.EOF)
                    {
                        drpTypesOfLeaves.Items[i].Attributes.Add("title", Convert.ToString(rstBio.Fields["leaveDesc"].Value));
                    }
                }

                // The nested grid is built from this row's own date boxes, not the page's.
                LoadgrdLeaveDetails2(grdLeaveDetails2, e);
            }
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            CatchErrors();
        }
    }
    /// <summary>
    /// Fills the from and to hour lists with the range that sp_Time returns for the Biocode and the
    /// minute lists with 00 to 59, then picks default times by the NightShift flag.
    /// </summary>
    private void LoadHoursMin()
    {
        try
        {
            drpFHours.Items.Clear();
            drpTHours.Items.Clear();
            drpFMinutes.Items.Clear();
            drpTMinutes.Items.Clear();

            String strCommand = "";
            object recordsAffected;
            Recordset rst;
            strCommand = "EXEC [sp_Time] '" + Convert.ToString(Session["Biocode"]).Replace("'", "''") + "'";
            rst = dbConn.Execute(strCommand, out recordsAffected, -1);

            if (!rst.EOF)
            {
                for (int iHour = Convert.ToInt32(rst.Fields["From"].Value); iHour <= Convert.ToInt32(rst.Fields["To"].Value); iHour += 1)
                {
                    // Hours below 10 get a leading zero, so 6 becomes "06" and can match the fixed
                    // defaults selected below.
                    drpFHours.Items.Add(new ListItem((iHour.ToString().Length == 2 ? Convert.ToString(iHour) : "0" + Convert.ToString(iHour))));
                    drpTHours.Items.Add(new ListItem((iHour.ToString().Length == 2 ? Convert.ToString(iHour) : "0" + Convert.ToString(iHour))));
                }

                // The minute lists hold 60 items in order, so a SelectedIndex equals the minute:
                // index 36 selects "36".
                for (int iMinutes = 0; iMinutes <= 59; iMinutes += 1)
                {
                    drpFMinutes.Items.Add(new ListItem((iMinutes.ToString().Length == 2 ? Convert.ToString(iMinutes) : "0" + Convert.ToString(iMinutes))));
                    drpTMinutes.Items.Add(new ListItem((iMinutes.ToString().Length == 2 ? Convert.ToString(iMinutes) : "0" + Convert.ToString(iMinutes))));
                }
                
                // NightShift is stored in session only when sp_Time returns a row; otherwise the
                // value left by an earlier call decides the defaults below.
                Session["NightShift"] = Convert.ToBoolean(rst.Fields["NightShift"].Value);
            }

            if (Convert.ToBoolean(Session["NightShift"]))
            {
                // A row from the flexible working hour function for this Biocode, excluding
                // designation DES203, moves the default end time from 15:00 to 16:36.
                strCommand = "SELECT * FROM fn_Employee_FlexibleWorkingHour () WHERE Biocode = '" + Convert.ToString(Session["Biocode"]).Replace("'", "''") + "' AND NOT DesigCode = 'DES203'";
                rst = dbConn.Execute(strCommand, out recordsAffected, -1);

                // Selecting an hour missing from the lists throws, and the catch hands it to
                // CatchErrors after the lists have already been refilled.
                drpFHours.SelectedValue = "06";
                drpFMinutes.SelectedIndex = 0;

                if (rst.EOF)
                {
                    drpTHours.SelectedValue = "15";
                    drpTMinutes.SelectedIndex = 0;
                }
                else
                {
                    drpTHours.SelectedValue = "16";
                    drpTMinutes.SelectedIndex = 36;
                }
            }
            else
            {
                // Without the flag, the defaults are 08:00 to 18:00.
                drpFHours.SelectedValue = "08";
                drpTHours.SelectedValue = "18";
                drpFMinutes.SelectedIndex = 0;
                drpTMinutes.SelectedIndex = 0;
            }
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            CatchErrors();
        }
    }

    // Column indexes of the Deduct and RowIndex cells of grdLeaveDetails.
    protected int DeductColumn, RowIndexColumn;

    // The index of the header cell with that text.
    private int GetColumnIndex(string HeaderText, GridViewRowEventArgs e)
    {
        // Compares each cell's Text exactly, case included, and returns the first match.
        for (int i = 0; i <= e.Row.Cells.Count - 1; i++)
        {
            if (e.Row.Cells[i].Text == HeaderText)
            {
                return i;
            }
        }
        return -1;
    }

    // One row per date from the first date to the second; no rows when either is empty.
    private void LoadGrdDetails3(string DateFrom, string DateTo, GridView grdDetails)
    {
        DataTable dt = new DataTable();
        dt.Columns.Add("Date");
        if ((DateFrom != "") & (DateTo != ""))
        {
            // Both ends are included: dates two days apart give three rows, and a start later than
            // the end gives none.
            for (DateTime dDate = Convert.ToDateTime(DateFrom); dDate <= Convert.ToDateTime(DateTo); dDate = dDate.AddDays(1))
            {
                dt.Rows.Add(dDate.ToString(Convert.ToString(Session["dtFormat"])));
            }
        }
        grdDetails.DataSource = dt;
        grdDetails.DataBind();
    }

    // The filing's line: the form's dates, with the days they span; no line while either is empty.
    private void LoadGrid(bool isReload)
    {
        try
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("RowIndex");
            dt.Columns.Add("Deduct");
            dt.Columns.Add("DateFrom");
            dt.Columns.Add("DateTo");
            if ((txtDateFrom.Text != "") & (txtDateTo.Text != ""))
            {
                // Deduct is the inclusive day count, so dates three days apart give 4; RowIndex is
                // 0 because this is the only row.
                dt.Rows.Add(0, (Convert.ToDateTime(txtDateTo.Text) - Convert.ToDateTime(txtDateFrom.Text)).Days + 1, txtDateFrom.Text, txtDateTo.Text);
            }
            grdLeaveDetails.DataSource = dt;
            grdLeaveDetails.DataBind();
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            CatchErrors();
        }
    }

    private void LoadgrdLeaveDetails2(GridView grdLeaveDetails2, GridViewRowEventArgs e)
    {
        // Passes the text of the row's txtDateFromGrd and txtDateToGrd, so an empty box leaves the
        // nested grid with no rows.
        LoadGrdDetails3(((TextBox)e.Row.FindControl("txtDateFromGrd")).Text, ((TextBox)e.Row.FindControl("txtDateToGrd")).Text, grdLeaveDetails2);
    }
}
