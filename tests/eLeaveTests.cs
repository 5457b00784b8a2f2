/*
 * End-to-end checks drive the running site through Browser. Where they need to see or change data,
 * they reach the PostgreSQL eleave database directly through Scalar. Most sign in with a seeded
 * biocode and password and open the filing form with FileLeave. They then post form fields back
 * and match the returned HTML with strings and regular expressions. Expected balances, shifts and
 * leave types come from seeded data. AnErrorIsShownWithItsOwnText renames a database function
 * while it runs, so it changes state the other checks share.
 */
using Npgsql;
using Xunit;

// The jobs of eLeave.aspx and Login.aspx, through the site that ./run test brings up.
public class eLeaveTests
{
    static async Task<Browser> FileLeave(string biocode, string password)
    {
        Browser browser = await Browser.SignIn(biocode, password);
        // Posting btnAdd from the home page opens the filing form; later posts send back this
        // returned HTML.
        await browser.Post("eLeave.aspx", "btnAdd", "File Leave");
        return browser;
    }

    static object Scalar(string sql)
    {
        using NpgsqlConnection db = new NpgsqlConnection("Host=127.0.0.1;Username=eleave;Password=eleave;Database=eleave");
        db.Open();
        // A fresh connection is opened for each call, and the first column of the first row is
        // returned.
        return new NpgsqlCommand(sql, db).ExecuteScalar();
    }

    [Fact]
    public async Task SignInOpensThePageAndAWrongPasswordIsTold()
    {
        // SignIn itself asserts the redirect to eLeave.aspx, so this proves the right password
        // works; a fresh Browser then tries a wrong one.
        await Browser.SignIn("00001", "day");
        Browser browser = new Browser();
        await browser.Get("Login.aspx");
        await browser.Post("Login.aspx", "txtBiocode", "00001", "txtPassword", "night", "btnLogin", "Login");
        Assert.Null(browser.Location);
        Assert.Contains("Invalid Biocode or password.", browser.Html);
    }

    [Fact]
    public async Task WithoutASessionThePageSendsBackToLogin()
    {
        Browser browser = new Browser();
        await browser.Get("eLeave.aspx");
        Assert.Equal("/Login.aspx", browser.Location);
        await browser.Get("Login.aspx");
        Assert.Contains("Your session has expired.", browser.Html);
    }

    [Fact]
    public async Task LogOffLogsAndEndsTheSession()
    {
        Browser browser = await Browser.SignIn("00003", "night");
        // Counting before and after makes Logout rows left by earlier runs irrelevant.
        long before = (long)Scalar("SELECT count(*) FROM eLeaveLogs WHERE Action = 'Logout' AND Biocode = '00003'");
        await browser.Post("eLeave.aspx", "btnLogoff", "Log off");
        Assert.Equal("/Login.aspx", browser.Location);
        Assert.Equal(before + 1, (long)Scalar("SELECT count(*) FROM eLeaveLogs WHERE Action = 'Logout' AND Biocode = '00003'"));
        // A request after logging off must be sent back to the login page, which shows the session
        // was ended.
        await browser.Get("eLeave.aspx");
        Assert.Equal("/Login.aspx", browser.Location);
    }

    [Fact]
    public async Task HomeButtonsOpenTheirPages()
    {
        Browser browser = await Browser.SignIn("00001", "day");
        string home = browser.Html;
        foreach ((string button, string page) in new[] {
            ("btnamend", "eLeaveFiling"), ("btnLeave", "eLeaveFiling"), ("btnCheckamend", "eLeaveChecking"), ("btnChecking", "eLeaveChecking"),
            ("btnEMLL", "eLeaveMaintenance"), ("btnLeaveSetting", "eLeaveMaintenance"), ("btnOpenCancellation", "eLeaveOpenCancellation"),
            ("btnApproveEndorsed", "eLeaveApproval"), ("btnApproveEndorsedAmend", "eLeaveApproval"), ("btnApproveAmendment", "eLeaveApproval"),
            ("btnApproveLeave", "eLeaveApproval") })
        {
            // Each button is posted from the home page's HTML, because Post takes hidden fields
            // from the last page read and the previous iteration left a redirect there.
            browser.Html = home;
            await browser.Post("eLeave.aspx", button, button);
            Assert.Equal("/" + page + ".aspx", browser.Location);
        }
    }

