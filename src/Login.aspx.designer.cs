// The controls of Login.aspx that the page's code uses.
using System.Web.UI.WebControls;

public partial class Login
{
    protected Label lblMessage;
    protected TextBox txtBiocode, txtPassword;
}
