/*
 * Drives the home screen, the level list and the hint and ad flow around each round. StartBT
 * slides the level list in and builds its buttons over several frames. A level button sets the
 * static levelNumber, and LevelButton swaps Home for Game, which starts the round in
 * GamePlayController. After a round, Nextplay or Replay restarts play, and MainButton or Main2
 * returns home. Magnifier hints are an int stored in PlayerPrefs under "magnifier": UseMag spends
 * them and a fully watched rewarded video adds one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AllPanel : MonoBehaviour {

	public GameObject Main_BT, All_Levels;
	/// <summary>
	/// Levels per picture set; with three sets and this value of 100, global level numbers run from
	/// 1 to 300.
	/// </summary>
	public static int levels = 100;
	public Transform[] transformLevels;
	public GameObject levelpref;
	public Sprite stars, bstars;
	public GameObject Home , Game;
	public Transform gameTranform;
	/// <summary>
	/// One-based global level to play; LevelInfos.Click sets it, _NextPlay advances it, and
	/// GamePlayController reads it to pick its images.
	/// </summary>
	public static int levelNumber;
	public Text counts, score;
	public GamePlayController gameplaycontroller;
	public AdmobControl admobControl;
	public SoundControl soundControl;
	bool isSetLevelPanel;
	public Text[] magTexts;
	public GameObject magPanel;
	public Text completion;
    [HideInInspector]
    public int levelCount;

    public RectTransform bottom, buttons;
    public RectTransform completionPanel;
    public ScrollRect scrollLevels;
    
	void Start () 
	{
		int magnifiers = PlayerPrefs.GetInt ("magnifier");
		foreach (Text txt in magTexts)
		{
			txt.text = "" + magnifiers;
		}

		Main_BT.SetActive (true);
		All_Levels.SetActive (false);

        completionPanel.gameObject.SetActive(false);

		chosenNumber = 0;
		// Set 0 is chosen by default, but its container stays hidden until AnimLevelsHome has
		// finished scaling the list in.
		transformLevels [chosenNumber].gameObject.SetActive (false);

		admobControl.RequestBanner ();
		admobControl.RequestInterstitial ();

        levelCount = PlayerPrefs.GetInt("LevelCount", 0);
        // Integer percent of 300 levels; for example, 45 completed levels gives 4500 / 300 = 15%.
        completion.text = "Completion: " + levelCount * 100 / 300 + "%";
    }

    void AnimBottomHome()
    {
        bottom.anchoredPosition = new Vector2(0f, -85f);

        LeanTween.move(bottom, Vector3.zero, 0.35f);
    }

    public void ShowRewardedVideo()
    {
        // Tries the rewardedVideo placement first, then video; if neither is ready nothing is
        // shown and no reward follows.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else if (Advertisement.IsReady("video"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("video", options);
        }
    }

    void RewardedMag()
    {
        int mags = PlayerPrefs.GetInt("magnifier");

        mags += 1;

        PlayerPrefs.SetInt("magnifier", mags);
        PlayerPrefs.Save();

        foreach (Text txt in magTexts)
        {
            txt.text = "" + mags;
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        // Only a finished video grants a magnifier; skipped or failed ones just log.
        if (result == ShowResult.Finished)
        {
            RewardedMag();
            Debug.Log("Video completed - Offer a reward to the player");

        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }

    public void ShowMagnifierAds()
	{
        admobControl.HideBanner();
        magPanel.SetActive (true);
	}

	public void HideMagnifierAds()
	{
        magPanel.SetActive(false);
        // The banner comes back only during a round whose result buttons are not showing.
        if(Game.activeSelf)
        {
            if(!gameplaycontroller.buttons.activeSelf)
            {
                admobControl.ShowBanner();
            }
            
        }
	}

	public void UseMag()
	{
		int mags = PlayerPrefs.GetInt ("magnifier");
		if (mags > 0)
		{
			// A hint finds nothing while the round isn't running, so none is spent then.
			if (!gameplaycontroller.isStart)
				return;
			mags--;
			PlayerPrefs.SetInt ("magnifier", mags);
			PlayerPrefs.Save ();

			foreach (Text txt in magTexts)
			{
				txt.text = "" + mags;
			}

			// Spends the hint on the first clickable button among the first five in btn; Check
			// disables it and its twin in btn3, so the next hint moves on.
			for(int i = 0; i < 5; i++)
			{
				if(gameplaycontroller.btn[i].interactable)
				{
					gameplaycontroller.Check (gameplaycontroller.btn [i]);
					break;
				}
			}
		} else {
			// With no hints left, the panel offering a rewarded video opens instead.
			ShowMagnifierAds ();
		}
	}

	void AnimLevelsHome()
	{
        // The completion panel starts off-screen at 420 and slides to 191.2 while the list grows
        // from zero height.
        completionPanel.anchoredPosition = new Vector2(0f, 420f);
		RectTransform all = All_Levels.GetComponent<RectTransform> ();
		all.localScale = new Vector3 (1, 0, 1);


        completionPanel.gameObject.SetActive(true);
        All_Levels.SetActive (true);

        LeanTween.move(completionPanel, new Vector2(0f, 191.2f), 0.55f);
        LeanTween.scaleY(All_Levels, 1f, 0.55f).setOnComplete(() => {
            transformLevels[chosenNumber].gameObject.SetActive (true);	
        });
	}

	void AnimHideHome()
	{
        // Home is swapped for Game only after the panel has slid out; activating Game runs
        // GamePlayController.OnEnable, which starts the round for levelNumber.
        LeanTween.move(completionPanel, new Vector2(0f, 420f), 0.55f).setOnComplete(() => {
            completionPanel.gameObject.SetActive(false);
            Game.SetActive(true);
            Home.SetActive(false);
            
        });

        transformLevels[chosenNumber].gameObject.SetActive (false);
		LeanTween.scaleY (All_Levels, 0.0f, 0.55f).setOnComplete (() => {
			All_Levels.SetActive (false);
			
		});

        LeanTween.moveY(bottom, -85f, 0.55f);
    }

	public void StartBT()
	{
		soundControl.ClickSound ();
		Main_BT.SetActive (false);
		AnimLevelsHome ();
		StartCoroutine (LoadLevels ());
	}

	IEnumerator LoadLevels()
	{
		if (isSetLevelPanel == false) 
		{
			for (int i = 0; i < 3; i++)
			{
				for(int j = 0; j < levels; j++)
				{
					// One button per level for each of the three sets, yielding after each; set
					// index 1 with j = 4 gives level 105 and loads Images2/5_1.
					GameObject obj = Instantiate (levelpref, transformLevels [i]);
					obj.name = "level" + (i * levels + j + 1);

					LevelInfos _infos = obj.GetComponent<LevelInfos>();
					_infos.allpanel = this;
					Texture imageLevel = Resources.Load ("Images" + (i + 1) + "/" + (j + 1) + "_1") as Texture;
					_infos.SetInfosLevel (imageLevel, i * levels + j + 1, this);
					yield return null;
				}
			}
			isSetLevelPanel = true;
		}

		yield return null;
	}

    int chosenNumber;
	public void ChosenLevels(int number)
	{
		// Shows only the container of the given set and points the scroll view at it; a number
		// outside 0 to 2 hides all three and leaves chosenNumber unchanged.
		for (int i = 0; i < 3; i++) 
		{
			if (i == number) 
			{
                scrollLevels.content = transformLevels[i].GetComponent<RectTransform>();
				transformLevels [i].gameObject.SetActive (true);
				chosenNumber = number;
			} 
			else 
			{
				transformLevels [i].gameObject.SetActive (false);
			}
		}
	}

	public void Rate()
	{
		soundControl.ClickSound ();
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
	}
	public void MoreGame()
	{
		soundControl.ClickSound ();
		Application.OpenURL ("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
	}
	public void LevelButton()
	{
		AnimHideHome ();
	}

	public void SetCountsScore(int _number, int _score)
	{
		counts.text = "Count: " + _number;
		score.text = "Score: " + _score;
	}

	public void Replay()
	{
        gameplaycontroller.DestroyEffects();
        gameplaycontroller._SetData();
    }
	public void Nextplay()
	{
		soundControl.ClickSound ();
		StartCoroutine (_NextPlay ());
	}

	/// <summary>
	/// After the half-second wait, a win loads the next level, except level 300, which replays; a
	/// loss restarts the same level.
	/// </summary>
	IEnumerator _NextPlay()
	{
		yield return new WaitForSeconds (0.5f);
		if (gameplaycontroller.state == "win")
		{
			if (levelNumber < 300)
			{
				levelNumber++;
				gameplaycontroller._SetData ();
			}
			else
			{
				gameplaycontroller._SetData ();
			}
		}
		else
		{
			Replay ();
		}
		gameplaycontroller.DestroyEffects();
		admobControl.InadsClean ();
		admobControl.RequestInterstitial ();
	}

	public void Main2()
	{
        soundControl.ClickSound();
        // Shows an interstitial before going home; MainButton goes home without one.
        admobControl.ShowInads();
        StartCoroutine (_Main ());
	}

	public void MainButton()
	{
		soundControl.ClickSound ();
		StartCoroutine (_Main ());
	}

    /// <summary>
    /// Brings Home back with the list and bottom bar animating in, and refreshes the completion
    /// text, since a win may have raised levelCount.
    /// </summary>
    IEnumerator _Main()
    {
        yield return new WaitForSeconds(0.5f);

        Home.SetActive(true);
        AnimLevelsHome();
        AnimBottomHome();
        Game.SetActive(false);

        gameplaycontroller.DestroyEffects();
        admobControl.InadsClean ();
		admobControl.RequestInterstitial ();
        completion.text = "Completion: " + levelCount * 100 / 300 + "%";
    }
}
