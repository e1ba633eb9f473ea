/*
 * Runs one round for AllPanel.levelNumber. SetData resets the board, loads the _1 picture into the
 * first two images and the _2 picture into the third, and plays the intro text. Only after the
 * intro does it set isStart, which gates both the 120-second countdown in Update and Check. Each
 * find disables a button in btn and its partner at the same index in btn3. Five finds, or time
 * running out with at least three, lead to AnimWin; fewer than three lead to AnimLose. Win and
 * Lose show an interstitial and then the result screen, and set state for AllPanel._NextPlay.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayController : MonoBehaviour {

	public AllPanel allPanel;
	public RawImage[] _image;
	int count = 0, score = 0;
	public List<Button> btn, btn3; 
	public ReadJson readjson;
	public Text countTime;
	public GameObject startText;
	[HideInInspector]
	public bool isStart = false;
	float timeLeft = 0f;
	public GameObject win, lose, buttons;
	public Image[] stars;
	public GameObject gamePanel;
	public Image Bg;

	[HideInInspector]
	public string state;

	/////Effect
	public GameObject effect;
	/// <summary>
	/// Holds every effect spawned by Effect so that DestroyEffects can remove them on restart or
	/// when leaving the round.
	/// </summary>
	List<GameObject> effects;
	public Color[] c;

    public Camera mainCamera;

    public GameObject animWin, animLose;
    public Rates rates;
    public RawImage nextLevel;
    public GameObject bg3;
    void Awake()
	{
		effects = new List<GameObject>();
	}

	void OnEnable()
	{
		// Every activation of the game panel starts a fresh round.
		_SetData ();
	}

	public void _SetData()
	{
        StartCoroutine (SetData ());
        allPanel.admobControl.ShowBanner();
    }

	IEnumerator SetData()
	{
        mainCamera.backgroundColor = c[UnityEngine.Random.Range(0, c.Length)];
		foreach (Image img in stars)
			img.sprite = allPanel.bstars;

		win.SetActive (false);
		lose.SetActive (false);
		buttons.SetActive (false);

        nextLevel.gameObject.SetActive(false);
        rates.gameObject.SetActive(false);

        count = 0;
		score = 0;
		timeLeft = 120f;
		countTime.text = "" + 120;
		isStart = false;
		Bg.color = new Color (1f, 1f, 1f, 0.81f);
		gamePanel.SetActive (true);

        // Maps the global level to a set and a picture; level 150 gives set 149 / 100 + 1 = 2 and
        // picture 50, while level 200 gives picture 0, which becomes 100.
        int setNumber = (AllPanel.levelNumber-1) / AllPanel.levels + 1;
        int pictureNumber = AllPanel.levelNumber % AllPanel.levels;
        if(pictureNumber == 0)
        {
            pictureNumber = AllPanel.levels;
        } 

		for(int i = 0; i < 3; i++)
		{
			if(i < 2)
				_image[i].texture = Resources.Load ("Images" + setNumber + "/" + pictureNumber + "_1") as Texture;
			else
                _image[i].texture = Resources.Load ("Images" + setNumber + "/" + pictureNumber + "_2") as Texture;

		}
		allPanel.SetCountsScore (0, 0);
		readjson.GetKeys ();
		yield return new WaitForSeconds (0f);
        startText.SetActive (true);
        RectTransform starttxt = startText.GetComponent<RectTransform>();

        // The start text swings to the centre, holds for two seconds, leaves to the right and is
        // parked at -356 for next time; only then do the timer and taps count.
        LeanTween.move(starttxt, Vector3.zero, 1f).setEase(LeanTweenType.easeInOutBack);
        yield return new WaitForSeconds(2f);
        LeanTween.move(starttxt, new Vector3(356f, 0f, 0f), 1f).setEase(LeanTweenType.easeInOutBack).setOnComplete(()=> {
            starttxt.anchoredPosition = new Vector3(-356f, 0f);
            startText.SetActive(false);
            isStart = true;
            LeanTween.cancel(startText);
        });
    }

	private void Update()
	{
		if (isStart)
		{
			if (timeLeft > 0f)
			{
				timeLeft -= Time.deltaTime;
				countTime.text = "" + (int)timeLeft;
			}
			else
			{
				isStart = false;
				timeLeft = 0;
				// At time-out, three or four finds still win and fewer lose.
				if (count < 3)
				{
					AnimLose();
				}
				else
				{
					AnimWin();
				}
			}

			// Escape goes home only during a running round and not while the hint panel is open.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (allPanel.magPanel.activeSelf == false)
				{
					allPanel.Main2();
				}
			}
		}
	}

	public void AnimWin()
	{
        // The guard means repeated calls play the win animation and sound only once.
        if (!animWin.activeSelf)
        {
            bg3.SetActive(true);
            allPanel.soundControl.WinSound();
            animWin.SetActive(true);
        }
	}

	public void AnimLose()
	{
        if (!animLose.activeSelf)
        {
            bg3.SetActive(true);
            animLose.SetActive(true);
        }
	}

	public void Lose()
	{
		allPanel.admobControl.ShowInads ();
		StartCoroutine (_Lose ());
	}

	IEnumerator _Lose()
	{
		yield return new WaitForSeconds (0.5f);
        int setNumber = (AllPanel.levelNumber - 1) / AllPanel.levels + 1;
        int pictureNumber = AllPanel.levelNumber % AllPanel.levels;
        if (pictureNumber == 0)
        {
            pictureNumber = AllPanel.levels;
        }
        nextLevel.texture = Resources.Load("Images" + setNumber + "/" + pictureNumber + "_1") as Texture;
        nextLevel.gameObject.SetActive(true);
        Bg.color = new Color (1f, 1f, 1f, 1f);
		gamePanel.SetActive (false);
		lose.SetActive (true);
		buttons.transform.GetChild (0).GetComponentInChildren<Text> ().text = "Replay";
		buttons.SetActive (true);
        rates.gameObject.SetActive(false);
        state = "lose";
	}

	public void Win()
	{
		allPanel.admobControl.ShowInads ();
		StartCoroutine (_Win ());
	}

	IEnumerator _Win()
	{
		yield return new WaitForSeconds (0.5f);
        // Picks the next level's picture for the preview: level 57 gives set 1, picture 58; level
        // 100 gives set 2, picture 1; level 300 gives set 4, which is clamped to set 3, picture
        // 100.
        int setNumber = AllPanel.levelNumber / AllPanel.levels + 1;
        int pictureNumber = (AllPanel.levelNumber + 1) % AllPanel.levels; // 1 - 100
        if (pictureNumber == 0)
        {
            pictureNumber = AllPanel.levels;
        }
        if(setNumber > 3)
        {
            setNumber = 3;
            pictureNumber = AllPanel.levels;
        }
        nextLevel.texture = Resources.Load("Images" + setNumber + "/" + pictureNumber + "_1") as Texture;
        nextLevel.gameObject.SetActive(true);
        //save game win

        int currentStars = PlayerPrefs.GetInt("level" + AllPanel.levelNumber);
        
        // A first win on this level, with no stars saved yet, raises the completion count.
        if (currentStars < 1)
        {
            allPanel.levelCount++;
            PlayerPrefs.SetInt("LevelCount", allPanel.levelCount);
            PlayerPrefs.Save();
        }

        // Stars are finds minus two, so 3, 4 or 5 finds give 1, 2 or 3 stars; only a better result
        // overwrites the saved one.
        if (currentStars < count - 2)
        {
            PlayerPrefs.SetInt("level" + AllPanel.levelNumber, count - 2);
            PlayerPrefs.Save();
        }
        
        

        for (int i = 0; i < 3; i++)
        {
            if (i < count - 2)
            {
                stars[i].sprite = allPanel.stars;
            } 
            else
            {
                stars[i].sprite = allPanel.bstars;
            }
        }
        
        Bg.color = new Color (1f, 1f, 1f, 1f);
		gamePanel.SetActive (false);
		win.SetActive (true);
		buttons.transform.GetChild (0).GetComponentInChildren<Text> ().text = "Next";
		buttons.SetActive (true);
        rates.go.SetActive(false);
        rates.gameObject.SetActive(true);
        state = "win";
	}

	public void DestroyEffects()
	{
		if (effects != null)
		foreach(GameObject ob in effects)
		{
			if (ob != null) {
				Destroy (ob);
			}
		}
	}

    public void Check(Button obj)
    {
        if (isStart)
        {
            // The fifth find plays no correct sound, because AnimWin plays the win sound.
            if (count < 4)
            {
                allPanel.soundControl.CorrectSound();
            }

            obj.interactable = false;
            Effect(obj.transform);

            // Whichever side was tapped, the button at the same index in the other list is
            // disabled too, so each difference counts once.
            if (btn.Contains(obj))
            {
                int i = btn.IndexOf(obj);
                Effect(btn3[i].transform);
                btn3[i].interactable = false;
            }
            else
            {
                int i = btn3.IndexOf(obj);
                Effect(btn[i].transform);
                btn[i].interactable = false;
            }
            count++;
            // Adds 100 times the running count, so five finds total 100+200+300+400+500 = 1500.
            score += count * 100;
            allPanel.SetCountsScore(count, score);
            if (count == 5)
            {
                AnimWin();
                isStart = false;
            }
        }
    }

    void Effect(Transform parent)
	{
		// Each effect is parented to the button, pops to 0.45 scale, then settles at 0.25.
		GameObject go = Instantiate (effect, Vector3.zero, Quaternion.identity, parent);
		go.transform.localPosition = Vector3.zero;
		effects.Add (go);
		LeanTween.scale (go, Vector3.one * 0.45f, 0.25f).setOnComplete (()=>{
			LeanTween.scale (go, Vector3.one * 0.25f, 0.25f);
		});
	}
}
