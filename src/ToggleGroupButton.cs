/*
 * Turns a child Toggle's bool event into an int event carrying IndexInGroup, fired only when the
 * toggle turns on, so listeners receive the picked index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToggleGroupButton : MonoBehaviour
{
	public int IndexInGroup;
	public ValueChangedEvent OnValueChanged = new ValueChangedEvent();

    public class ValueChangedEvent : UnityEvent<int> { }

	private Toggle _toggle;
	
	void Awake()
	{
		_toggle = GetComponentInChildren<Toggle>();
		_toggle.onValueChanged.AddListener(OnChanged);
	}
	
	// Update is called once per frame
	void Update()
    {

    }
	
	private void OnChanged(bool value)
	{
		// Turning off is ignored, so listeners never hear about deselection.
		if (value) {
			OnValueChanged.Invoke(IndexInGroup);
		}
	}
}
