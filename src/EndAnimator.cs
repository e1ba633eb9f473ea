/*
 * Stops the linked Animator, leaving it at its current pose.
 */
using UnityEngine;

public class EndAnimator : MonoBehaviour {

	public Animator anitor;

	public void EndAnitor()
	{
		anitor.enabled = false;
	}
}
