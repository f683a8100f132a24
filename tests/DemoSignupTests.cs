/*
 * Tests for the demo signup form. Form wires the name and email inputs, the submit button and a
 * hidden response label inside Build, and each test attaches one submit path to the button: the
 * local CSV save or the Mailchimp subscribe call. The first test checks that the button enables
 * only once the email holds an at sign, and that each submit appends one comma-separated line and
 * empties the fields. The second test runs against a local Mailchimp server for three cases: a new
 * member, a duplicate and an unreachable server.
 */
using System.IO;
using Mailchimp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DemoSignupTests : GameTest
{
    DemoSignupController Form()
    {
        DemoSignupController form = null;
        Build(() =>
        {
            form = Make<DemoSignupController>("Signup");
            form.firstName = Make<TMP_InputField>("First");
            form.lastName = Make<TMP_InputField>("Last");
            form.email = Make<TMP_InputField>("Email");
            form.submitButton = Make<Button>("Submit");
            form.responseMessage = Make<TextMeshProUGUI>("Response");
            form.responseMessage.gameObject.SetActive(false);
            // Only this listener re-checks the submit button, so every later write to email.text
            // also updates interactable.
            form.email.onValueChanged.AddListener(_ => form.ActivateSubmit());
        });
        // One frame runs after Build so the form's startup code has finished before the tests fill
        // it.
        Frame();
        return form;
    }

    static void Fill(DemoSignupController form, string first, string last, string email)
    {
        form.firstName.text = first;
        form.lastName.text = last;
        form.email.text = email;
    }

    [Fact]
    public void SubmitNeedsAnAtAndLocalSignupAppendsCsvLinesAndClearsTheForm()
    {
        DemoSignupController form = Form();
        form.emailFilePath = Path.Combine(Application.persistentDataPath, "emaillist.csv");
        form.submitButton.onClick.AddListener(form.AddEmailLocal);
        // All three fields are filled, but "luna.hill.org" has no at sign, so the button must stay
        // disabled.
        Fill(form, "Luna", "Moon", "luna.hill.org");
        Assert.False(form.submitButton.interactable);
        form.email.text = "luna@hill.org";
        Assert.True(form.submitButton.interactable);
        form.submitButton.onClick.Invoke();
        Assert.Equal("", form.firstName.text + form.lastName.text + form.email.text);
        Assert.False(form.submitButton.interactable);
        Fill(form, "Clint", "", "clint@river.org");
        form.submitButton.onClick.Invoke();
        // An empty last name still yields a line, with nothing between its two commas.
        Assert.Equal(new[] { "Luna,Moon,luna@hill.org", "Clint,,clint@river.org" }, File.ReadAllLines(form.emailFilePath));
    }

    [Fact]
    public void MailchimpSignupSubscribesThenShowsServerDetailAndUnreachableError()
    {
        const string list = "YOUR_MAILCHIMP_LIST_ID";
        using (MailchimpServer server = new MailchimpServer("YOUR_MAILCHIMP_API_KEY", list))
        {
            server.Start();
            server.TrustOnly();
            DemoSignupController form = Form();
            form.mailchimpDatacenter = server.Datacenter();
            form.submitButton.onClick.AddListener(form.AddEmailMailchimp);
            Fill(form, "Luna", "Moon", "luna@hill.org");
            form.submitButton.onClick.Invoke();
            Assert.Equal("Successfully subscribed!", form.responseMessage.text);
            Assert.True(form.responseMessage.gameObject.activeSelf);
            MailchimpMember member = Assert.Single(server.Members(list));
            Assert.Equal("luna@hill.org Luna Moon subscribed", member.EmailAddress + " " + member.FirstName + " " + member.LastName + " " + member.Status);

            // A second submit of the same address shows the server's detail text, and the list
            // still holds one member.
            form.submitButton.onClick.Invoke();
            Assert.Equal("luna@hill.org is already a list member. Use PUT to insert or update list members.", form.responseMessage.text);
            Assert.Single(server.Members(list));

            // Once the server is stopped, the error text should name the loopback address and the
            // port the form was sending to.
            server.Stop();
            form.submitButton.onClick.Invoke();
            Assert.Contains("127.0.0.1:" + server.Port, form.responseMessage.text);
        }
    }
}
