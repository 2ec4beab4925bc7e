using System.Web.Services;
using System.Web.Services.Protocols;

namespace QuaviLor.Dashboard.BugSubmissionService
{
	/// <summary>
	/// The client of the bug submission web service, which takes the text of an error and the
	/// version of dashboard.exe it happened in.
	/// </summary>
	[WebServiceBinding(Name = "BugSubmissionServiceSoap", Namespace = "http://tempuri.org/")]
	public class BugSubmissionService : SoapHttpClientProtocol
	{
		public BugSubmissionService()
		{
			this.Url = "http://bugs.dashboard.example/BugSubmissionService.asmx";
		}

		[SoapDocumentMethod("http://tempuri.org/SubmitException_B3Up", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
		public void SubmitException_B3Up(string exceptionText, string version)
		{
			this.Invoke("SubmitException_B3Up", new object[] { exceptionText, version });
		}
	}
}
