/// <summary>
/// A hired staff member: how many copies the player has and whether it is equipped
/// (GachaEquippedStatus).
/// </summary>
public class PlayerGacha {
	public int count;
	public int status;

	public PlayerGacha(int count, int status) {
		this.count = count;
		this.status = status;
	}

	public void Equip() {
		status = GachaEquippedStatus.Equipped;
	}

	public void Unequip() {
		status = GachaEquippedStatus.Unequipped;
	}
}
