using System.Net;
using System.Text.RegularExpressions;
using Xunit;

// A user's browser on the running site: cookies kept, redirects not followed, postbacks sent back
// with the page's hidden fields.
public class Browser
{
    readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri("http://127.0.0.1:8080/")
    };
    public HttpResponseMessage Response;
    public string Html = "";

    public string Location => Response.Headers.Location?.OriginalString;

    public async Task Get(string path)
    {
        Response = await http.GetAsync(path);
        Html = await Response.Content.ReadAsStringAsync();
    }

    // Posts back the page last read, with the given name, value pairs.
    public async Task Post(string path, params string[] fields)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (Match hidden in Regex.Matches(Html, "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
            form[hidden.Groups[1].Value] = WebUtility.HtmlDecode(hidden.Groups[2].Value);
        for (int i = 0; i < fields.Length; i += 2)
            form[fields[i]] = fields[i + 1];
        Response = await http.PostAsync(path, new FormUrlEncodedContent(form));
        Html = await Response.Content.ReadAsStringAsync();
    }

    public static async Task<Browser> SignIn(string biocode, string password)
    {
        Browser browser = new Browser();
        await browser.Get("Login.aspx");
        await browser.Post("Login.aspx", "txtBiocode", biocode, "txtPassword", password, "btnLogin", "Login");
        Assert.Equal("/eLeave.aspx", browser.Location);
        await browser.Get("eLeave.aspx");
        return browser;
    }

    // The options of the list with that id.
    public string Options(string id) => Regex.Match(Html, "id=\"" + id + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;

    public string Selected(string id) => Regex.Match(Options(id), "selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;

    // The filing form's default hours, as HH:mm-HH:mm.
    public string Hours() => Selected("drpFHours") + ":" + Selected("drpFMinutes") + "-" + Selected("drpTHours") + ":" + Selected("drpTMinutes");
}
