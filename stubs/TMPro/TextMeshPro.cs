// Stand-in for TextMeshPro's TMPro.TMP_Text and TextMeshProUGUI: a UI graphic holding its text (nothing is
// drawn; colour and the rest come from Graphic).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";

		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
