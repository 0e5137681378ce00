using UnityEngine;

/// <summary>
/// On-screen joystick that appears where a touch on the left half of the screen begins, after a
/// short hold.
/// </summary>
public class VStickController : MonoBehaviour {

	public GameObject wholeStick, touchpoint;
	Vector2 centerPoint;
	bool startTimer;
	float timer = 0.35f;


	// Use this for initialization
	void Start () {
		if (!wholeStick)
        {
			wholeStick = GeneralFunctions.SearchHierarchy(transform, "WholeStick").gameObject;
        }
		if (!touchpoint)
        {
			touchpoint = GeneralFunctions.SearchHierarchy(transform, "TouchPoint").gameObject;
        }
	}
	
	// Update is called once per frame
	void Update () {

        #region Controls
        if (Input.GetMouseButtonDown(0) && Input.mousePosition.x < Screen.width / 2f)
		{
			startTimer = true;
			// The stick stays hidden here; it is shown only once the 0.35 second hold timer runs
			// out.
			wholeStick.transform.position = Input.mousePosition;
			centerPoint = Input.mousePosition;
		}

		if (Input.GetMouseButtonUp(0))
		{
			if (wholeStick)
			{
				wholeStick.SetActive(false);

				startTimer = false;
				// Reset so the next press waits the full hold time again.
				timer = 0.35f;
			}
		}

		if (startTimer)
		{
			timer -= Time.deltaTime;

		}

		if (timer < 0)
		{
			if (wholeStick)
			{
				wholeStick.SetActive(true);
			}

			if (Input.GetMouseButton(0))
			{
				// The touch point follows the finger inside the stick's radius (half its width);
				// beyond it, it is clamped to the rim along the same direction from the center.
				if (Vector2.Distance(Input.mousePosition, centerPoint) <= wholeStick.GetComponent<RectTransform>().rect.width / 2)
				{
					touchpoint.transform.position = Input.mousePosition;
				}
				else
				{
					touchpoint.transform.position = ((Vector2)Input.mousePosition - centerPoint).normalized * (wholeStick.GetComponent<RectTransform>().rect.width / 2) + centerPoint;
				}
			}
		}
        #endregion
    }
}
