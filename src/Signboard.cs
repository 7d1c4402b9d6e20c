using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A signboard between map areas (scene object "Signboard" + (index + 1), tag "Signboard"): index 0
/// town to beach, 1 beach to town, 2 beach to winter, 3 winter to beach. DaysScene writes its text.
/// </summary>
public class Signboard : MonoBehaviour
{
	public int index;
	public Text signboardText;
}
