/*
 * Grants the named achievement through GameController on AchievementCheck, as one progress step
 * when isProgress is set, otherwise outright.
 */
using UnityEngine;

public class AchievementDead : MonoBehaviour
{
	public void AchievementCheck()
	{
		if (this.isProgress)
		{
			GameController.SharedInstance.MakeAchievementProgress(this.achievement, 1U);
		}
		else
		{
			GameController.SharedInstance.MakeAchievement(this.achievement);
		}
	}

	public string achievement;

	public bool isProgress;
}
