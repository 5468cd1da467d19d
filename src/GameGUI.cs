/*
 * Draws the in-race HUD with Unity's immediate-mode GUI: a boost meter, a speedometer and a
 * floating coin popup. Coin pickups arrive through AddDollars, which builds boost charges in
 * static counters. SetHUD drains those charges while Update's touch test holds the shared boosted
 * flag. Once the game reports a crash, Update starts the BikeCrashed coroutine every frame until
 * it raises ShowDialog. OnGUI then hides the HUD, updates the best score and saves coins once.
 * Start must run first, since it builds every screen rect and finds the bike and camera.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GameGUI : MonoBehaviour
{
	public GUIStyle MainGUI;

	/// <summary>
	/// Screen size is captured only in Start, and every HUD rect is scaled from it.
	/// </summary>
	[NonSerialized]
	private static int w;

	[NonSerialized]
	private static int h;

	private GameObject target;

	private GameObject Ragdoll;

	private bool ShowDialog;

	private bool MainDialog;

	private bool ShowHUD = true;

	private int currentSpeed;

	private Texture BoostBtnTex;

	private Texture BoostBtnSelectedTex;

	private Texture BoostDotTex;

	private Texture BoostDot1Tex;

	private Texture SliderBG;

	private Texture SpeedMeterNeedle;

	private Texture SpeedMeterBackground;

	private Texture SpeedMeter;

	/// <summary>
	/// Coins gathered toward the next boost charge. Being static, this and the counters below are
	/// shared by every instance and are not reset by Start.
	/// </summary>
	[NonSerialized]
	private static int DollarsCount;

	/// <summary>
	/// Dots lit in the meter, from 0 to 6.
	/// </summary>
	[NonSerialized]
	private static int BoostBars;

	/// <summary>
	/// Total boost charges, capped at 594 by AddDollars. The multiplier text is derived from it.
	/// </summary>
	[NonSerialized]
	private static int BoostBarsCount;

	[NonSerialized]
	private static string BoostCountText = "0x";

	private Rect BoostLabelRect;

	private Rect BoostHudRect;

	private Rect BoostBtnRect;

	private Rect BoostDot1Rect;

	private Rect BoostDot2Rect;

	private Rect BoostDot3Rect;

	private Rect BoostDot4Rect;

	private Rect BoostDot5Rect;

	private Rect BoostDot6Rect;

	private Rect BoostBtnTexRect;

	public Text Coin;

	public Text LFCurrCoin;

	public Text LF_TotalCoin;

	private GameObject mainCamera;

	private CameraSmoothFollow cameraScript;

	private float StartTime;

	private bool CrashTimeNoted;

	private bool ShowDollarsPopup;

	private bool DrawDollarsLabel;

	private bool BonusShowed;

	private string DollarsToDisplay;

	/// <summary>
	/// DollarRect holds the centre start position, DollarRect2 is the label being animated, and
	/// DollarRect3 is the target 30% down the screen.
	/// </summary>
	private LTRect DollarRect;

	private LTRect DollarRect2;

	private LTRect DollarRect3;

	public AudioClip PickCoinAudio;

	/// <summary>
	/// Counts SetHUD calls, not frames. OnGUI runs once per GUI event, so the drain rate follows
	/// the event count.
	/// </summary>
	private int timeCount;

	private bool once = true;

	public virtual void Start()
	{
		w = Screen.width;
		h = Screen.height;
		target = GameObject.Find(GameControl.PlayerBike);
		SpeedMeterNeedle = Resources.Load("nidle") as Texture;
		SpeedMeter = Resources.Load("metter") as Texture;
		SpeedMeterBackground = SpeedMeter;
		// The boost panel is in the bottom-right corner and is sized from the width only. At
		// 1280x720 it is x 947.2, y 284.8, 320 by 358.4.
		BoostHudRect = new Rect(w - 0.26f * w, h - 0.34f * w, 0.25f * w, 0.28f * w);
		int hudWidth = (int)BoostHudRect.width;
		// The inner rects are relative to the panel because SetHUD draws them inside
		// GUI.BeginGroup(BoostHudRect).
		BoostLabelRect = new Rect(0.78f * hudWidth, hudWidth * 0.005f, 0.12f * hudWidth, 0.11f * hudWidth);
		BoostBtnTexRect = new Rect(0.72f * hudWidth, hudWidth * 0.12f, 0.2f * hudWidth, 0.85f * hudWidth);
		BoostBtnRect = new Rect(0.765f * hudWidth, 0.86f * hudWidth, 0.11f * hudWidth, 0.08f * hudWidth);
		// Dots stack upward in steps of 0.11 of the panel width, so dot 1 is lowest and dot 6
		// highest.
		BoostDot1Rect = new Rect(0.785f * hudWidth, 0.73f * hudWidth, 0.065f * hudWidth, 0.1f * hudWidth);
		BoostDot2Rect = new Rect(0.785f * hudWidth, 0.62f * hudWidth, 0.065f * hudWidth, 0.1f * hudWidth);
		BoostDot3Rect = new Rect(0.785f * hudWidth, 0.51f * hudWidth, 0.065f * hudWidth, 0.1f * hudWidth);
		BoostDot4Rect = new Rect(0.785f * hudWidth, 0.4f * hudWidth, 0.065f * hudWidth, 0.1f * hudWidth);
		BoostDot5Rect = new Rect(0.785f * hudWidth, 0.29f * hudWidth, 0.065f * hudWidth, 0.1f * hudWidth);
		BoostDot6Rect = new Rect(0.785f * hudWidth, 0.18f * hudWidth, 0.065f * hudWidth, 0.1f * hudWidth);
		BoostBtnTex = Resources.Load("Boost") as Texture;
		BoostBtnSelectedTex = Resources.Load("BoostSelected") as Texture;
		BoostDot1Tex = Resources.Load("BoostDot1") as Texture;
		SliderBG = Resources.Load("SliderBG") as Texture;
		mainCamera = GameObject.Find("Camera");
		cameraScript = (CameraSmoothFollow)mainCamera.transform.GetComponent("CameraSmoothFollow");
		DollarRect = new LTRect(0.5f * w, 0.5f * h, 0.2f * w, 0.1f * w);
		DollarRect2 = new LTRect(0.5f * w, 0.5f * h, 0.2f * w, 0.1f * w);
		DollarRect3 = new LTRect(0.5f * w, 0.3f * h, 0.2f * w, 0.1f * w);
	}

	public virtual void Update()
	{
		if (GameControl.GetInstance().isCrashed)
		{
			// While isCrashed is true, a new coroutine starts each frame and makes a single check,
			// so the dialog opens on the first frame whose check passes.
			StartCoroutine(BikeCrashed());
		}
		// This is the rigidbody speed truncated to an int. The HUD labels it Km/h without any
		// conversion.
		currentSpeed = (int)target.transform.rigidbody.velocity.magnitude;
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
			{
				// Touch y counts from the bottom and GUI y from the top, so y is flipped before
				// the hit test.
				Vector2 point = new Vector2(touch.position.x, Screen.height - touch.position.y);
				if (BoostHudRect.Contains(point))
				{
					GameControl.isBoosted = true;
				}
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				// A touch ending anywhere clears the boost. With several touches, the last one
				// processed wins.
				GameControl.isBoosted = false;
			}
		}
	}

	public virtual void AddDollars(int dollars)
	{
		GameControl.GetInstance().AddScore();
		GameControl.GetInstance().AddCoins(dollars);
		// The excess over 4 is dropped: a count of 3 plus a pickup of 2 reaches 5 and resets to 0,
		// adding one charge.
		DollarsCount += dollars;
		if (DollarsCount >= 4)
		{
			DollarsCount = 0;
			if (BoostBarsCount < 594)
			{
				BoostBarsCount++;
			}
			// Dots fill from 1 to 6, then wrap to 0 on the next charge while BoostBarsCount keeps
			// rising.
			if (BoostBars < 6)
			{
				BoostBars++;
			}
			else
			{
				BoostBars = 0;
			}
			if (BoostBarsCount > 6)
			{
				// The multiplier counts groups of six, rounded up, e.g. 13 charges gives "3x" and
				// 12 gives "2x".
				int multiplier = (BoostBarsCount + 5) / 6;
				BoostCountText = multiplier + "x";
			}
			else if (BoostBarsCount > 0 && BoostBarsCount <= 6)
			{
				BoostCountText = "1x";
			}
		}
		// OnGUI reads these flags and starts the popup tween on its next pass.
		DollarsToDisplay = "+" + dollars + "$";
		DrawDollarsLabel = true;
		ShowDollarsPopup = true;
		// Clearing this lets the next animation end check the score milestones again.
		BonusShowed = false;
		mainCamera.audio.PlayOneShot(PickCoinAudio);
	}

	public virtual IEnumerator BikeCrashed()
	{
		// The crash time is recorded only once and starts the 10-second timeout below.
		if (!CrashTimeNoted)
		{
			StartTime = Time.time;
			CrashTimeNoted = true;
		}
		// The first run only looks up the ragdoll for the selected bike. For any other bike name,
		// Ragdoll stays null and no dialog opens here.
		if (Ragdoll == null)
		{
			if (GameControl.PlayerBike == "HayabusaBike")
			{
				Ragdoll = GameObject.Find("HayabusaRagdoll(Clone)/bike_riding_char_Reference");
			}
			else if (GameControl.PlayerBike == "HayabusaBikeBlue")
			{
				Ragdoll = GameObject.Find("HayabusaFemaleRagdoll(Clone)/ridergirl_character_Reference");
			}
			else if (GameControl.PlayerBike == "HarleyVRodDef")
			{
				Ragdoll = GameObject.Find("OutlawBikerRagdoll(Clone)/outlawbiker_character_Reference");
			}
			else if (GameControl.PlayerBike == "HarleyVRodRed")
			{
				Ragdoll = GameObject.Find("OutlawHelmetRagdoll(Clone)/outlawbiker_character_Reference");
			}
		}
		else if (Ragdoll.transform.rigidbody.velocity.magnitude < 1)
		{
			// A ragdoll nearly at rest waits 2 seconds first. Because a coroutine starts every
			// frame, several of these can be waiting at once.
			yield return new WaitForSeconds(2);
			Time.timeScale = 0.5f;
			ShowDialog = true;
			AudioListener.pause = true;
		}
		else if (Ragdoll.transform.rigidbody.velocity.magnitude >= 1 && Time.time - StartTime > 10)
		{
			// A ragdoll still moving after 10 seconds ends the run without the delay.
			Time.timeScale = 0.5f;
			ShowDialog = true;
			AudioListener.pause = true;
		}
	}

	public virtual void DollarsAnimFinished()
	{
		// Runs when the alpha tween completes. A fresh copy of DollarRect puts the next popup back
		// at the centre.
		DollarRect2 = new LTRect(DollarRect.rect.x, DollarRect.rect.y, DollarRect.rect.width, DollarRect.rect.height);
		DrawDollarsLabel = false;
		// Bonuses fire only at exact scores of 20, 30, 50, 70 and 100. BonusDollars sets
		// BonusShowed, so its own popup ending does not award the bonus again.
		if (GameControl.score == 20 && !BonusShowed)
		{
			BonusDollars(10);
		}
		else if (GameControl.score == 30 && !BonusShowed)
		{
			BonusDollars(10);
		}
		else if (GameControl.score == 50 && !BonusShowed)
		{
			BonusDollars(20);
		}
		else if (GameControl.score == 70 && !BonusShowed)
		{
			BonusDollars(25);
		}
		else if (GameControl.score == 100 && !BonusShowed)
		{
			BonusDollars(50);
		}
	}

	public virtual void BonusDollars(int dollars)
	{
		BonusShowed = true;
		// Coins are added without AddScore, so the score milestone just hit stays the same.
		GameControl.GetInstance().AddCoins(dollars);
		DollarsToDisplay = "Bonus " + dollars + "$";
		DrawDollarsLabel = true;
		ShowDollarsPopup = true;
	}

	public virtual void OnGUI()
	{
		if (DrawDollarsLabel)
		{
			MainGUI.fontSize = 60;
			MainGUI.normal.textColor = new Color32(150, 189, 14, byte.MaxValue);
			GUI.Label(DollarRect2.rect, DollarsToDisplay, MainGUI);
			if (ShowDollarsPopup)
			{
				// The tweens start once per popup. The flag is cleared right after, so later
				// passes only draw the moving label.
				LeanTween.move(DollarRect2, new Vector2(DollarRect3.rect.x, DollarRect3.rect.y), 1f).setEase(LeanTweenType.easeOutQuad);
				LeanTween.alpha(DollarRect2, 0, 1f).setOnComplete(DollarsAnimFinished);
				ShowDollarsPopup = false;
			}
		}
		Color color = GUI.color;
		color.a = 1f;
		GUI.color = color;
		if (ShowDialog)
		{
			ShowHUD = false;
			int bestScore = 0;
			int score = GameControl.score;
			// With no stored best, the current score is written as the best, and bestScore stays 0.
			if (PlayerPrefs.HasKey(GameControl.BEST_SCORE_KEY))
			{
				bestScore = PlayerPrefs.GetInt(GameControl.BEST_SCORE_KEY);
			}
			else
			{
				PlayerPrefs.SetInt(GameControl.BEST_SCORE_KEY, GameControl.score);
				PlayerPrefs.Save();
			}
			MainDialog = true;
			if (MainDialog)
			{
				// A score above the stored best replaces it. On the first pass, the Save in the
				// once block writes it to disk.
				if (bestScore < score)
				{
					PlayerPrefs.SetInt(GameControl.BEST_SCORE_KEY, score);
				}
				if (once)
				{
					once = false;
					PlayerPrefs.SetInt("isLevelFailed", 1);
					PlayerPrefs.Save();
					SaveCoins();
				}
			}
		}
		// The HUD is drawn only while no result is showing and the stored isPaused flag is 0.
		if (ShowHUD && PlayerPrefs.GetInt("isPaused") == 0)
		{
			SetHUD();
		}
	}

	public virtual void SaveCoins()
	{
		// The run's coins are added to the stored total. LFCurrCoin then shows the run score, not
		// the coins.
		int totalCoins = GameControl.coins + PlayerPrefs.GetInt(GameControl.COINS_KEY);
		PlayerPrefs.SetInt(GameControl.COINS_KEY, totalCoins);
		PlayerPrefs.Save();
		LFCurrCoin.text = GameControl.score.ToString();
		LF_TotalCoin.text = totalCoins.ToString();
		print(GameControl.COINS_KEY);
	}

	public virtual void CameraBtn()
	{
		// Toggles between the default view (height 5) and a close view chosen per bike. A press
		// during a crash always restores the default.
		if (cameraScript.height == 5f && !GameControl.GetInstance().isCrashed)
		{
			if (GameControl.PlayerBike == "HayabusaBike" || GameControl.PlayerBike == "HayabusaBikeBlue")
			{
				cameraScript.height = 3.5f;
				cameraScript.distance = -0.5f;
			}
			else if (GameControl.PlayerBike == "HarleyVRodDef" || GameControl.PlayerBike == "HarleyVRodRed")
			{
				cameraScript.height = 3.2f;
				cameraScript.distance = -0.1f;
			}
			cameraScript.TransformPosZ = 50;
		}
		else
		{
			cameraScript.height = 5f;
			cameraScript.distance = 10f;
			cameraScript.TransformPosZ = 0;
		}
	}

	public virtual void SetHUD()
	{
		bool isBoosted = GameControl.isBoosted;
		Coin.text = GameControl.score.ToString();
		GUI.BeginGroup(BoostHudRect);
		MainGUI.normal.textColor = Color.white;
		MainGUI.fontSize = 30;
		GUI.Label(BoostLabelRect, BoostCountText, MainGUI);
		GUI.DrawTexture(BoostBtnTexRect, SliderBG);
		if (isBoosted)
		{
			GUI.DrawTexture(BoostBtnRect, BoostBtnSelectedTex);
			// Holding boost with no charges still shows the pressed button but leaves the speed
			// limits unchanged.
			if (BoostBarsCount > 0)
			{
				GameControl.SetSpeedLimits(0.5f);
			}
			timeCount++;
			if (timeCount >= 50)
			{
				timeCount = 0;
				// Each drain step removes one dot and one charge. With no dots and more than 6
				// charges, one charge refills all 6 dots: 13 charges become 12 with 6 dots.
				if (BoostBars > 0)
				{
					BoostBars--;
					BoostBarsCount--;
				}
				else if (BoostBars == 0 && BoostBarsCount > 6)
				{
					BoostBarsCount--;
					BoostBars = 6;
				}
				// For example, 7 charges give "2x", 6 give "1x" and 0 give "0x".
				if (BoostBarsCount > 6)
				{
					int multiplier = (BoostBarsCount + 5) / 6;
					BoostCountText = multiplier + "x";
				}
				else if (BoostBarsCount > 0 && BoostBarsCount <= 6)
				{
					BoostCountText = "1x";
				}
				else
				{
					BoostCountText = "0x";
				}
			}
		}
		else
		{
			GUI.DrawTexture(BoostBtnRect, BoostBtnTex);
		}
		// Lights BoostBars dots from the bottom up; 0 lights none.
		if (BoostBars == 1)
		{
			GUI.DrawTexture(BoostDot1Rect, BoostDot1Tex);
		}
		else if (BoostBars == 2)
		{
			GUI.DrawTexture(BoostDot1Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot2Rect, BoostDot1Tex);
		}
		else if (BoostBars == 3)
		{
			GUI.DrawTexture(BoostDot1Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot2Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot3Rect, BoostDot1Tex);
		}
		else if (BoostBars == 4)
		{
			GUI.DrawTexture(BoostDot1Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot2Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot3Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot4Rect, BoostDot1Tex);
		}
		else if (BoostBars == 5)
		{
			GUI.DrawTexture(BoostDot1Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot2Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot3Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot4Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot5Rect, BoostDot1Tex);
		}
		else if (BoostBars == 6)
		{
			GUI.DrawTexture(BoostDot1Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot2Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot3Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot4Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot5Rect, BoostDot1Tex);
			GUI.DrawTexture(BoostDot6Rect, BoostDot1Tex);
		}
		GUI.EndGroup();
		if (PlayerPrefs.GetInt("isPaused") == 0)
		{
			// The speedometer is placed 2% of the width from the left and 12% down, with fixed
			// pixel sizes inside it.
			GUI.BeginGroup(new Rect(0.02f * w, 0.12f * h, 250, 200));
			Rect rect = new Rect(0, 0, 200, 180);
			GUI.DrawTexture(rect, SpeedMeterBackground);
			MainGUI.fontSize = 22;
			MainGUI.normal.textColor = Color.black;
			GUI.Label(new Rect(72, 150, 100, 100), currentSpeed + " Km/h", MainGUI);
			Rect position = new Rect(94, 25, 16, 80);
			Vector2 pivotPoint = new Vector2(99.5f, 99.5f);
			// The needle turns 0.78 degrees per unit of speed from -140 about the dial centre, so
			// speed 0 gives -140 and 100 gives -62.
			GUIUtility.RotateAroundPivot(currentSpeed * 0.78f - 140f, pivotPoint);
			Matrix4x4 matrix = GUI.matrix;
			GUI.DrawTexture(position, SpeedMeterNeedle);
			GUI.matrix = matrix;
			GUI.EndGroup();
		}
	}
}
