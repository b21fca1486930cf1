/*
 * Finds the element named by the request's elementId and empties the text of its UI Text
 * component, replying with an empty response.
 */
using HCP.Responses;
using HCP.SimpleJSON;
using UnityEngine.UI;

namespace HCP.Requests
{
	public class ClearElementText : JobRequest
	{
		public ClearElementText(JSONClass json) : base(json) { }

		public string Id
		{
			get { return Data["elementId"]; }
		}

		public override JobResponse Process()
		{    
			var element = GetElementById(Id);

			var text = element.GetComponent<Text>();
			text.text = string.Empty;										// GameObject의 Text 삭제.

			return new StringResponse();
		}
	}
}
