/*
 * Selectable character: mouse hover and clicks raise MouseEnter and MouseDown with this pick's
 * index for a listener to handle. Highlight and CancelHighlight switch the Spine animation, the
 * info panel and the outline.
 */
using UnityEngine;
using cakeslice;
using Spine.Unity;
using Rewired;
using System;

public class CharacterPick : MonoBehaviour
{
	public event Action<int> MouseDown;
	public event Action<int> MouseEnter;

	public int index;
	public Animator infoUI;

	public Outline outline;
	public GameObject npc;

	SkeletonAnimation spine;
	
	void Start()
	{
		spine = GetComponent<SkeletonAnimation>();
		infoUI.gameObject.SetActive(false);
	}

	public void Highlight(int playerIndex)
	{
		spine.state.SetAnimation(0, "select_idle", true);
		infoUI.gameObject.SetActive(true);
		outline.enabled = true;
		// The outline's color value is set to the player's index.
		outline.color = playerIndex;
	}

	public void CancelHighlight()
	{
		spine.state.SetAnimation(0, "rest", true);
		infoUI.gameObject.SetActive(false);
		outline.enabled = false;
	}

	void OnMouseEnter()
	{
		MouseEnter(index);
	}

	void OnMouseDown()
	{
		MouseDown(index);
	}
}