    [Fact]
    public async Task FileLeaveFillsTheForm()
    {
        Browser browser = await FileLeave("00001", "day");
        // These are the exact leave types offered to this user, with the blank option first and
        // the rest in this order.
        Assert.Matches("^\\s*<option selected=\"selected\" value=\"\"></option>\\s*<option value=\"ML\">MATERNITY LEAVE</option>\\s*" +
            "<option value=\"SL\">SICK LEAVE</option>\\s*<option value=\"UT\">UNDERTIME</option>\\s*<option value=\"VL\">VACATION LEAVE</option>\\s*$",
            browser.Options("drpTypesOfLeaves"));
        foreach ((string code, string balance) in new[] { ("VL", "10.5"), ("SL", "8"), ("ML", "105"), ("PL", "0"), ("SPL", "3"), ("EMLL", "30"), ("MCW", "60") })
        {
            Assert.Contains("id=\"lbl" + code + "\">" + balance + "<", browser.Html);
            Assert.Contains("id=\"lblEmail" + code + "\">" + balance + "<", browser.Html);
        }
        Assert.Contains("id=\"lblRemainVL\">10.5<", browser.Html);
        foreach (string code in new[] { "VL", "SL", "ML", "UT" })
            Assert.Contains("id=\"dvLegend" + code + "\"", browser.Html);
        foreach (string code in new[] { "SPL", "EL", "NEL", "PL", "EMLL", "MCW" })
            Assert.DoesNotContain("id=\"dvLegend" + code + "\"", browser.Html);
        // Split gives one more piece than there are option tags, hence the minus one: 13 hour
        // options and 60 minute options.
        Assert.Equal(13, browser.Options("drpFHours").Split("<option").Length - 1);
        Assert.Equal(60, browser.Options("drpTMinutes").Split("<option").Length - 1);
        Assert.Equal("08:00-18:00", browser.Hours());
        Assert.Contains("id=\"lblOfficer1\">Endorsing Officer<", browser.Html);
        Assert.Contains("id=\"lblOfficer2\">Approving Officer<", browser.Html);
        Assert.Contains("<script> $('#modFileLeave').modal('show');</script>", browser.Html);
    }

    [Fact]
    public async Task FileLeaveDefaultHoursFollowTheShift()
    {
        foreach ((string biocode, string password, string hours) in new[] { ("00002", "flex", "06:00-16:36"), ("00003", "night", "06:00-15:00") })
        {
            Browser browser = await FileLeave(biocode, password);
            Assert.Equal(hours, browser.Hours());
        }
    }

    [Fact]
    public async Task FileLeaveFallsBackToTheCompleteBalance()
    {
        Browser browser = await FileLeave("00004", "fallback");
        Assert.Contains("id=\"lblVL\">12<", browser.Html);
        Assert.Contains("id=\"lblSL\">13.5<", browser.Html);
        Assert.Contains("id=\"lblEmailEMLL\">30<", browser.Html);
    }

    [Fact]
    public async Task UndertimeHidesTheDates()
    {
        Browser browser = await FileLeave("00001", "day");
        // Naming the list in __EVENTTARGET posts back as the list's own auto-postback would,
        // carrying the new value.
        await browser.Post("eLeave.aspx", "__EVENTTARGET", "drpTypesOfLeaves", "drpTypesOfLeaves", "UT");
        Assert.DoesNotContain("id=\"dtpFrom\"", browser.Html);
        Assert.DoesNotContain("id=\"dtpTo\"", browser.Html);
        await browser.Post("eLeave.aspx", "__EVENTTARGET", "drpTypesOfLeaves", "drpTypesOfLeaves", "VL");
        Assert.Contains("id=\"dtpFrom\"", browser.Html);
        Assert.Contains("id=\"dtpTo\"", browser.Html);
    }

