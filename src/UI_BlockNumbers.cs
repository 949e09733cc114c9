/*
 * Creates, names and tracks one UI_BlockNumber label per block under this transform. Remove lets a
 * block's label animate out, and Clear destroys every label at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BlockNumbers : MonoBehaviour
{
	public UI_BlockNumber prefab;
	public UnityEngine.Camera cam;
	public Canvas canvas;

	List<UI_BlockNumber> list = new List<UI_BlockNumber>();

	public void Add( Block block )
	{
		if(prefab == null)
			return;

		// The name is read from the prefab before cloning, because the clone would have "(Clone)"
		// added to its name.
		string name = prefab.name;
		UI_BlockNumber blockNumber = Instantiate( prefab );

		blockNumber.cam = cam;
		blockNumber.canvas = canvas;
		blockNumber.Attach( block );

		// For example, a prefab named "Num" and block number 3 give "Num_3".
		blockNumber.name = name + "_" + block.Number.ToString();
		blockNumber.transform.SetParent( transform );
		list.Add( blockNumber );
	}

	public void Remove( Block block )
	{
		foreach(var test in list)
		{
			if(test.AttachedBlock == block)
			{
				test.OnDisappear();
				// The loop has to stop right after removing an item, because changing a List
				// during foreach makes the next step throw. Only the first label for the block is
				// removed.
				list.Remove( test );
				break;
			}
		}
	}

	public void Clear()
	{
		foreach(var test in list)
		{
			// Objects are destroyed directly, with no disappear animation.
			Destroy( test.gameObject );
		}
		list.Clear();
	}
}
