/*
 * Handles a sign-up form with three text fields and a submit button. ActivateSubmit turns the
 * button on only when the email field looks usable. AddEmailLocal appends the entry as a CSV row
 * to a local file and clears the form. AddEmailMailchimp posts the same fields as JSON to the
 * Mailchimp members endpoint, authenticated with Basic auth. It writes either a success text or
 * the error detail into responseMessage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.IO;
using System.Net;
using System.Text;

public class DemoSignupController : MonoBehaviour
{
    /// <summary>
    /// A relative path, so StreamWriter resolves it against the process working directory.
    /// </summary>
    public string emailFilePath = "emaillist.csv";
    public string mailchimpDatacenter = "us12";
    public string mailchimpListId = "YOUR_MAILCHIMP_LIST_ID";
    /// <summary>
    /// Used only as the Basic-auth password in AddEmailMailchimp.
    /// </summary>
    private string mailchimpKey = "YOUR_MAILCHIMP_API_KEY";
    public TMP_InputField firstName;
    public TMP_InputField lastName;
    public TMP_InputField email;
    public Button submitButton;
    public TMP_Text responseMessage;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// An empty field has no "@", so it fails the check. For example, "a@b" enables the button and
    /// "ab" disables it.
    /// </summary>
    public void ActivateSubmit()
    {
        if (email.text.Length > 0 && email.text.Contains("@")) {
            submitButton.interactable = true;
        } else {
            submitButton.interactable = false;
        }
    }

    public void AddEmailLocal() {
        // The second argument opens the file in append mode and creates it if it is missing. The
        // file is opened and closed even when nothing is written.
        StreamWriter wr = new StreamWriter(emailFilePath, true);
        if (email.text.Length > 0) {
            // Example: a last name of Smith, Jr is written as "Smith, Jr", so the row still has
            // three columns.
            wr.WriteLine(CsvField(firstName.text) + "," + CsvField(lastName.text) + "," + CsvField(email.text));
            firstName.text = "";
            lastName.text = "";
            email.text = "";
        }
        wr.Flush();
        wr.Close();
    }

    // A field holding a comma or a quote is quoted, its quotes doubled, so it stays one column.
    static string CsvField(string text) {
        return text.Contains(",") || text.Contains("\"") ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
    }

    public void AddEmailMailchimp() {
        // The datacenter value becomes the first label of the API host name, and the list id
        // selects the members collection.
        string baseurl = "https://" + mailchimpDatacenter + ".api.mailchimp.com/3.0";
        string myurl = baseurl + "/lists/" + mailchimpListId + "/members";

        // format things to send
        MergeFields mergefields = new MergeFields {
            FNAME = firstName.text,
            LNAME = lastName.text
        };
        MailchimpSubscriber sub = new MailchimpSubscriber {
            email_address = email.text,
            status = "subscribed",
            merge_fields = mergefields,
            tags = new string[]{"demo"}
        };
        // JsonUtility takes the public field names as JSON keys, so the field names of the helper
        // classes below must match the API's keys exactly.
        string jsonstring = JsonUtility.ToJson(sub);
        Debug.Log("json: " + jsonstring);
        var data = Encoding.UTF8.GetBytes(jsonstring);

        // format request
        WebRequest request = HttpWebRequest.Create(myurl);
        
        try {
            // set header info
            request.ContentType = "application/json";
            // The username is a fixed string; only the password slot carries the key.
            SetBasicAuthHeader(request, "anystring", mailchimpKey);

            // set request info and send
            request.Method = "POST";
            // Set from the UTF-8 byte count, not the character count. It must be set before
            // GetRequestStream is called.
            request.ContentLength = data.Length;
            var stream = request.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();
            // HttpWebRequest throws WebException for an error status code, so the success lines
            // below run only after a success response.
            request.GetResponse().Close();
            Debug.Log("successfully added email address");
            responseMessage.text = "Successfully subscribed!";
            responseMessage.gameObject.SetActive(true);
        }
        catch(WebException ex) {
            Debug.LogError(ex.Message);
            // Response is null when no reply came back at all, for example on a connection
            // failure. The exception message is shown instead.
            var stream = ex.Response?.GetResponseStream();
            if (stream != null) {
                using (var reader = new StreamReader(stream)) {
                    var text = reader.ReadToEnd();
                    Debug.LogError(text);
                    // Only the detail field of the error body is shown to the user.
                    MailchimpResponse result = JsonUtility.FromJson<MailchimpResponse>(text);
                    responseMessage.text = result.detail;
                }
            } else {
                responseMessage.text = ex.Message;
            }
            responseMessage.gameObject.SetActive(true);
        }
    }

    private static void SetBasicAuthHeader(WebRequest request, string username, string password)
    {
        string authInfo = username + ":" + password;
        // Base64 of "username:password", as the Basic scheme requires.
        authInfo = Convert.ToBase64String(Encoding.Default.GetBytes(authInfo));
        request.Headers["Authorization"] = "Basic " + authInfo;
    }

    // helper classes for formatting a mailchimp api subscriber object
    [Serializable]
    public class MailchimpSubscriber {
        public string email_address;
        public string status;
        public MergeFields merge_fields;
        public string[] tags;
    }

    [Serializable]
    public class MergeFields {
        public string FNAME;
        public string LNAME;
    }

    [Serializable]
    public class MailchimpResponse {
        /// <summary>
        /// Fields of the error body. JsonUtility leaves any field missing from the body at its
        /// default value.
        /// </summary>
        public string type;
        public string title;
        public int status;
        public string detail;
        public string instance;
    }
}
