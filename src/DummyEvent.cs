/*
 * Detects double taps: the first press starts a 0.3-second timer, and if more presses arrive
 * before it fires, the target setup's option handler runs, then the count resets.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DummyEvent : MonoBehaviour, IPointerDownHandler {

	private bool mouseClicksStarted = false;
	private int mouseClicks= 0;
	private float mouseTimerLimit = 0.3f;


	public GameObject objEvent;

	public void OnPointerDown(PointerEventData data)
	{
		mouseClicks++;
		if (!mouseClicksStarted)
		{
			mouseClicksStarted = true;
			Invoke("checkMouseDoubleClick",mouseTimerLimit);
		}
	}

	private void checkMouseDoubleClick()
	{
		if (mouseClicks > 1)
		{
			TargetSetupManager2 script = objEvent.GetComponent<TargetSetupManager2>();
			script.Btn_Option();
		}
		mouseClicksStarted = false;
		mouseClicks=0;
	}
}
