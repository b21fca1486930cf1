// Stand-in for HCP's request and response types (HCP.JobRequest, HCP.Responses): a request is made
// from the JSON body it came in (Data) and answers with a JobResponse written back as JSON.
using HCP.Responses;
using HCP.SimpleJSON;
using UnityEngine;

namespace HCP
{
	public abstract class JobRequest
	{
		protected JobRequest(JSONClass json) { Data = json; }

		public JSONClass Data { get; private set; }

		public abstract JobResponse Process();

		// An element id is "<object name or path>[:<component>]"; the object part is looked up.
		protected GameObject GetElementById(string id)
		{
			return GameObject.Find(id.Split(':')[0]);
		}
	}
}

namespace HCP.Responses
{
	public abstract class JobResponse
	{
		public abstract JSONNode ToJSON();
	}

	public class StringResponse : JobResponse
	{
		readonly string value;

		public StringResponse(string value = "") { this.value = value; }

		public override JSONNode ToJSON()
		{
			var json = new JSONClass();
			json["result"] = value;
			return json;
		}
	}
}
