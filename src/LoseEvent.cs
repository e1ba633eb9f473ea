/*
 * Hides the dim background, starts the lose flow, then deactivates its own object.
 */
using UnityEngine;

public class LoseEvent : MonoBehaviour {

    public GamePlayController gamePlayController;

    public void LoseEventAnim()
    {
        gamePlayController.bg3.SetActive(false);
        gamePlayController.Lose();
        gameObject.SetActive(false);
    }
}
