/*
 * Base for screens whose child GuiFadeAnimation elements animate in sequence. SetActive shows or
 * hides a screen and staggers each child by 0.05 seconds, in reverse order when hiding. After the
 * delay plus the total animation time, it re-enables the buttons or deactivates the object.
 * Buttons stay disabled while this runs, and OpenOtherScreenAndCloseThis does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;using Object = UnityEngine.Object;

public abstract class GuiBase : MonoBehaviour
{
    protected GameController gameController;
    protected AdManager adManager;
	private const  float delayBetweenElements = 0.05f;
	private const float revealTime = 0.2f;
	public bool IsAnimationOver;

	private List<GuiFadeAnimation> animations;

	private Button[] allButtons = new Button[0];
	/// <summary>
	/// False while a show or hide coroutine is running; it blocks OpenOtherScreenAndCloseThis.
	/// </summary>
	private bool canStatusBeChanged = true;
	protected virtual void Start()
	{
		gameController = GameController.Instance;
		adManager = AdManager.Instance;
		allButtons = GetComponentsInChildren<Button>();
	}

	private void SetActiveButtons(bool status)
	{
		foreach (var button in allButtons)
		{
			button.enabled = status;
		}
	}

	public void OpenOtherScreenAndCloseThis(GuiBase whatToOpen)
	{
		if (canStatusBeChanged)
		{
			SetActiveButtons(false);
			SetActive(false, 0);
			float time = GetAnimationTime();
			// The next screen waits for this screen's hide duration, so the two animations play
			// one after the other.
			whatToOpen.SetActive(true, time);
		}
	}

	public virtual void SetActive(bool status, float delay = 0)
	{
		if (status)
		{
			gameObject.SetActive(true);
		}
		else
		{
			SetActiveButtons(false);
		}
		// Coroutines only run on active objects, so hiding an already inactive screen starts
		// nothing.
		if (gameObject.activeSelf && gameObject.activeInHierarchy)
		{
			StartCoroutine(SetObjectStatusAfterAnimationAnUInlockStatusChangeness(status, delay));
		} 
	}

	private System.Collections.IEnumerator SetObjectStatusAfterAnimationAnUInlockStatusChangeness(bool status, float delay)
	{
		canStatusBeChanged = false;
		IsAnimationOver = false;

		StartCoroutine(StartAnimationCoroutine(status, delay));

		yield return new WaitForSeconds(delay);
		yield return new WaitForSeconds(GetAnimationTime());
		canStatusBeChanged = true;
		IsAnimationOver = true;

		SetActiveButtons(status);
		if (!status)
		{
			gameObject.SetActive(false);
		}
	}

	private IEnumerator StartAnimationCoroutine(bool status, float delay)
	{
		if (animations == null)
		{
			animations = GetComponentsInChildren<GuiFadeAnimation>().ToList();
		}

		foreach (var animation in animations)
		{
			animation.SetUpStartAnimationPosition(status);
		}

		yield return new WaitForSeconds(delay);

		float currentDelay = 0;

		foreach (var animation in status ? animations : ReverseAndGet())
		{
			animation.StartAnimation(status, currentDelay, revealTime);
			currentDelay += delayBetweenElements;
		}
	}

	public float GetAnimationTime()
	{
		if (animations == null)
			animations = GetComponentsInChildren<GuiFadeAnimation>().ToList();

		// Example: 4 animated children give 4 × 0.05 + 0.2 = 0.4 seconds.
		return animations.Count * delayBetweenElements + revealTime;
	}

	List<GuiFadeAnimation> ReverseAndGet()
	{
		List<GuiFadeAnimation> reversed = new List<GuiFadeAnimation>(animations);
		reversed.Reverse();
		return reversed;
	}
}
