/*
 * Runs a five-star rating prompt: OnEnable plays the animator only while the saved "gorate" flag
 * is 0, ClickStars lights the chosen stars and reveals go, and GoRate acts on that count.
 */
using UnityEngine;

public class Rates : MonoBehaviour
{
    public GameObject[] stars;
    public GameObject go;
    private int numberStars;
    public GameObject tks;
    public Animator animtor;

    void OnEnable()
    {
        int rate = PlayerPrefs.GetInt("gorate", 0);

        if (rate == 0)
        {
            animtor.enabled = true;
        }
        else
        {
            animtor.enabled = false;
        }
    }
    public void ClickStars(int number)
    {
        animtor.enabled = false;

        // Lights stars 0 to number-1, so choosing 3 turns stars 0–2 on and 3–4 off.
        for (int i = 0; i < 5; i++)
        {
            if (i < number)
            {
                stars[i].SetActive(true);
            }
            else
            {
                stars[i].SetActive(false);
            }
        }

        go.SetActive(true);
        numberStars = number;

    }
    public void GoRate()
    {

        // Only a five-star choice saves the flag, which keeps the animator off on later enables,
        // and opens the store page; tks shows for two seconds either way.
        if (numberStars > 4)
        {
            PlayerPrefs.SetInt("gorate", 1);
            PlayerPrefs.Save();
            Application.OpenURL("market://details?id=" + Application.identifier);
        }

        tks.SetActive(true);
        LeanTween.delayedCall(2f, () =>
        {
            tks.SetActive(false);
        });
    }
}
