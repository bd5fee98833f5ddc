/*
 * Shows a progress ring whose fill and rotating marker both follow a single value between 0 and 1,
 * which starts full.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ContinueCircleView : MonoBehaviour {

	[SerializeField]
	private Image circleImage;

	[SerializeField]
	private Transform movingCircle;

	[SerializeField][Range(0,1)]
	private float fillAmount;


	private const float ROTATE_COEFF = 360.0f;

	private void Awake ()
	{
		FillAmount = fillAmount = 1;
	}

	public float FillAmount
	{
		get { return circleImage.fillAmount; }
		// Clamps the value to 0..1 and turns the marker by fill × 360°. For example, 0.25 gives
		// 90°, keeping the marker at the edge of the fill.
		set 
		{
			float wantedFillAmount = value;
			if (value < 0)
				wantedFillAmount = 0;
			else if (value > 1)
				wantedFillAmount = 1;
			
			circleImage.fillAmount = wantedFillAmount;
			movingCircle.eulerAngles = new Vector3 (0, 0, wantedFillAmount * ROTATE_COEFF);
		}
	}

	private void Update ()
	{
	}
}
