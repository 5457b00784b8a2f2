<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="eLeave.aspx.cs" Inherits="eLeave" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>E-Leave System</title>
    <link href="node_modules/bootstrap/dist/css/bootstrap.min.css" rel="stylesheet" />
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script src="node_modules/bootstrap/dist/js/bootstrap.min.js"></script>
    <script src="node_modules/sweetalert/dist/sweetalert.min.js"></script>
    <script>
        function removeAttachment() {
            $('#fleUpload').val('');
            $('#lblFileUploaded').text('');
        }
    </script>
</head>
<body>
<form id="form1" runat="server" class="container">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>E-Leave System</h2>
    <div class="btn-group">
        <asp:Button ID="btnAdd" runat="server" Text="File Leave" CssClass="btn btn-primary" OnClick="btnAdd_Click" />
        <asp:Button ID="btnLeave" runat="server" Text="Leave Filing" CssClass="btn btn-default" OnClick="btnLeave_Click" />
        <asp:Button ID="btnamend" runat="server" Text="Amend Filing" CssClass="btn btn-default" OnClick="btnamend_Click" />
        <asp:Button ID="btnChecking" runat="server" Text="Checking" CssClass="btn btn-default" OnClick="btnChecking_Click" />
        <asp:Button ID="btnCheckamend" runat="server" Text="Checking of Amendments" CssClass="btn btn-default" OnClick="btnCheckamend_Click" />
        <asp:Button ID="btnApproveLeave" runat="server" Text="Approve Leaves" CssClass="btn btn-default" OnClick="btnApproveLeave_Click" />
        <asp:Button ID="btnApproveAmendment" runat="server" Text="Approve Amendments" CssClass="btn btn-default" OnClick="btnApproveAmendment_Click" />
        <asp:Button ID="btnApproveEndorsed" runat="server" Text="Approve Endorsed" CssClass="btn btn-default" OnClick="btnApproveEndorsed_Click" />
        <asp:Button ID="btnApproveEndorsedAmend" runat="server" Text="Approve Endorsed Amendments" CssClass="btn btn-default" OnClick="btnApproveEndorsedAmend_Click" />
        <asp:Button ID="btnEMLL" runat="server" Text="EMLL" CssClass="btn btn-default" OnClick="btnEMLL_Click" />
        <asp:Button ID="btnLeaveSetting" runat="server" Text="Leave Setting" CssClass="btn btn-default" OnClick="btnLeaveSetting_Click" />
        <asp:Button ID="btnOpenCancellation" runat="server" Text="Open Cancellation" CssClass="btn btn-default" OnClick="btnOpenCancellation_Click" />
        <asp:Button ID="btnLogoff" runat="server" Text="Log off" CssClass="btn btn-danger" OnClick="btnLogoff_Click" />
    </div>

    <div id="modFileLeave" class="modal fade"><div class="modal-dialog modal-lg"><div class="modal-content">
        <div class="modal-header"><button type="button" class="close" data-dismiss="modal">&times;</button><h4>File Leave</h4></div>
        <div class="modal-body">
            <asp:HiddenField ID="AddFile" runat="server" />
            <p>Legend:
                <span id="dvLegendVL" runat="server" visible="false" class="label label-primary">VL</span>
                <span id="dvLegendSL" runat="server" visible="false" class="label label-primary">SL</span>
                <span id="dvLegendML" runat="server" visible="false" class="label label-primary">ML</span>
                <span id="dvLegendSPL" runat="server" visible="false" class="label label-primary">SPL</span>
                <span id="dvLegendEL" runat="server" visible="false" class="label label-primary">EL</span>
                <span id="dvLegendNEL" runat="server" visible="false" class="label label-primary">NEL</span>
                <span id="dvLegendPL" runat="server" visible="false" class="label label-primary">PL</span>
                <span id="dvLegendUT" runat="server" visible="false" class="label label-primary">UT</span>
                <span id="dvLegendEMLL" runat="server" visible="false" class="label label-primary">EMLL</span>
                <span id="dvLegendMCW" runat="server" visible="false" class="label label-primary">MCW</span>
            </p>
            <p>Balance: VL <asp:Label ID="lblVL" runat="server" /> SL <asp:Label ID="lblSL" runat="server" />
                ML <asp:Label ID="lblML" runat="server" /> PL <asp:Label ID="lblPL" runat="server" />
                SPL <asp:Label ID="lblSPL" runat="server" /> EMLL <asp:Label ID="lblEMLL" runat="server" />
                MCW <asp:Label ID="lblMCW" runat="server" /></p>
            <%-- The type's postback updates only this part, so the modal stays open. --%>
            <asp:UpdatePanel ID="updTypesOfLeaves" runat="server"><ContentTemplate>
            <div class="form-group">Type of leave
                <asp:DropDownList ID="drpTypesOfLeaves" runat="server" CssClass="form-control" AutoPostBack="true" OnSelectedIndexChanged="cmbLeave_SelectedIndexChanged" />
                <asp:Label ID="lblerrTypesOfLeaves" runat="server" Visible="false" CssClass="text-danger" Text="Select a type of leave." />
            </div>
            <div id="dtpFrom" runat="server" class="form-group">From <asp:TextBox ID="txtDateFrom" runat="server" CssClass="form-control" />
                <asp:Label ID="lblerrDateFrom" runat="server" Visible="false" CssClass="text-danger" Text="Invalid date." /></div>
            <div id="dtpTo" runat="server" class="form-group">To <asp:TextBox ID="txtDateTo" runat="server" CssClass="form-control" />
                <asp:Label ID="lblerrDateTo" runat="server" Visible="false" CssClass="text-danger" Text="Invalid date." /></div>
            </ContentTemplate></asp:UpdatePanel>
            <div class="form-group form-inline">Time
                <asp:DropDownList ID="drpFHours" runat="server" CssClass="form-control" />:<asp:DropDownList ID="drpFMinutes" runat="server" CssClass="form-control" /> to
                <asp:DropDownList ID="drpTHours" runat="server" CssClass="form-control" />:<asp:DropDownList ID="drpTMinutes" runat="server" CssClass="form-control" />
                <asp:Label ID="lblInvalidTimeFrom" runat="server" Visible="false" CssClass="text-danger" Text="Invalid time." />
                <asp:Label ID="lblerrTimeTo" runat="server" Visible="false" CssClass="text-danger" Text="Invalid time." />
            </div>
            <div class="form-group">With lunch break
                <asp:DropDownList ID="drpWithLunchBreak" runat="server" CssClass="form-control"><asp:ListItem>No</asp:ListItem><asp:ListItem>Yes</asp:ListItem></asp:DropDownList></div>
            <div class="form-group">Reason <asp:DropDownList ID="drpReason" runat="server" CssClass="form-control" /></div>
            <div id="dvChargeToVL" runat="server" class="alert alert-info">Charged to VL.</div>
            <p>Days consumed: <asp:Label ID="lblLeaveConsumed" runat="server" /></p>
            <asp:GridView ID="grdLeaveDetails" runat="server" CssClass="table" AutoGenerateColumns="false" OnRowDataBound="grdLeaveDetails_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="RowIndex" HeaderText="RowIndex" />
                    <asp:BoundField DataField="Deduct" HeaderText="Deduct" />
                    <asp:TemplateField HeaderText="Leave"><ItemTemplate><asp:DropDownList ID="drpTypesOfLeaves" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="From"><ItemTemplate><asp:TextBox ID="txtDateFromGrd" runat="server" Text='<%# Eval("DateFrom") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="To"><ItemTemplate><asp:TextBox ID="txtDateToGrd" runat="server" Text='<%# Eval("DateTo") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Dates"><ItemTemplate><asp:GridView ID="grdLeaveDetails2" runat="server" /></ItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:GridView ID="grdLeaveDetails3" runat="server" CssClass="table" />
            <p>Remaining: VL <asp:Label ID="lblRemainVL" runat="server" /> SL <asp:Label ID="lblRemainSL" runat="server" />
                <span id="spanML" runat="server" visible="false">ML applied <asp:Label ID="lblAppliedML" runat="server" Visible="false" /> remaining <asp:Label ID="lblRemainML" runat="server" Visible="false" /></span>
                <span id="spanPL" runat="server" visible="false">PL applied <asp:Label ID="lblAppliedPL" runat="server" Visible="false" /> remaining <asp:Label ID="lblRemainPL" runat="server" Visible="false" /></span>
                <span id="spanSPL" runat="server" visible="false">SPL applied <asp:Label ID="lblAppliedSPL" runat="server" Visible="false" /> remaining <asp:Label ID="lblRemainSPL" runat="server" Visible="false" /></span>
                <span id="spanEMLL" runat="server" visible="false">EMLL applied <asp:Label ID="lblAppliedEMLL" runat="server" Visible="false" /> remaining <asp:Label ID="lblRemainEMLL" runat="server" Visible="false" /></span>
                <span id="spanMCW" runat="server" visible="false">MCW applied <asp:Label ID="lblAppliedMCW" runat="server" Visible="false" /> remaining <asp:Label ID="lblRemainMCW" runat="server" Visible="false" /></span>
            </p>
            <asp:Label ID="lblNoRemainingBalance" runat="server" Visible="false" CssClass="text-danger" Text="No remaining balance." />
            <asp:Label ID="lblInvalidMLMinDays" runat="server" Visible="false" CssClass="text-danger" Text="Below the minimum days." />
            <asp:Label ID="lblInvalidMLMaxDays" runat="server" Visible="false" CssClass="text-danger" Text="Above the maximum days." />
            <asp:Label ID="lblLateFiling" runat="server" Visible="false" CssClass="text-danger" Text="Late filing." />
            <div class="form-group">Remarks <asp:TextBox ID="txtRemarks" runat="server" TextMode="MultiLine" CssClass="form-control" />
                <asp:Label ID="lblerrRemarks" runat="server" Visible="false" CssClass="text-danger" Text="Remarks are required." /></div>
            <div class="form-group">Attachment <asp:FileUpload ID="fleUpload" runat="server" />
                <asp:Label ID="lblFileUploaded" runat="server" /> <asp:Label ID="lblUploadedFile" runat="server" Visible="false" />
                <asp:Button ID="cmdRemoveAttachment" runat="server" Text="Remove" CssClass="btn btn-default btn-xs" OnClick="cmdRemoveAttachment_Click" />
                <asp:Label ID="lblerrFileUpload" runat="server" Visible="false" CssClass="text-danger" Text="Invalid file." />
                <asp:Label ID="lblInvalidExtension" runat="server" Visible="false" CssClass="text-danger" Text="Invalid file extension." />
                <asp:Label ID="lblReqFileUpload" runat="server" Visible="false" CssClass="text-danger" Text="An attachment is required." />
                <asp:Label ID="lblLimitFileUpload" runat="server" Visible="false" CssClass="text-danger" Text="The file is too large." />
            </div>
            <div id="dvEmailsArea" runat="server">
                <p><asp:Label ID="lblOfficer1" runat="server" /> <asp:Label ID="lblOfficer1Email" runat="server" /></p>
                <div id="divOfficer2" runat="server"><asp:Label ID="lblOfficer2" runat="server" /> <asp:Label ID="lblOfficer2Email" runat="server" /></div>
            </div>
        </div>
    </div></div></div>

    <div id="modDuplicateLeave" class="modal fade"><div class="modal-dialog"><div class="modal-content"><div class="modal-body">
        <asp:Label ID="lblDupMsg" runat="server" />
        <asp:GridView ID="grdDupLeave" runat="server" CssClass="table" />
    </div></div></div></div>

    <asp:Panel ID="panEmailMsg" runat="server" style="display:none">
        <div id="dvSignature" runat="server"></div>
        <div id="EmailLeaveBalance" runat="server" style="display:none">Leave balance: VL <asp:Label ID="lblEmailVL" runat="server" />
            SL <asp:Label ID="lblEmailSL" runat="server" /> ML <asp:Label ID="lblEmailML" runat="server" /> PL <asp:Label ID="lblEmailPL" runat="server" />
            SPL <asp:Label ID="lblEmailSPL" runat="server" /> EMLL <asp:Label ID="lblEmailEMLL" runat="server" /> MCW <asp:Label ID="lblEmailMCW" runat="server" /></div>
    </asp:Panel>
</form>
</body>
</html>
