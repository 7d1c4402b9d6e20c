/*
 * Holds one queue slot's sprites, found by child name under its holder, plus the customer id and
 * tile it currently wants and its served and active flags.
 */
using UnityEngine;

public class Customer {
	public Transform holder;
	public SpriteRenderer customerSprite;
	public SpriteRenderer itemSprite;
	public SpriteRenderer bubbleSprite;
	public Vector3 bubbleSpriteStartPos;
	public CustomerConfigId customerConfigId;
	public TileConfigId tileConfigId;

	public GameObject explosionPrefab;

	public bool isServed;
	public bool isActive;

	public Customer (Transform holder){
		this.holder = holder;

		customerSprite = holder.FindChild ("CustomerTransform").GetComponent<SpriteRenderer> ();
		bubbleSprite = holder.FindChild ("Bubble").GetComponent<SpriteRenderer>();
		itemSprite = bubbleSprite.transform.FindChild ("ItemTransform").GetComponent<SpriteRenderer>();

		// Kept so each new request can put the bubble back where it started after bobbing.
		bubbleSpriteStartPos = bubbleSprite.transform.localPosition;

		customerConfigId = CustomerConfigId.Empty;
		tileConfigId = TileConfigId.Empty;
		isServed = false;
		isActive = true;
	}

	/// <summary>
	/// Reassigning a slot clears isServed and shows a hidden holder again, so a hidden customer
	/// returns just by getting a new request.
	/// </summary>
	public void UpdateCustomer(CustomerConfigId customerConfigId, TileConfigId tileConfigId){
		this.customerConfigId = customerConfigId;
		this.tileConfigId = tileConfigId;
		customerSprite.sprite = CustomerCollection.customerConfigs [customerConfigId].sprite;
		itemSprite.sprite = TileCollection.tileConfigs [tileConfigId].sprite;

		this.bubbleSprite.transform.localPosition = bubbleSpriteStartPos;

		isServed = false;
		if (!isActive) {
			isActive = true;
			holder.gameObject.SetActive(true);
		}
	}
}