    [Fact]
    public async Task RemoveAttachmentReloadsTheGrid()
    {
        Browser browser = await FileLeave("00001", "day");
        await browser.Post("eLeave.aspx", "txtDateFrom", "01/04/2027", "txtDateTo", "01/06/2027", "cmdRemoveAttachment", "Remove");
        // From 01/04/2027 to 01/06/2027 the grid has one row per day, three rows, and the table
        // ends after the third.
        Assert.Matches("<td>01/04/2027</td>\\s*</tr><tr>\\s*<td>01/05/2027</td>\\s*</tr><tr>\\s*<td>01/06/2027</td>\\s*</tr>\\s*</table>", browser.Html);
        Assert.Contains("<script> removeAttachment();</script>", browser.Html);
        Assert.Contains("<script> $('#modFileLeave').modal('show');</script>", browser.Html);
        // Day 35 cannot be parsed, and the page shows the exception's message in an error dialog
        // instead of failing.
        await browser.Post("eLeave.aspx", "txtDateFrom", "01/04/2027", "txtDateTo", "01/35/2027", "cmdRemoveAttachment", "Remove");
        Assert.Contains("swal(\"Error\", \"String was not recognized as a valid DateTime.", browser.Html);
    }

    [Fact]
    public async Task GridRowsOfferTheCodesAndDropMLOutsideItsDays()
    {
        Browser browser = await FileLeave("00001", "day");
        string form = browser.Html;
        // The option title allows 60 to 120 days. Counting both ends from 01/01/2027: to 02/28 is
        // 31+28 = 59 days, so no ML. To 03/01 is 60 days, so ML is offered. To 05/01 is
        // 31+28+31+30+1 = 121 days, so no ML. The ML span and remaining label follow the same
        // rule.
        foreach ((string to, bool ml) in new[] { ("02/28/2027", false), ("03/01/2027", true), ("05/01/2027", false) })
        {
            browser.Html = form;
            await browser.Post("eLeave.aspx", "drpTypesOfLeaves", "ML", "txtDateFrom", "01/01/2027", "txtDateTo", to, "cmdRemoveAttachment", "Remove");
            string row = browser.Options("grdLeaveDetails_ctl02_drpTypesOfLeaves_0");
            Assert.Contains("<option value=\"VL\" title=\"Vacation leave, filed ahead of time\">VL</option>", row);
            Assert.Contains("<option value=\"UT\" title=\"Undertime, filed by the hour\">UT</option>", row);
            Assert.Equal(ml, row.Contains("<option value=\"ML\" title=\"Maternity leave, 60 to 120 days\">ML</option>"));
            Assert.Equal(ml, browser.Html.Contains("id=\"spanML\"") && browser.Html.Contains("id=\"lblRemainML\""));
            Assert.DoesNotContain("id=\"spanPL\"", browser.Html);
        }
    }

    [Fact]
    public async Task AnErrorIsShownWithItsOwnText()
    {
        // Renaming sp_Time makes the page's call to it fail, so PostgreSQL's own message should
        // reach the error dialog; finally renames it back even when the assertion fails.
        Scalar("ALTER FUNCTION sp_Time(text) RENAME TO sp_Time_off");
        try
        {
            Browser browser = await FileLeave("00001", "day");
            Assert.Matches("swal\\(\"Error\", \"function sp_time\\(unknown\\) does not exist[^\"]* at error number : \\d+\", \"warning\"\\);", browser.Html);
        }
        finally
        {
            Scalar("ALTER FUNCTION sp_Time_off(text) RENAME TO sp_Time");
        }
    }
}
