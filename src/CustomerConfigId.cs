/// <summary>
/// Customer ids: Empty is -1, the value customer goals carry for any customer; the others count up
/// from 1 in the order of CustomerCollection.
/// </summary>
public enum CustomerConfigId
{
	Empty = -1,
	CasualGuy = 1,
	CasualGirl,
	CasualGuy2,
	CasualGirl2,
	SchoolBoy,
	SchoolBoy2,
	SchoolGirl,
	SchoolGirl2,
	SchoolGirl3,
	SalaryMan,
	OfficeLady,
	BusinessMan,
	BusinessWoman,
	SportyGuy,
	SportyGirl,
	ClubberGuy,
	ClubberGirl,
	YukataGuy,
	YukataGirl,
	MayorMochi,
	Idol,
	Cat,
	Namie,
	Seira,
	SuperSentai,
	StarSailor,
	Diver,
	Kappa,
	Vampire,
	Vampire2
}
