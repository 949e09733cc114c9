/*
 * Mirrors the scene's BlockButtons as UI copies and switches their interactability as the wave
 * moves through start, detection, misses and failure. It also tells listeners through the static
 * OnButtonsActive event.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_BlockButtons : MonoBehaviour
{
	public delegate void OnButtonsActiveDelegate( bool active );
	/// <summary>
	/// Raised with true when a wave starts and with false on failure.
	/// </summary>
	public static event OnButtonsActiveDelegate OnButtonsActive;

	public bool highlight;
	/// <summary>
	/// Set by OnFail, so that a later OnMissEnd leaves the buttons disabled.
	/// </summary>
	private bool failed = false;

	private void OnEnable()
	{
		// Removes copies made on an earlier enable so that buttons are not duplicated.
		Clear();

		BlockButtons buttons = FindObjectOfType<BlockButtons>();
		if(!buttons)
			return;

		UI_BlockRemoverPressed[] buttonTemplates = buttons.GetComponentsInChildren<UI_BlockRemoverPressed>();
		foreach( UI_BlockRemoverPressed button in buttonTemplates)
		{
			// Each template is cloned under this object at unit scale. The original container is
			// then hidden so only the copies are visible.
			UI_BlockRemoverPressed newButton = Object.Instantiate<UI_BlockRemoverPressed>(button);
			newButton.transform.SetParent(transform);
			newButton.transform.localScale = Vector3.one;
		}

		buttons.gameObject.SetActive(false);
	}

	void Update()
	{
	}

	public void Clear()
	{
		highlight = false;
		// Children are gathered into a list first and then destroyed. Destroy takes effect at the
		// end of the frame, so the old children still exist until then.
		List<GameObject> list = new List<GameObject>();
		for(int i = 0, l = transform.childCount; i < l; ++ i)
		{
			list.Add(transform.GetChild(i).gameObject);
		}

		foreach( var obj in list )
		{
			Destroy(obj);
		}
	}

	public void OnNewBlockWave( BlockWave blockWave )
	{
	}

	public void OnWaveStart()
	{
		UI_BlockRemoverPressed[] buttons = GetComponentsInChildren<UI_BlockRemoverPressed>();
		foreach(UI_BlockRemoverPressed button in buttons)
			button.SetInteractable(true);

		if(OnButtonsActive != null)
			OnButtonsActive(true);
	}

	public void OnFail()
	{
		failed = true;
		UI_BlockRemoverPressed[] buttons = GetComponentsInChildren<UI_BlockRemoverPressed>();
		foreach(UI_BlockRemoverPressed button in buttons)
			button.SetInteractable(false);

		if(OnButtonsActive != null)
			OnButtonsActive(false);
	}

	public void OnDetected( Block block )
	{
		BlockTutorial blockTutorial = FindObjectOfType<BlockTutorial>();
		// With no tutorial, or a tutorial that needs no more breaks, every non-blank button is
		// enabled. Only the button whose prefab id matches the detected block is marked detected.
		if(blockTutorial == null || blockTutorial.breaksNeeded <= 0)
		{
			UI_BlockRemoverPressed[] buttons = GetComponentsInChildren<UI_BlockRemoverPressed>();
			foreach(UI_BlockRemoverPressed button in buttons)
			{
				if(button.isBlank)
					continue;

				button.SetInteractable(true);

				if(button.blockPrefab.id == block.id)
					button.OnDetected(null);
				else
					button.OnNotDetected();
			}
		}
		else
		{
			// While a tutorial still needs breaks, only the matching button is enabled, and it
			// receives the tutorial. Every other button is disabled.
			UI_BlockRemoverPressed[] buttons = GetComponentsInChildren<UI_BlockRemoverPressed>();
			foreach(UI_BlockRemoverPressed button in buttons)
			{
				if(button.isBlank)
					continue;

				if(button.blockPrefab.id == block.id)
				{
					button.SetInteractable(true);
					button.OnDetected(blockTutorial);
				}
				else
				{
					button.SetInteractable(false);
					button.OnNotDetected();
				}
			}
		}
	}

	public void OnMissBegin()
	{
		UI_BlockRemoverPressed[] buttons = GetComponentsInChildren<UI_BlockRemoverPressed>();
		foreach(UI_BlockRemoverPressed button in buttons)
		{
			// Buttons already marked detected stay usable during a miss.
			if(button.Detected == false)
				button.SetInteractable(false);
		}
	}

	public void OnMissEnd()
	{
		if(failed)
			return;

		UI_BlockRemoverPressed[] buttons = GetComponentsInChildren<UI_BlockRemoverPressed>();
		foreach(UI_BlockRemoverPressed button in buttons)
			button.SetInteractable(true);
	}
}
