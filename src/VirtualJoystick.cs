/*
 * On-screen joystick driven by UI pointer events. A press stops any recentering, marks the stick
 * held, brightens both images and handles the press as a drag. A drag maps the pointer to a vector
 * in the XZ plane of length at most 1 and moves the pad. Release zeroes the vector and eases the
 * pad back to center while dimming it. MoveHorizontal and MoveVertical return the vector's
 * components, falling back to the input axes when a component is zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VirtualJoystick : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
	private Image backgroundJoystickImage;
	public Image joystickImage;
	private Vector3 inputVector;

	public bool IsOnControl = false;

	// user interface
	private readonly Color notActiveColor = new Color(0.6f, 0.6f, 0.6f, 0.6f);
	private readonly Color activeColor = new Color(0.8f, 0.8f, 0.8f, 1f);

	/// <summary>
	/// Holds the running recenter coroutine so that a new press can stop it partway.
	/// </summary>
	private IEnumerator lerpJoystickToCenterCoroutine;

	private IEnumerator LerpJoystickToCenterPosition()
	{
		float timeToResetJoystick = 0.75f;
		float currentTime = 0f;

		while (currentTime < timeToResetJoystick)
		{
			currentTime += Time.deltaTime;

			float t = currentTime / timeToResetJoystick;

			// Each frame lerps from the pad's current position with a growing t, so the pad
			// approaches center faster than linearly; Vector2.Lerp clamps t, so the frame where t
			// reaches 1 lands exactly at zero.
			joystickImage.rectTransform.anchoredPosition = Vector2.Lerp(joystickImage.rectTransform.anchoredPosition, Vector2.zero, t);
			
			joystickImage.color =
				backgroundJoystickImage.color = Color.Lerp(activeColor, notActiveColor, t);

			yield return null;
		}

		lerpJoystickToCenterCoroutine = null;
	}

	void Start()
	{
		backgroundJoystickImage = GetComponent<Image>();
		
		joystickImage.color =
			backgroundJoystickImage.color = notActiveColor;
		
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if(lerpJoystickToCenterCoroutine != null)
		{
			StopCoroutine(lerpJoystickToCenterCoroutine);
			lerpJoystickToCenterCoroutine = null;
		}

		IsOnControl = true;
		
		joystickImage.color =
			backgroundJoystickImage.color = activeColor;
		
		OnDrag(eventData);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
			lerpJoystickToCenterCoroutine = LerpJoystickToCenterPosition();
			StartCoroutine(lerpJoystickToCenterCoroutine);
		
		IsOnControl = false;
		inputVector = Vector3.zero;
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector2 pos;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundJoystickImage.rectTransform,
			eventData.position, eventData.pressEventCamera, out pos))
		{
			// Dividing by the rect's size and then doubling maps the rect's extent to about -1 to
			// 1 when the pivot is centered. Example: with a width of 200, a point 50 right of the
			// pivot gives 0.25, then 0.5.
			pos.x = (pos.x / backgroundJoystickImage.rectTransform.sizeDelta.x);
			pos.y = (pos.y / backgroundJoystickImage.rectTransform.sizeDelta.y);

			inputVector = new Vector3(pos.x * 2, 0, pos.y * 2);
			inputVector = (inputVector.magnitude > 1.0f) ? inputVector.normalized : inputVector;
			// The pad travels at most a third of the background's size; at full deflection on a
			// 200-wide background it moves about 66.7.
			joystickImage.rectTransform.anchoredPosition =
				new Vector3(inputVector.x * (backgroundJoystickImage.rectTransform.sizeDelta.x / 3), inputVector.z * (backgroundJoystickImage.rectTransform.sizeDelta.y / 3));
		}
	}

	public float MoveHorizontal()
	{
		// The check is for exactly zero: a purely vertical drag gives x = 0, so the Horizontal
		// axis is read instead.
		return (inputVector.x != 0) ? inputVector.x : Input.GetAxis("Horizontal");
	}

	public float MoveVertical()
	{
		return (inputVector.z != 0) ? inputVector.z : Input.GetAxis("Vertical");
	}
}
