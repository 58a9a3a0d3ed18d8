/*
 * Each frame copies a PropertyReference value, unboxed as a float, into the sibling UISlider's
 * value.
 */
using UnityEngine;

[RequireComponent (typeof(UISlider))]
public class BindValueToProgressBar : MonoBehaviour 
{
	public PropertyReference source;
	private UISlider slider;
	
	void Start () 
	{
		slider = GetComponent<UISlider>();
	}
	
	void Update () 
	{
		slider.value = (float)source.Get();
	}
}
