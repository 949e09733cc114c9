/*
 * Tracks how many blocks a wave has in total and how many remain, and draws "remaining / total"
 * every frame. OnNewBlocks sets both counts from the wave's Block children and raises a
 * deduplicated spawn event. OnBlocksChanged then updates the remaining count.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_BlockCounter : MonoBehaviour 
{
	private event Action _onBlockWaveSpawned;

	public event Action OnBlockWaveSpawnedEvent
	{
		add
		{
			// The add accessor skips handlers already in the invocation list, so subscribing the
			// same handler twice still calls it once per spawn.
			if(this._onBlockWaveSpawned == null || !this._onBlockWaveSpawned.GetInvocationList().Contains(value))
			{
				this._onBlockWaveSpawned += value;
			}
		}

		remove
		{
			// Removing a handler that was never added is ignored.
			if (this._onBlockWaveSpawned != null && this._onBlockWaveSpawned.GetInvocationList().Contains(value))
			{
				this._onBlockWaveSpawned -= value;
			}
		}
	}

	TextMeshProUGUI text;

	BlockWave blockWave;
	int total = 0;
	int remaining = 0;
	public int Total { get { return total; } }
	public int Remaining { get { return remaining; } }

	void Start()
	{
		text = GetComponent<TextMeshProUGUI>();
	}

	void Update()
	{
		// The text is left as it is until a wave has been assigned.
		if(text == null || blockWave == null)
			return;

		text.text = remaining.ToString() + " / " + total.ToString();
	}

	public void OnNewBlocks( BlockWave _blockWave )
	{
		blockWave = _blockWave;
		if(blockWave == null)
		{
			// A null wave resets both counts to zero and raises no spawn event.
			total = remaining = 0;
			return;
		}

		// Both counts start at the number of Block components under the wave, inactive ones
		// excluded: 12 blocks give 12 / 12.
		total = remaining = blockWave.GetComponentsInChildren<Block>().Length;

		if(this._onBlockWaveSpawned != null)
			this._onBlockWaveSpawned();
	}

	public void OnBlocksChanged( int _remaining )
	{
		remaining = _remaining;
	}
}
