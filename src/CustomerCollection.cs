/*
 * Builds a static dictionary from CustomerConfigId to a CustomerConfig when the component wakes;
 * each CustomerConfig holds a sprite name, a multiplier, an appear chance and an unlock day. Other
 * code reads customerConfigs directly, so it is null until Awake has run, and each Awake replaces
 * it with a fresh dictionary. The sprite name later becomes part of a resource path in
 * CustomerConfig.sprite, so each name must match an asset in that folder.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomerCollection : MonoBehaviour {
	
	/// <summary>
	/// Each CustomerConfigId can be added once; Add throws ArgumentException on a repeated key.
	/// </summary>
	public static Dictionary<CustomerConfigId, CustomerConfig> customerConfigs;

	void Awake() {
		customerConfigs = new Dictionary<CustomerConfigId, CustomerConfig>();
		// The arguments are sprite name, multiplier, appear chance and unlock day, e.g.
		// CasualGirl2 gets multiplier 2, chance 0.75 and unlock day 9. The chances are per entry
		// and are not scaled to one total: the nineteen 0.75 rows alone sum to 14.25.
		customerConfigs.Add (CustomerConfigId.CasualGuy, new CustomerConfig("casual_guy", 2, 0.75f, 0)); //1
		customerConfigs.Add (CustomerConfigId.CasualGirl, new CustomerConfig("casual_girl", 2, 0.75f, 0)); //2
		customerConfigs.Add (CustomerConfigId.CasualGuy2, new CustomerConfig("casual_guy_2", 2, 0.75f, 0)); //3
		customerConfigs.Add (CustomerConfigId.CasualGirl2, new CustomerConfig("casual_girl_2", 2, 0.75f, 9)); //4
		customerConfigs.Add (CustomerConfigId.SchoolBoy, new CustomerConfig("school_boy", 2, 0.75f, 0)); //5
		customerConfigs.Add (CustomerConfigId.SchoolBoy2, new CustomerConfig("school_boy_2", 2, 0.75f, 39)); //6
		customerConfigs.Add (CustomerConfigId.SchoolGirl, new CustomerConfig("school_girl", 2, 0.75f, 0)); //7
		customerConfigs.Add (CustomerConfigId.SchoolGirl2, new CustomerConfig("school_girl_2", 2, 0.75f, 79)); //8
		customerConfigs.Add (CustomerConfigId.SchoolGirl3, new CustomerConfig("school_girl_3", 2, 0.75f, 64)); //9
		customerConfigs.Add (CustomerConfigId.SalaryMan, new CustomerConfig("salary_man", 2, 0.75f, 19));	//10
		customerConfigs.Add (CustomerConfigId.OfficeLady, new CustomerConfig("office_lady", 2, 0.75f, 23));	//11
		customerConfigs.Add (CustomerConfigId.BusinessMan, new CustomerConfig("business_man", 2, 0.75f, 69));	//12
		customerConfigs.Add (CustomerConfigId.BusinessWoman, new CustomerConfig("business_woman", 2, 0.75f, 73)); //13
		customerConfigs.Add (CustomerConfigId.SportyGuy, new CustomerConfig("sporty_guy", 2, 0.75f, 29)); //14
		customerConfigs.Add (CustomerConfigId.SportyGirl, new CustomerConfig("sporty_girl", 2, 0.75f, 33)); //15
		customerConfigs.Add (CustomerConfigId.ClubberGuy, new CustomerConfig("clubber_guy", 2, 0.75f, 89)); //16
		customerConfigs.Add (CustomerConfigId.ClubberGirl, new CustomerConfig("clubber_girl", 2, 0.75f, 93)); //17
		customerConfigs.Add (CustomerConfigId.YukataGuy, new CustomerConfig("yukata_guy", 2, 0.75f, 99)); //18
		customerConfigs.Add (CustomerConfigId.YukataGirl, new CustomerConfig("yukata_girl", 2, 0.75f, 99)); //19
		// Rows from here on use multiplier 3 and a lower chance: 0.2 for this group, then 0.05 for
		// the group after it.
		customerConfigs.Add (CustomerConfigId.MayorMochi, new CustomerConfig("mayor_mochi", 3, 0.2f, 0)); //mayor
		customerConfigs.Add (CustomerConfigId.Idol, new CustomerConfig("idol", 3, 0.2f, 13)); //mayor
		customerConfigs.Add (CustomerConfigId.Cat, new CustomerConfig("cat", 3, 0.2f, 49)); //mayor
		customerConfigs.Add (CustomerConfigId.Namie, new CustomerConfig("namie", 3, 0.2f, 59)); //mayor
		customerConfigs.Add (CustomerConfigId.Seira, new CustomerConfig("seira", 3, 0.2f, 27)); //mayor
		customerConfigs.Add (CustomerConfigId.SuperSentai, new CustomerConfig("super_sentai", 3, 0.05f, 17)); //special
		customerConfigs.Add (CustomerConfigId.StarSailor, new CustomerConfig("star_sailor", 3, 0.05f, 44)); //special
		customerConfigs.Add (CustomerConfigId.Diver, new CustomerConfig("diver", 3, 0.05f, 54)); //special
		customerConfigs.Add (CustomerConfigId.Kappa, new CustomerConfig("kappa", 3, 0.05f, 37)); //special
		customerConfigs.Add (CustomerConfigId.Vampire, new CustomerConfig("vampire", 3, 0.05f, 77)); //special
		customerConfigs.Add (CustomerConfigId.Vampire2, new CustomerConfig("vampire_2", 3, 0.05f, 97)); //special
	}
	
}
