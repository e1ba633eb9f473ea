/*
 * Hides the controller's bg3 object, runs its Win handling, then deactivates this component's own
 * object.
 */
using UnityEngine;

public class WinEvent : MonoBehaviour {
    public GamePlayController gamePlayController;
    public void WinEventAnim()
    {
        gamePlayController.bg3.SetActive(false);
        gamePlayController.Win();
        gameObject.SetActive(false);
    }
}
