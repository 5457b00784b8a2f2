// The controls of eLeave.aspx that the page's code uses.
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class eLeave
{
    protected HiddenField AddFile;
    protected FileUpload fleUpload;
    protected TextBox txtDateFrom, txtDateTo, txtRemarks;
    protected DropDownList drpTypesOfLeaves, drpFHours, drpFMinutes, drpTHours, drpTMinutes, drpReason, drpWithLunchBreak;
    protected HtmlGenericControl dtpFrom, dtpTo, dvChargeToVL, divOfficer2, dvEmailsArea, dvSignature, EmailLeaveBalance,
        dvLegendVL, dvLegendSL, dvLegendML, dvLegendSPL, dvLegendEL, dvLegendNEL, dvLegendPL, dvLegendUT, dvLegendEMLL, dvLegendMCW,
        spanML, spanPL, spanSPL, spanEMLL, spanMCW;
    protected Panel panEmailMsg;
    protected Label lblEmailVL, lblEmailSL, lblEmailML, lblEmailPL, lblEmailSPL, lblEmailEMLL, lblEmailMCW,
        lblVL, lblSL, lblML, lblPL, lblSPL, lblEMLL, lblMCW,
        lblRemainVL, lblRemainSL, lblRemainML, lblRemainPL, lblRemainSPL, lblRemainEMLL, lblRemainMCW,
        lblAppliedML, lblAppliedPL, lblAppliedSPL, lblAppliedEMLL, lblAppliedMCW,
        lblDupMsg, lblLeaveConsumed, lblFileUploaded, lblUploadedFile, lblOfficer1, lblOfficer1Email, lblOfficer2, lblOfficer2Email,
        lblerrDateFrom, lblerrDateTo, lblInvalidTimeFrom, lblerrTimeTo, lblerrRemarks, lblerrFileUpload, lblLateFiling,
        lblerrTypesOfLeaves, lblNoRemainingBalance, lblInvalidMLMinDays, lblInvalidMLMaxDays, lblInvalidExtension,
        lblReqFileUpload, lblLimitFileUpload;
    protected GridView grdDupLeave, grdLeaveDetails3, grdLeaveDetails;
}
