/*
 * Counts progress towards one goal's target, tagged with a level number.
 */
using UnityEngine;

public class GoalProgress {
	public int current;
	public int final;
	public int level;

	//the final count can be set during creating from goal class, 
	//each level + final count can be translated from the goal config
	public GoalProgress(int final, int level){
		this.current = 0;
		this.final = final;
		this.level = level;
	}

	//goal complete!
	public bool reachedGoal(){
		// True only when current equals final exactly; a count past final returns false.
		if (this.current != this.final) {
			return false;
		} 
		return true;
	}
}
