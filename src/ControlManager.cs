using UnityEngine;

/// <summary>
/// Reads the mouse or the first touch every frame and hands the screen position to the current
/// scene: OnMouseDownFunc on the press (isNewInteraction true) and on every frame it is held (false),
/// OnMouseUpFunc on the release. The scenes set and clear the two callbacks.
/// </summary>
public class ControlManager : MonoBehaviour
{
	private static ControlManager _instance;

	private const int MOUSE_ID = -1;

	public delegate void OnMouseDown(Vector3 screenPosition, bool isNewInteraction, int touchId);
	public OnMouseDown OnMouseDownFunc;

	public delegate void OnMouseUp(Vector3 screenPosition);
	public OnMouseUp OnMouseUpFunc;

	private bool isInit;

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}

	public static ControlManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<ControlManager> ();

				if (_instance != null)
				{
					DontDestroyOnLoad(_instance.gameObject);
				}
			}

			return _instance;
		}
	}

	public void Init()
	{
		isInit = true;
	}

	void Update()
	{
		if (!isInit)
		{
			return;
		}

		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				MouseDown(touch.position, true, touch.fingerId);
			}
			else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				MouseDown(touch.position, false, touch.fingerId);
			}
			else
			{
				MouseUp(touch.position);
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				MouseDown(Input.mousePosition, true, MOUSE_ID);
			}
			else if (Input.GetMouseButton(0))
			{
				MouseDown(Input.mousePosition, false, MOUSE_ID);
			}
			if (Input.GetMouseButtonUp(0))
			{
				MouseUp(Input.mousePosition);
			}
		}
	}

	private void MouseDown(Vector3 screenPosition, bool isNewInteraction, int touchId)
	{
		if (OnMouseDownFunc != null)
		{
			OnMouseDownFunc(screenPosition, isNewInteraction, touchId);
		}
	}

	private void MouseUp(Vector3 screenPosition)
	{
		if (OnMouseUpFunc != null)
		{
			OnMouseUpFunc(screenPosition);
		}
	}
}
