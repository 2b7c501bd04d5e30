/*
 * Drives a hall navigation strip. The panel fades in while hovered or pressed and out otherwise,
 * and an arrow follows the current floor. While pressed, the pointer's height over the collider
 * maps to a relative hall position.
 */
using UnityEngine;

public class HallNavigationPanel : MonoBehaviour
{
	private bool _hovered;
	private bool _pressed;

	private UIPanel _panel;
	private Collider _col;
	
	public Transform transformArrow;
	public float arrowOffset = 0;
	
	private void OnHover (bool isOver)
	{
        _hovered = isOver;
    }
	
	private void OnPress (bool isDown)
	{
        _pressed = isDown;
        if (_pressed)
        {
            // A press cancels hover, so alpha then depends on the press alone.
            _hovered = false;
        }
    }
	
	void Awake()
	{
		_panel = GetComponent<UIPanel>();
		_col = GetComponent<Collider>();

		// Stretches the panel 1.1 times vertically when height / width is at least 3:4.
		if (((float) Screen.height / (float) Screen.width) >= 3f / 4f)
		{
			transform.localScale = new Vector3(1.0f, 1.1f, 1.0f);
		}
	}

	static float[] values1 = new float[] {
		0.0f, 0.21739130f, 0.26086956f, 0.47826087f, 0.5217391f, 0.73913044f, 0.7826087f, 1.0f
	};
	
	static float[] values2 = new float[] {
		0.0f, 0.23255815f, 0.25581396f, 0.4883721f, 0.5116279f, 0.74418604f, 0.76744187f, 1.0f
	};

	static int[] values3 = new int[]{ 
		0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10,
		11, 12, 12, 13, 13, 14, 14, 15, 15, 16, 16, 17, 18, 18, 19, 19,
		20, 20, 21, 21, 22, 22
	};

	void Update()
	{
		// Alpha changes by one unit per second, kept between 0.01 and 1.
		_panel.alpha = Mathf.Clamp(_panel.alpha + Time.deltaTime * ((_hovered || _pressed) ? 1 : -1), 0.01f, 1);
		if (_hovered || _pressed)
		{
			// values3 is indexed by the current floor number and scaled by arrowOffset, rounded to
			// whole units.
			transformArrow.transform.localPosition = Vector3.up * Mathf.RoundToInt(values3[HallSceneScript.Instance.GetCurrentFloorNum()] * arrowOffset);
		}
		if (_pressed)
		{
			float colMin = UICamera.mainCamera.WorldToScreenPoint(_col.bounds.min).y;
			float colMax = UICamera.mainCamera.WorldToScreenPoint(_col.bounds.max).y;
			float inter = Mathf.Clamp01(Mathf.InverseLerp(colMin, colMax, Input.mousePosition.y));
			for (int i = 0; i < values1.Length; ++i)
			{
				if (inter <= values1[i])
				{
					// Piecewise-linear map from the values1 breakpoints to values2, so an input
					// equal to values1[2] yields values2[2].
					float finter = i == 0 ? 0 : Mathf.Lerp(values2[i - 1], values2[i], Mathf.InverseLerp(values1[i - 1], values1[i], inter));
					HallSceneScript.Instance.GoToRelativePosition(finter);
					break;
				}
			}
		}
	}
}
