/*
 * Detects double taps the same way, pressing twice within 0.3 seconds, but a double tap asks
 * ComActivity to switch to the launcher.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DummyEvent2 : MonoBehaviour,IPointerDownHandler {

    ComActivity _comActivity;

	private bool mouseClicksStarted = false;
	private int mouseClicks= 0;
	private float mouseTimerLimit = 0.3f;

    // Use this for initialization
    void Start () {
        // Needs a GameObject named ComActivity that carries that component.
        _comActivity = GameObject.Find("ComActivity").GetComponent<ComActivity>();
    }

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
			Debug.Log( "Double Clickedd" );
			_comActivity.go_launcher();
		}
		mouseClicksStarted = false;
		mouseClicks=0;
	}
}
