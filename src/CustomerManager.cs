/*
 * Runs a queue of three customers, each asking for one tile type. SetGoalsAndDayCustomers must run
 * first: it builds a weighted pool of unlocked customer ids, fills the three slots and starts the
 * front bubble bobbing. CheckCustomers only ever serves slot 0. ChangeServedCustomers then slides
 * the queue forward after a delay, re-rolls the served customer and moves it to the back by
 * rotating the customers array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using SimpleJSON;
using UnityEngine;

public class CustomerManager : MonoBehaviour {

	public Match3Scene match3Scene;
	public GameObject scoreArea;
	/// <summary>
	/// Indices 0–2 are the queue spots; index 3 is where a served customer is placed before sliding
	/// to the back, so four entries are needed.
	/// </summary>
	public Vector3[] customerPositions;

	public Transform[] customerGameObjects;
	private Customer[] customers;

	/// <summary>
	/// Each id appears once per 5% of appear chance, so a uniform pick from this list is a weighted
	/// pick.
	/// </summary>
	private List<CustomerConfigId> weightedCustomerIds;

	private const float DO_CHANGE_SERVED_CUSTOMERS_TIME = 0.4f;
	private const float CUSTOMERS_MOVE_TIME = 0.15f;
	
	public EaseType easeType = EaseType.EaseOutCubic;

	private Tweener speechBubbleTweener;

	public int customerServed;

	void Awake(){
		weightedCustomerIds = new List<CustomerConfigId>();
		this.match3Scene = this.GetComponent<Match3Scene> ();
		customers = new Customer[3];
		customers[0] = new Customer(customerGameObjects[0]);
		customers[1] = new Customer(customerGameObjects[1]);
		customers[2] = new Customer(customerGameObjects[2]);

		customerServed = 0;
	}

	/// <summary>
	/// Returns Empty when the front customer is inactive or wants another tile. Otherwise it
	/// returns that customer's id and flags it for ChangeServedCustomers.
	/// </summary>
	public CustomerConfigId CheckCustomers(TileConfigId tileConfigId){
		CustomerConfigId servedCustomerId = CustomerConfigId.Empty;
		if (customers [0].isActive && customers [0].tileConfigId == tileConfigId) {
			servedCustomerId = customers[0].customerConfigId;
			customers[0].isServed = true;
		} 
		return servedCustomerId;
	}

	public void SetGoalsAndDayCustomers(GoalConfig goal){
		customerServed = 0;
		weightedCustomerIds.Clear ();
		List<CustomerConfigId> customerIds = new List<CustomerConfigId>();
		
		int currentUnlockedDay = GameState.Instance.me.unlockedDay;
		foreach(KeyValuePair<CustomerConfigId, CustomerConfig> entry in CustomerCollection.customerConfigs){
			if(entry.Value.unlockDay <= currentUnlockedDay){
				customerIds.Add(entry.Key);
			}
		}

		CustomerConfigId goalCustomerId = CustomerConfigId.Empty;
		// For a customer goal, goal.item holds the customer id to boost; -1 skips the boost.
		if (goal != null && goal.goalConfigId == GoalConfigId.Customer && goal.item != -1) {
			goalCustomerId = (CustomerConfigId)goal.item;
		}

		
		int numCustomers = customerIds.Count;
		for (int i = 0; i < numCustomers; i++) {
			CustomerConfigId customerId = customerIds[i];
			CustomerConfig customerConfig = CustomerCollection.customerConfigs[customerId];
			float appearChance = 0f;
			if(goalCustomerId == customerId){
				appearChance = 2.5f;
			}else{
				appearChance = customerConfig.appearChance;
			}
			// Copies = appearChance × 20, truncated: 0.3 gives 6, the goal customer's 2.5 gives
			// 50, and anything under 0.05 gives none. The pool must end up non-empty for the
			// random picks.
			int appearChanceInt = (int)((appearChance*100/5f));
			weightedCustomerIds.AddRange(Enumerable.Repeat(customerId, appearChanceInt));
		}

		if(speechBubbleTweener != null){
			speechBubbleTweener.Kill();
		}

		for(int i = 0; i < customers.Length; i++){
			customers[i].isActive = true;
			customers[i].holder.gameObject.SetActive(true);
			customers[i].holder.localPosition = customerPositions[i];
			// The front customer is shown at full colour and the waiting ones are dimmed to 58%
			// grey.
			if(i == 0){
				customers[i].customerSprite.color = new Color(1f,1f,1f,1f);
				customers[i].itemSprite.color = new Color(1f,1f,1f,1f);
				customers[i].bubbleSprite.color = new Color(1f,1f,1f,1f);
			}else{
				customers[i].customerSprite.color = new Color(0.58f,0.58f,0.58f,1f);
				customers[i].itemSprite.color = new Color(0.58f,0.58f,0.58f,1f);
				customers[i].bubbleSprite.color = new Color(0.58f,0.58f,0.58f,1f);
			}
		}

		// During a tutorial the three requested tiles come from the tutorial's list, which needs
		// three entries; customers are still drawn at random.
		if (TutorialManager.Instance.currentTutorial != -1 && TutorialManager.Instance.customerTiles != null) {
			for(int i = 0; i < 3; i++) {
				//random customer
				int randomIndex = UnityEngine.Random.Range(0, weightedCustomerIds.Count);
				CustomerConfigId randomCustomerConfigId = weightedCustomerIds[randomIndex];
				
				//set customer needs
				TileConfigId tileConfigId = TutorialManager.Instance.customerTiles[i];
				customers[i].UpdateCustomer(randomCustomerConfigId, tileConfigId);
			}
		} else {
			for (int i = 0; i < customers.Length; i++) {
				RandomCustomer (i);
			}
		}

		BobFirstSpeechBubble ();
	}

	/// <summary>
	/// Brings back slots hidden in DestroySpecial mode; RandomCustomer reactivates each one and it
	/// slides to its queue spot.
	/// </summary>
	public void OnGameOverContinue(){

		for(int i = 0; i < customers.Length; i++){
			if(!customers[i].isActive){
				//random customer
				RandomCustomer(i);
				
				//transition
				var parms = new TweenParms().Prop("localPosition", customerPositions[i]).Ease(easeType);
				HOTween.To(customers[i].holder, CUSTOMERS_MOVE_TIME, parms);
			}
		}
	}

	/// <summary>
	/// The count rises at once, while the queue change lands DO_CHANGE_SERVED_CUSTOMERS_TIME later.
	/// </summary>
	public void ChangeServedCustomers(GameModeId gameModeId){
		if (customers [0].isServed) {
				StartCoroutine ("DoChangeServedCustomers",gameModeId);
				customerServed++;
		}
	}
	
	IEnumerator DoChangeServedCustomers(GameModeId gameModeId) {
		yield return new WaitForSeconds(DO_CHANGE_SERVED_CUSTOMERS_TIME);
		
		//hide and postion the first customer
		Customer oldFirstCustomer = customers[0];

		//stop bob the speech bubble animation
		speechBubbleTweener.Kill();

		//opacity
		customers [1].customerSprite.color = new Color (1f, 1f, 1f, 1f);
		customers [1].itemSprite.color = new Color (1f, 1f, 1f, 1f);
		customers [1].bubbleSprite.color = new Color (1f, 1f, 1f, 1f);

		//tweeners
		TweenParms parms;
		// Customer 1 moves to the front spot at once and customer 2 follows 0.2 s later; hidden
		// slots are not moved.
		if (customers [1].isActive) {
			parms = new TweenParms().Prop("localPosition", customerPositions[0]).Ease(easeType);
			HOTween.To(customers[1].holder, CUSTOMERS_MOVE_TIME, parms);
		}
		if (customers [2].isActive) {
			parms = new TweenParms().Prop("localPosition", customerPositions[1]).Ease(easeType).Delay(0.2f);
			HOTween.To(customers[2].holder, CUSTOMERS_MOVE_TIME, parms);
		}
		// The served customer jumps to the fourth spot, then tweens to the back spot after a 0.4 s
		// delay.
		oldFirstCustomer.holder.localPosition = customerPositions[3];
		
		//random customer (3rd customer)
		if (gameModeId != GameModeId.DestroySpecial) {
			// Slot 0 still holds the served customer here, so it gets its new request before the
			// rotation. This path skips the duplicate check, which runs only for index 2.
			RandomCustomer(0);
		} else {
			HideCustomer (0);
		}
		
		//layering
		
		//middle
		customers[1].customerSprite.sortingOrder = 4998;
		// Sorting orders step down from front to back, and each customer draws its item over its
		// bubble over its body.
		customers[1].itemSprite.sortingOrder = 5000;
		customers[1].bubbleSprite.sortingOrder = 4999;
		
		//right
		customers[2].customerSprite.sortingOrder = 4995;
		customers[2].itemSprite.sortingOrder = 4997;
		customers[2].bubbleSprite.sortingOrder = 4996;
		
		oldFirstCustomer.customerSprite.sortingOrder = 4992;
		oldFirstCustomer.itemSprite.sortingOrder = 4994;
		oldFirstCustomer.bubbleSprite.sortingOrder = 4993;

		if (gameModeId != GameModeId.DestroySpecial) {
						oldFirstCustomer.customerSprite.color = new Color (0.58f, 0.58f, 0.58f, 1f);
						oldFirstCustomer.itemSprite.color = new Color (0.58f, 0.58f, 0.58f, 1f);
						oldFirstCustomer.bubbleSprite.color = new Color (0.58f, 0.58f, 0.58f, 1f);

						//tween
						parms = new TweenParms ().Prop ("localPosition", customerPositions [2]).Ease (easeType).Delay (DO_CHANGE_SERVED_CUSTOMERS_TIME);
						HOTween.To (customers [0].holder, CUSTOMERS_MOVE_TIME, parms);
		}
		
		//bob the new first customer speech bubble animation
		customers [0] = customers [1];
		// After the rotation the old middle is the front, the old back is the middle and the
		// served customer is the back, so BobFirstSpeechBubble targets the new front.
		customers [1] = customers [2];
		customers [2] = oldFirstCustomer;
		BobFirstSpeechBubble ();
	}

	void RandomCustomer(int slot){
		//random customer
		int randomIndex = UnityEngine.Random.Range(0, weightedCustomerIds.Count);
		CustomerConfigId randomCustomerConfigId = weightedCustomerIds[randomIndex];
		
		//set customer needs
		TileConfigId tileConfigId = match3Scene.RandomTile(true);
		// For the back slot, the tile is re-rolled while it matches both the middle slot's tile
		// and the tile the back slot already holds.
		if (slot == 2) {
			while(true){
				if(customers[1].tileConfigId == customers[2].tileConfigId && customers[1].tileConfigId == tileConfigId){
					tileConfigId = match3Scene.RandomTile(true);
				}else{
					break;
				}
			}
		}
		customers [slot].UpdateCustomer (randomCustomerConfigId, tileConfigId);
	}

	void HideCustomer(int slot){
		Customer customer = customers [slot];
		customer.isActive = false;
		customer.holder.gameObject.SetActive (false);
	}

	void BobFirstSpeechBubble(){
		//bob the speech bubble animation
		Vector3[] waypoints = new Vector3[2]{new Vector3(-53.68f, 225f, 0f), new Vector3(-53.68f, 235f, 0f)};
		// Bobs the front bubble forever, 0.8 s each way, between two fixed local points 10 units
		// apart. The tweener is kept so it can be killed before the next front customer takes
		// over.
		speechBubbleTweener = HOTween.To (customers[0].bubbleSprite.transform, 0.8f,
		                                  new TweenParms().Prop("localPosition", new PlugVector3Path(waypoints, EaseType.Linear, true, PathType.Curved)).Loops(-1, LoopType.Yoyo));
		
	}

	void SpawnDestroyEffect(Customer customer){
		GameObject destroyEffect = GameObject.Instantiate (match3Scene.explosionPrefab);
		destroyEffect.transform.SetParent (customer.holder.parent);
		destroyEffect.transform.localPosition = new Vector3 (customer.holder.localPosition.x, customer.holder.localPosition.y + 100, -5f);
	}


}
