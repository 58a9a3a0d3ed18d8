/*
 * Copies a PropertyReference value into the sibling UILabel every frame through textFormat, and a
 * null value clears the label.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class BindLabelValue : MonoBehaviour 
{
	public PropertyReference source;
	
	public string textFormat = "{0}";
	private UILabel label;
	
	void Start () 
	{
		label = GetComponent<UILabel>();
		// An empty format falls back to the label's own authored text.
		if(textFormat == string.Empty) {
			textFormat = label.text;
		}
		UpdateText();
	}
	
	void Update()
	{
		UpdateText();
	}
	
	private void UpdateText()
	{
		object value = source.Get();
		if(value != null) {
			label.text = string.Format(textFormat, value);
		} else {
			label.text = string.Empty;
		}
	}
}
