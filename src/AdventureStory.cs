/*
 * On interaction, runs the base handling and then opens the story panel with the selected story
 * term.
 */
using UnityEngine;

public class AdventureStory : InteractiveObject
{
	[I2.Loc.TermsPopup("")]
	public string story;		//PopUp에서 보여질 스토리 내용

	public override void Interaction (PlayerController target)
	{
		base.Interaction(target);
		PanelUIManager.SharedInstance.ShowStoryPanel(story);
	}
}
