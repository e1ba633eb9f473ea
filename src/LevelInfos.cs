/*
 * One level button in the list: it shows the level's picture, number and earned stars, and starts
 * that level when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelInfos : MonoBehaviour {
    public Image[] stars;
    public RawImage _image;
    public Text _text;
    public AllPanel allpanel;
    int level;

    void OnEnable()
    {
        // allpanel is still unset when the button is first instantiated, so stars refresh only on
        // later activations, such as returning to the list after a win.
        if(allpanel != null)
        {
            SetStars();
        }
    }

    public void SetInfosLevel(Texture _imageLevel, int _level, AllPanel _allpanel)
    {
        allpanel = _allpanel;
        _image.texture = _imageLevel;
        level = _level;
        _text.text = "Level " + _level;
        SetStars();
    }

    public int GetLevel()
    {
        return level;
    }

    void SetStars()
    {
        int count = PlayerPrefs.GetInt("level" + level);
        for(int i = 0; i < 3; i++){
            if(i < count)
            {
                stars[i].sprite = allpanel.stars;
            } 
            else
            {
                stars[i].sprite = allpanel.bstars;
            }
        }
    }

    public void Click()
    {
        allpanel.soundControl.ClickSound();
        // levelNumber is set before LevelButton so the round it starts loads this level.
        AllPanel.levelNumber = level;
        allpanel.LevelButton();
    }
}
