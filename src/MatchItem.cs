using UnityEngine;
using System.Collections;

/// <summary>
/// The view of one board cell: the sprite and the collider the board's input raycasts hit. Its tile is
/// the same object as the board's tile at its point. A special tile flashes until StopFlashEffect.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(BoxCollider))]
public class MatchItem : MonoBehaviour
{
	private const float FLASH_TIME = 0.3f;

	public Tile tile;
	public TilePoint point;

	private bool isFlashing;

	public void ShowFlashEffect()
	{
		if (!isFlashing)
		{
			isFlashing = true;
			StartCoroutine("FlashEffect");
		}
	}

	public void StopFlashEffect()
	{
		if (isFlashing)
		{
			isFlashing = false;
			StopCoroutine("FlashEffect");
		}
		GetComponent<SpriteRenderer>().color = Color.white;
	}

	private IEnumerator FlashEffect()
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		while (true)
		{
			spriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
			yield return new WaitForSeconds(FLASH_TIME);
			spriteRenderer.color = Color.white;
			yield return new WaitForSeconds(FLASH_TIME);
		}
	}
}
