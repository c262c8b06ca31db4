/*
 * Posts a login name and password as a URL-encoded form to the fixed WK_URL endpoint and returns a
 * token pulled from the reply. GetToken handles the request and picks the result, and parseJson
 * extracts the value. The constructor is private, so the class is used only through its static
 * method. Callers get "AUTH_ERROR" when the reply mentions "error", "SERVER_ERROR" when any step
 * throws, and otherwise whatever parseJson returns, which is "ERROR" if no token is found.
 */
using System;
using System.Text;
using System.IO;
using System.Net;

public class CallHttpWithPOST
{
    private CallHttpWithPOST()
    {
    }
    
    private static string WK_URL = "https://mci2.example";

    /// <summary>
    /// Obtains a token for Alvoto use.
    /// </summary>
    /// <returns>The token.</returns>
    /// <param name="userId">User identifier.</param>
    public static string GetToken (string userId, string password) 
    {
        string token = "AUTH_ERROR";

        // PRODUCTION URL
        ServicePointManager.Expect100Continue = false;
        // Because Expect100Continue was turned off just above, the POST body is sent without first
        // waiting for a 100-Continue reply. The setting is process-wide, so it also applies to
        // later requests.
        WebRequest request = WebRequest.Create(WK_URL);
        request.Method = "POST";

        // EscapeDataString percent-encodes each value so that '&' or '=' in a credential cannot
        // split the form fields. A null value is sent as an empty field.
        string postData = string.Format("login_name={0}&user_password={1}&do=authenticate", Uri.EscapeDataString(userId ?? string.Empty), Uri.EscapeDataString(password ?? string.Empty));
        byte[] bytes = Encoding.UTF8.GetBytes(postData);

        request.ContentType = "application/x-www-form-urlencoded";
        request.ContentLength = bytes.Length;
        try 
        {
            Stream os = request.GetRequestStream ();
            os.Write (bytes, 0, bytes.Length);
            os.Close ();
            WebResponse response = request.GetResponse ();
            os = response.GetResponseStream ();
            StreamReader reader = new StreamReader (os);
            string resp = reader.ReadToEnd ();
            // The check is case-insensitive and looks at the whole body, so "Error" anywhere in
            // the reply leaves the result at AUTH_ERROR.
            if (!resp.Trim ().ToLower ().Contains ("error")) // parse out the token
            { 
                token = parseJson (resp);
            }
            reader.Close ();
            os.Close ();
            response.Close ();
        } 
        catch 
        {
            token = "SERVER_ERROR";
        }
        return token;
    }

    /// <summary>
    /// Splits on space, colon, braces and double quote, then returns the first non-blank piece
    /// after the piece that is exactly "token". For example, {"token":"abc123"} splits into "", "",
    /// "token", "", "", "abc123", "", "", so the method returns "abc123".
    /// </summary>
    private static string parseJson(string json)
    {
        string startChars = " :{}\"";
        string[] tokens = json.Split (startChars.ToCharArray());

        string token = "ERROR";
        bool foundToken = false;
        foreach(string t in tokens)
        {
            if (foundToken && t.Trim().Length > 0)
            {
                token = t.Trim ();
                return token;
            }
            if (t.Equals ("token"))
            {
                foundToken = true;
            }
        }
        return token;
    }
}
