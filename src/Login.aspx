<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>E-Leave System</title>
    <link href="node_modules/bootstrap/dist/css/bootstrap.min.css" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server" class="container">
    <h2>E-Leave System</h2>
    <p><asp:Label ID="lblMessage" runat="server" CssClass="text-danger" /></p>
    <div class="form-group">Biocode <asp:TextBox ID="txtBiocode" runat="server" CssClass="form-control" /></div>
    <div class="form-group">Password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" CssClass="form-control" /></div>
    <asp:Button ID="btnLogin" runat="server" Text="Login" CssClass="btn btn-primary" OnClick="btnLogin_Click" />
</form>
</body>
</html>
