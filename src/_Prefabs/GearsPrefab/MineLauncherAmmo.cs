/// <summary>
/// Prices an ammo refill per missing round: for example, unit 5, max 20 and 12 held give 40.
/// </summary>
public class MineLauncherAmmo : BaseGear {
	public override int GetBuyPrice() {
		int unitCost = levelsProperties [currentLevel].upgradePrice;

		Player.StatusData charStatus = PlayersManager.instance.character1.currentStatus;

		int numToBuy = charStatus.maxMineLauncherAmmo - charStatus.mineLauncherAmmo;

		return unitCost * numToBuy;
	}
}
