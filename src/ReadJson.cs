/*
 * Loads the current level's JSON from Resources and places the gameplay buttons at the positions
 * it lists, enabling one btn/btn3 pair per entry in order.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class ReadJson : MonoBehaviour
{
    public GamePlayController gameplaycontroller;

    public void GetKeys()
    {
        // With levels 20 and levelNumber 45, set is 44/20+1 = 3 and picture is 45%20 = 5;
        // levelNumber 40 gives set 2 and, since the remainder is 0, picture 20.
        int setNumber = ((AllPanel.levelNumber - 1) / AllPanel.levels) + 1;
        int pictureNumber = (AllPanel.levelNumber % AllPanel.levels != 0) ? (AllPanel.levelNumber % AllPanel.levels) : AllPanel.levels;

        Debug.Log("number1_" + setNumber + "___number2_" + pictureNumber);

        string url = "Jsons" + setNumber + "/level" + pictureNumber;

        TextAsset jsonFile = Resources.Load(url) as TextAsset;

        JSONNode json = JSON.Parse(jsonFile.text);

        int t = 0;

        foreach (var item in json["data"]["objects"].AsObject)
        {
            string key = item.Key;
            // ToString keeps the JSON quotes, so they are stripped before Index splits the "x_y"
            // text.
            string value = item.Value.ToString().Replace("\"", string.Empty);

            Index index = new Index(key, value);

            gameplaycontroller.btn[t].interactable = true;
            gameplaycontroller.btn3[t].interactable = true;
            gameplaycontroller.btn[t].GetComponent<RectTransform>().localPosition = index.GetPos();
            gameplaycontroller.btn3[t].GetComponent<RectTransform>().localPosition = index.GetPos();

            t++;
        }
    }
}
