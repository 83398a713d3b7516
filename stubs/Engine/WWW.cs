// Stand-in for Unity's WWW and WWWForm: a real HTTP POST of the form
// (application/x-www-form-urlencoded, fields in order, repeats kept); text is the body, error is null
// on success, else the failure. A coroutine that yields the request resumes when it is done.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}

	public class WWW
	{
		static HttpClient client = new HttpClient();
		internal Task task;
		string url;
		string body;
		string answer = string.Empty;
		string failure;

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			FormUrlEncodedContent content = new FormUrlEncodedContent(form.fields);
			body = content.ReadAsStringAsync().Result;
			task = post(content);
		}

		async Task post(FormUrlEncodedContent content)
		{
			try {
				HttpResponseMessage response = await client.PostAsync(url, content);
				answer = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) {
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (System.Exception e) {
				failure = e.Message;
			}
		}

		public bool isDone
		{
			get { return task.IsCompleted; }
		}

		public string text
		{
			get { return isDone ? answer : string.Empty; }
		}

		public string error
		{
			get { return isDone ? failure : null; }
		}

		public override string ToString()
		{
			return "POST " + url + " " + body + " -> " + (failure != null ? "error " + failure : answer.Replace("\n", "\\n"));
		}
	}
}
