// Stand-in for the match-3 board: the tile input, which can be turned back on.
using UnityEngine;

/// <summary>
/// The player's input on the tiles. Instance is the live one.
/// </summary>
public class AbstractTileInput : MonoBehaviour
{
	public static AbstractTileInput Instance { get; private set; }

	public bool InputEnabled = true;

	#region Unity Methods
	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if(Instance == this)
		{
			Instance = null;
		}
	}
	#endregion

	#region Public Methods
	public void EnableInput()
	{
		InputEnabled = true;
	}
	#endregion
}
