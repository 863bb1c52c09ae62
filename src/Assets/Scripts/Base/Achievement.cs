using UnityEngine;

// Va en enemigos, cupones y plantas: al morir / recogerse / romperse avisa de su logro (un paso en los progresivos)
public class Achievement : MonoBehaviour
{
	public AchievementsManager.eAchievementID achievementID;

	public void SendAchievement()
	{
		AchievementsManager.instance.NotifyAchievement(achievementID);
	}
}
