using UnityEngine.UI;

// A button carrying string parameters for its click handler.
public class ParameterizedButton : Button
{
	public string[] parameterNameList = new string[2];
}
