/*
 * Tracks the player's score during a match-3 round, turns cleared tiles into points and drives the
 * score display. InitTileScores builds a per-tile score table and Init resets the totals and
 * places the star markers; after both, CalculateScore turns each batch of ScoreData into points
 * using tile, customer, combo and outfit multipliers. Each scored tile grows a star rating bar,
 * lights stars at the day's thresholds and floats a pooled label that goes back to its pool when
 * its tween ends. The coin label lags behind: displayScore is tweened toward currentScore after a
 * delay, but the max combo bonus sets both at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

/// <summary>
/// One scored tile: where it was on screen, which tile and level, the customer it counted for, and
/// the combo count it was cleared in.
/// </summary>
public struct ScoreData {
	public Vector3 position;
	public TileConfigId tileConfigId;
	public TileLevel tileLevel;
	public CustomerConfigId customerConfigId;
	public int combo;

	public ScoreData(Vector3 position, TileConfigId tileConfigId, TileLevel tileLevel, CustomerConfigId customerConfigId, int combo) {
		this.position		 = position;
		this.tileConfigId	 = tileConfigId;
		this.tileLevel		 = tileLevel;
		this.customerConfigId = customerConfigId;
		this.combo			= combo;
	}
}

/// <summary>
/// Adds the same bonus to both scores, e.g. score 10, scoreMatch4 30 and bonus 2 give 12 and 32.
/// </summary>
public class TileScore {
	public TileConfigId tileConfigId;
	public int			score;
	public int			scoreMatch4;

	public TileScore(TileConfigId tileConfigId, int score, int scoreMatch4, int tileBonusScore) {
		this.tileConfigId = tileConfigId;
		this.score		  = score + tileBonusScore;
		this.scoreMatch4  = scoreMatch4 + tileBonusScore;
	}
}

public class ScoreManager : MonoBehaviour {
	public Match3Scene match3Scene;
	public GoalManager goalManager;

	public GameObject scoreArea;
	public GameObject explosionScorePrefab;
	public GameObject comboMultiplierPrefab;
	public GameObject maxComboBonusPrefab;
	public Text		  coinAmount;

	public Transform starRatingBar;
	public Transform star1, star2, star3;
	/// <summary>
	/// Local x positions of the bar's start and end; the end stands for the third star score.
	/// </summary>
	public float	 START_RATING_X_POS;
	public float	 END_RATING_X_POS;
	public Vector2	 END_RATING_SCALE;

	/// <summary>
	/// HOTween animates displayScore by its name as a string in DisplayScore, so renaming this
	/// field silently breaks the count-up.
	/// </summary>
	public int currentScore;
	public int displayScore;
	/// <summary>
	/// Day thresholds, indexed 0 to 2; index 2 marks the full bar. reachedScore makes sure each
	/// star sprite is switched only once.
	/// </summary>
	int[]	   starScores;
	bool[]	   reachedScore;

	/// <summary>
	/// Inactive labels kept for reuse; each spawn takes the last entry and each finished tween adds
	/// it back.
	/// </summary>
	List<GameObject> explosionScorePool;
	List<GameObject> comboMultiplierPool;
	List<GameObject> maxComboBonusPool;

	/// <summary>
	/// Fractional extra used as (bonus + 1) in the score formula, so 0 means no change.
	/// </summary>
	float outfitZenyBonus = 0;

	Dictionary<TileConfigId, TileScore> tileScores;

	public Canvas canvas;

	void Awake() {
		tileScores = new Dictionary<TileConfigId, TileScore>();
	}

	/// <summary>
	/// Must run before any scoring, because the label pools are created here and the star bar reads
	/// the current day's config.
	/// </summary>
	public void Init() {
		currentScore	 = 0;
		displayScore	 = 0;
		outfitZenyBonus = 0f;
		coinAmount.text = GameUtil.FormatInteger(currentScore);

		explosionScorePool  = new List<GameObject>();
		comboMultiplierPool = new List<GameObject>();
		maxComboBonusPool   = new List<GameObject>();

		InitStarRatingBar();
	}

	public void CalculateScore(List<ScoreData> scoreDatas) {
		int highestCombo = 1;

		for (int i = 0; i < scoreDatas.Count; i++) {
			ScoreData scoreData = scoreDatas[i];

			// Empty entries give no points and no label.
			if (scoreData.tileConfigId == TileConfigId.Empty) {
				continue;
			}

			int tileScore = 0;
			// Every non-empty id is looked up in tileScores below, so InitTileScores must already
			// have added it.
			if (!tileScores.ContainsKey(scoreData.tileConfigId)) {
				Debug.Log("NOT INSIDE: " + scoreData.tileConfigId);
			}

			if (scoreData.tileLevel == TileLevel.Match4) {
				tileScore = tileScores[scoreData.tileConfigId].scoreMatch4;
			} else {
				if (scoreData.tileConfigId != TileConfigId.Empty) {
					tileScore = tileScores[scoreData.tileConfigId].score;
				}
			}

			int customerMultiplier = 1;
			if (scoreData.customerConfigId != CustomerConfigId.Empty) {
				customerMultiplier = CustomerCollection.customerConfigs[scoreData.customerConfigId].multiplier;
			}

			// Combo 1 gives no extra; each further combo step adds COMBO_MULTIPLIER, capped at
			// COMBO_MAX_MULTIPLIER.
			float comboMultiplier = (scoreData.combo - 1) * GameState.COMBO_MULTIPLIER;
			if (comboMultiplier > GameState.COMBO_MAX_MULTIPLIER) {
				comboMultiplier = GameState.COMBO_MAX_MULTIPLIER;
			}
			if (scoreData.combo > highestCombo) {
				highestCombo = scoreData.combo;
			}

			// score calculation
			int matchScore = (int)Mathf.Ceil(tileScore * customerMultiplier * (comboMultiplier + 1f) * (outfitZenyBonus + 1f));
			// The points are rounded up, e.g. tile 12, customer 2, combo extra 0.5 and outfit 0.1
			// give 12*2*1.5*1.1 = 39.6, so 40.
			currentScore += matchScore;

			// Runs per tile, so stars can light partway through a batch and each label shows only
			// that tile's points.
			UpdateStarRatingBar();
			SpawnScorePrefab(scoreData.position, matchScore);
		}

		// One combo label per batch, for the highest combo seen, and only when it is above 1.
		if (highestCombo > 1) {
			SpawnComboPrefab(highestCombo);
		}

		// The coin text starts counting up 0.8 seconds after the batch.
		StartCoroutine("DisplayScore", 0.8f);
	}

	/// <summary>
	/// Places stars 1 and 2 linearly along the bar, x = start + (end - start) * starScores[i] /
	/// starScores[2]; with start 0, end 300 and scores 100, 200, 400 they sit at 75 and 150. Star 3
	/// keeps its position, all stars reset to the unlit sprite and the bar starts at zero width.
	/// </summary>
	void InitStarRatingBar() {
		DayConfig dayConfig		= DayCollection.dayConfigs[GameState.Instance.currentDay];
		reachedScore					= new bool[3];
		starScores						= DayCollection.dayConfigs[GameState.Instance.currentDay].starScores;
		star1.localPosition				= new Vector2(((END_RATING_X_POS - START_RATING_X_POS) / starScores[2]) * starScores[0] + START_RATING_X_POS, star1.localPosition.y);
		star2.localPosition				= new Vector2(((END_RATING_X_POS - START_RATING_X_POS) / starScores[2]) * starScores[1] + START_RATING_X_POS, star2.localPosition.y);
		starRatingBar.localScale		= new Vector2(0, END_RATING_SCALE.y);
		star1.GetComponent<SpriteRenderer>().sprite = GameState.Instance.loadSprite("Materials/Days/star_0");
		star2.GetComponent<SpriteRenderer>().sprite = GameState.Instance.loadSprite("Materials/Days/star_0");
		star3.GetComponent<SpriteRenderer>().sprite = GameState.Instance.loadSprite("Materials/Days/star_0");
	}

	public void UpdateStarRatingBar() {
		// Bar width is proportional to score over the third threshold and never passes
		// END_RATING_SCALE.x.
		float		 ratingScale = Mathf.Min((END_RATING_SCALE.x / starScores[2]) * currentScore, END_RATING_SCALE.x);
		// Tween time grows with the width change: a gain of 150 takes 0.1 seconds, a gain of 30
		// takes 0.02.
		float ratingTweenSpeed = (ratingScale - starRatingBar.localScale.x) / 150;
		TweenParms parms		= new TweenParms().Prop("localScale", new Vector3(ratingScale, END_RATING_SCALE.y)).Ease(EaseType.Linear);
		HOTween.To(starRatingBar, 0.1f * ratingTweenSpeed, parms);

		// Each threshold is checked on its own, so one large gain can light several stars at once.
		if (currentScore >= starScores[0] && !reachedScore[0]) {
			reachedScore[0] = true;
			star1.GetComponent<SpriteRenderer>().sprite = GameState.Instance.loadSprite("Materials/Days/star_1");
		}
		if (currentScore >= starScores[1] && !reachedScore[1]) {
			reachedScore[1] = true;
			star2.GetComponent<SpriteRenderer>().sprite = GameState.Instance.loadSprite("Materials/Days/star_1");
		}
		if (currentScore >= starScores[2] && !reachedScore[2]) {
			reachedScore[2] = true;
			star3.GetComponent<SpriteRenderer>().sprite = GameState.Instance.loadSprite("Materials/Days/star_1");
		}
	}

	/// <summary>
	/// Reuses a pooled label or creates one, parents it to scoreArea and resets its scale, sets it
	/// just above the tile's canvas position, and floats it 300 units up over one second.
	/// </summary>
	void SpawnScorePrefab(Vector3 position, int matchScore) {
		GameObject scoreObject;
		if (explosionScorePool.Count > 0) {
			scoreObject = explosionScorePool[explosionScorePool.Count - 1];
			scoreObject.SetActive(true);
			explosionScorePool.RemoveAt(explosionScorePool.Count - 1);
		} else {
			scoreObject = GameObject.Instantiate(explosionScorePrefab);
		}
		scoreObject.transform.SetParent(scoreArea.transform);
		scoreObject.transform.localScale = Vector3.one;

		Text dfLabel	 = scoreObject.GetComponent<Text>();
		dfLabel.text	 = GameUtil.FormatInteger(matchScore);

		dfLabel.GetComponent<RectTransform>().anchoredPosition = GameState.Instance.ConvertWorldToCanvas(new Vector2(position.x, position.y + 0.02f));
		Vector2 newAnchoredPosition = dfLabel.GetComponent<RectTransform>().anchoredPosition;
		newAnchoredPosition.y += 300;

		HOTween.To(dfLabel.GetComponent<RectTransform>(), 1f, new TweenParms().Prop("anchoredPosition", newAnchoredPosition)
						.Ease(EaseType.EaseOutQuad)
						.OnComplete(new TweenDelegate.TweenCallbackWParms(this.onScoreTweenComplete), scoreObject));
	}

	/// <summary>
	/// The label arrives as the parameter passed to OnComplete; it is hidden and returned to its
	/// pool.
	/// </summary>
	void onScoreTweenComplete(TweenEvent e) {
		(e.parms[0] as GameObject).SetActive(false);
		explosionScorePool.Add(e.parms[0] as GameObject);
	}

	/// <summary>
	/// Same flow as SpawnScorePrefab, but at a fixed position, rising 120 units and showing the
	/// combo number.
	/// </summary>
	void SpawnComboPrefab(int combo) {
		GameObject comboObject;
		if (comboMultiplierPool.Count > 0) {
			comboObject = comboMultiplierPool[comboMultiplierPool.Count - 1];
			comboObject.SetActive(true);
			comboMultiplierPool.RemoveAt(comboMultiplierPool.Count - 1);
		} else {
			comboObject = GameObject.Instantiate(comboMultiplierPrefab);
		}
		comboObject.transform.SetParent(scoreArea.transform);
		comboObject.transform.localScale = Vector3.one;

		Text dfLabel	 = comboObject.GetComponent<Text>();
		dfLabel.text	 = GameUtil.FormatInteger(combo);

		dfLabel.GetComponent<RectTransform>().anchoredPosition = new Vector2(162.68f, 0);
		Vector2 newAnchoredPosition = dfLabel.GetComponent<RectTransform>().anchoredPosition;
		newAnchoredPosition.y += 120;

		HOTween.To(dfLabel.GetComponent<RectTransform>(), 1f, new TweenParms().Prop("anchoredPosition", newAnchoredPosition)
						.Ease(EaseType.EaseOutQuad)
						.OnComplete(new TweenDelegate.TweenCallbackWParms(this.onComboTweenComplete), comboObject));
	}

	void onComboTweenComplete(TweenEvent e) {
		(e.parms[0] as GameObject).SetActive(false);
		comboMultiplierPool.Add(e.parms[0] as GameObject);
	}

	/// <summary>
	/// Runs the bonus after timeDelay seconds through a coroutine started by name.
	/// </summary>
	public void AddMaxComboBonus(float timeDelay) {
		StartCoroutine("DoAddMaxComboBonus", timeDelay);
	}

	IEnumerator DoAddMaxComboBonus(float timeDelay) {
		yield return new WaitForSeconds(timeDelay);

		// Bonus is (max combo - 1) * HIGHEST_COMBO_SCORE_MULTIPLIER, so a max combo of 1 adds
		// nothing.
		int maxComboBonus = (match3Scene.GetMaxCombo() - 1) * GameState.HIGHEST_COMBO_SCORE_MULTIPLIER;
		currentScore	 += maxComboBonus;
		// A currentDay of -1 skips the star bar; the score goal is still checked with the new
		// total.
		if (GameState.Instance.currentDay != -1) {
			UpdateStarRatingBar();
		}
		goalManager.CheckScoreGoal(GetCurrentScore());

		GameObject maxComboBonusObject;
		if (maxComboBonusPool.Count > 0) {
			maxComboBonusObject = maxComboBonusPool[maxComboBonusPool.Count - 1];
			maxComboBonusObject.SetActive(true);
			maxComboBonusPool.RemoveAt(maxComboBonusPool.Count - 1);
		} else {
			maxComboBonusObject = GameObject.Instantiate(maxComboBonusPrefab);
		}
		maxComboBonusObject.transform.SetParent(scoreArea.transform);

		Text dfLabel	 = maxComboBonusObject.GetComponent<Text>();
		dfLabel.text	 = string.Format(Language.Get("MAX_COMBO_BONUS_AMOUNT"), GameUtil.FormatInteger(maxComboBonus));

		dfLabel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-388.0f, 0);
		Vector2 newAnchoredPosition = dfLabel.GetComponent<RectTransform>().anchoredPosition;
		newAnchoredPosition.y += 120;

		HOTween.To(dfLabel.GetComponent<RectTransform>(), 1f, new TweenParms().Prop("anchoredPosition", newAnchoredPosition)
						.Ease(EaseType.EaseOutQuad)
						.OnComplete(new TweenDelegate.TweenCallbackWParms(this.onMaxComboTweenComplete), maxComboBonusObject));

		AudioManager.Instance.PlaySfx("cash", false);
		// Sets displayScore and the coin text straight away, so the label jumps to the total
		// instead of counting up.
		displayScore = currentScore;
		coinAmount.text = GameUtil.FormatInteger(currentScore);
	}

	void onMaxComboTweenComplete(TweenEvent e) {
		(e.parms[0] as GameObject).SetActive(false);
		maxComboBonusPool.Add(e.parms[0] as GameObject);
	}

	public int GetCurrentScore() {
		return currentScore;
	}

	public void SetOutfitZenyBonus(float zenyBonus) {
		outfitZenyBonus = zenyBonus;
	}

	/// <summary>
	/// Tile bonus is the player's tile level minus 1, so level 1 adds nothing. The ids must be
	/// distinct, since Dictionary.Add throws on a duplicate key.
	/// </summary>
	public void InitTileScores(TileConfigId[] tileConfigIds) {
		tileScores.Clear();

		for (int i = 0; i < tileConfigIds.Length; i++) {
			TileConfigId tileConfigId = tileConfigIds[i];
			TileConfig tileConfig		= TileCollection.tileConfigs[tileConfigId];
			int bonusPoints				= 0;

			bonusPoints = GameState.Instance.me.GetTileLevel(tileConfigId) - 1;
			tileScores.Add(tileConfigId, new TileScore(tileConfigId, tileConfig.score, tileConfig.scoreMatch4, bonusPoints));
		}

		// manual tile config load
		TileConfig bBomb = TileCollection.tileConfigs[TileConfigId.BentoBomb];
		if (!tileScores.ContainsKey(TileConfigId.BentoBomb)) {
			tileScores.Add(TileConfigId.BentoBomb, new TileScore(TileConfigId.BentoBomb, bBomb.score, 0, 0));
		}

		TileConfig pumpkin = TileCollection.tileConfigs[TileConfigId.Pumpkin];
		if (!tileScores.ContainsKey(TileConfigId.Pumpkin)) {
			tileScores.Add(TileConfigId.Pumpkin, new TileScore(TileConfigId.Pumpkin, pumpkin.score, 0, 0));
		}

		TileConfig cane = TileCollection.tileConfigs[TileConfigId.CandyCane];
		if (!tileScores.ContainsKey(TileConfigId.CandyCane)) {
			tileScores.Add(TileConfigId.CandyCane, new TileScore(TileConfigId.CandyCane, cane.score, 0, 0));
		}

		TileConfig egg = TileCollection.tileConfigs[TileConfigId.EasterEgg];
		if (!tileScores.ContainsKey(TileConfigId.EasterEgg)) {
			tileScores.Add(TileConfigId.EasterEgg, new TileScore(TileConfigId.EasterEgg, egg.score, 0, 0));
		}
	}

	/// <summary>
	/// Tweens displayScore from its current value to currentScore as an integer over 0.8 seconds;
	/// UpdateScoreTick writes each step to the coin label.
	/// </summary>
	IEnumerator DisplayScore(float timeDelay) {
		yield return new WaitForSeconds(timeDelay);

		TweenParms parmas = new TweenParms().Prop("displayScore", new PlugInt(currentScore))
						.Ease(EaseType.EaseOutQuad)
						.OnUpdate(new TweenDelegate.TweenCallback(UpdateScoreTick));
		HOTween.To(this, 0.8f, parmas);
	}

	void UpdateScoreTick() {
		coinAmount.text = GameUtil.FormatInteger(displayScore);
	}
}
