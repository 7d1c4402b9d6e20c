/*
 * Builds the table of hireable characters in Awake and draws random hires from it. Awake fills
 * gachaConfigs with one GachaConfig per id, holding a name key, sprite name, rarity from 1 to 5,
 * move, zeny and time bonuses, and a canGacha flag. It then sets a screen offset for one entry,
 * writes gachaConfigIds as a fixed ordering, and sorts every canGacha entry into
 * rarityGachaConfigIds by rarity. RegularHire and SpecialHire pick a rarity bucket with a weighted
 * roll and then a uniform member of that bucket. They rely on Awake having run and on each bucket
 * they can pick being non-empty.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GachaCollection : MonoBehaviour {
    /// <summary>
    /// Holds all 66 characters, including the ones hires can never return.
    /// </summary>
    public static Dictionary<GachaConfigId, GachaConfig> gachaConfigs;
    /// <summary>
    /// A hand-written list rather than one built from the dictionary. It names all 66 ids in
    /// ascending rarity, with the canGacha-false entries placed among their rarity peers.
    /// </summary>
    public static List<GachaConfigId> gachaConfigIds;
    /// <summary>
    /// Index i holds the canGacha ids of rarity i + 1. With the table below, the five buckets hold
    /// 6, 8, 17, 12 and 8 ids.
    /// </summary>
    public static List<List<GachaConfigId>> rarityGachaConfigIds;

    private void Awake() {
        gachaConfigs = new Dictionary<GachaConfigId, GachaConfig>();
        // Arguments in order: language key for the name, sprite name, rarity, moveBonus,
        // zenyBonus, timeBonus, canGacha.
        gachaConfigs.Add(GachaConfigId.PartTimer, new GachaConfig("PART_TIMER", "char0001", 1, 0, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.PartTimeGirl, new GachaConfig("PART_TIMER_GIRL", "char0002", 1, 0, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.MaleStudent, new GachaConfig("MALE_STUDENT", "char0003", 1, 0, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.FemaleStudent, new GachaConfig("FEMALE_STUDENT", "char0004", 1, 0, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.TempStaff, new GachaConfig("TEMP_STAFF", "char0005", 1, 0, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.TempFemaleStaff, new GachaConfig("TEMP_FEMALE_STAFF", "char0006", 1, 0, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.Kendoka, new GachaConfig("KENDOKA", "char0007", 2, 2, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.BaseballPlayer, new GachaConfig("BASEBALL_PLAYER", "char0008", 2, 2, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.KonbiniEmployeeM, new GachaConfig("247_EMPLOYEE_M", "char0009", 2, 0, 0, 5, true));
        gachaConfigs.Add(GachaConfigId.KonbiniEmployeeF, new GachaConfig("247_EMPLOYEE_F", "char0010", 2, 0, 0, 5, true));
        gachaConfigs.Add(GachaConfigId.FullTimeEmployeeM, new GachaConfig("FULL_TIME_EMPLOYEE_M", "char0011", 2, 0, 0.2f, 0, true));
        gachaConfigs.Add(GachaConfigId.FullTimeEmployeeF, new GachaConfig("FULL_TIME_EMPLOYEE_F", "char0012", 2, 0, 0.2f, 0, true));
        gachaConfigs.Add(GachaConfigId.McMartM, new GachaConfig("MCMART_M", "char0013", 2, 1, 0.1f, 0, true));
        gachaConfigs.Add(GachaConfigId.McMartF, new GachaConfig("MCMART_F", "char0014", 2, 1, 0.1f, 0, true));
        gachaConfigs.Add(GachaConfigId.Jester, new GachaConfig("JESTER", "char0015", 3, 2, 0.2f, 0, true));
        gachaConfigs.Add(GachaConfigId.Clown, new GachaConfig("CLOWN", "char0016", 3, 2, 0.2f, 0, true));
        gachaConfigs.Add(GachaConfigId.BeachLover, new GachaConfig("BEACH_LOVER", "char0017", 3, 4, 0.1f, 0, true));
        gachaConfigs.Add(GachaConfigId.BeachGirl, new GachaConfig("BEACH_GIRL", "char0018", 3, 4, 0.1f, 0, true));
        gachaConfigs.Add(GachaConfigId.Diver, new GachaConfig("DIVER", "char0019", 3, 0, 0, 10, true));
        gachaConfigs.Add(GachaConfigId.Kappa, new GachaConfig("KAPPA", "char0020", 3, 0, 0, 10, true));
        gachaConfigs.Add(GachaConfigId.SentaiBlue, new GachaConfig("SENTAI_BLUE", "char0021", 3, 5, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.SentaiPink, new GachaConfig("SENTAI_PINK", "char0022", 3, 5, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.KonbiniKing, new GachaConfig("KONBINI_KING", "char0023", 3, 0, 0.3f, 0, true));
        gachaConfigs.Add(GachaConfigId.KonbiniQueen, new GachaConfig("KONBINI_QUEEN", "char0024", 3, 0, 0.3f, 0, true));
        gachaConfigs.Add(GachaConfigId.FestivalGoer, new GachaConfig("FESTIVAL_GOER", "char0025", 3, 3, 0.2f, 5, true));
        // Bonuses may be negative: both zombies trade time for a move bonus of 6, and the wedding
        // cake entry does the same further down.
        gachaConfigs.Add(GachaConfigId.ZombieM, new GachaConfig("ZOMBIE_M", "char0026", 3, 6, 0, -5, true));
        gachaConfigs.Add(GachaConfigId.ZombieF, new GachaConfig("ZOMBIE_F", "char0027", 3, 6, 0, -5, true));
        gachaConfigs.Add(GachaConfigId.PeriodDramaActor, new GachaConfig("PERIOD_DRAMA_ACTOR", "char0028", 4, 7, 0, 10, true));
        gachaConfigs.Add(GachaConfigId.PeriodDramaActress, new GachaConfig("PERIOD_DRAMA_ACTRESS", "char0029", 4, 7, 0, 10, true));
        gachaConfigs.Add(GachaConfigId.Waiter, new GachaConfig("WAITER", "char0030", 4, 0, 0, 15, true));
        gachaConfigs.Add(GachaConfigId.Waitress, new GachaConfig("WAITRESS", "char0031", 4, 0, 0, 15, true));
        gachaConfigs.Add(GachaConfigId.Maid, new GachaConfig("MAID", "char0032", 4, 10, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.Butler, new GachaConfig("BUTLER", "char0033", 4, 10, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.Groom, new GachaConfig("GROOM", "char0034", 4, 0, 0.4f, 0, true));
        gachaConfigs.Add(GachaConfigId.Bride, new GachaConfig("BRIDE", "char0035", 4, 0, 0.4f, 0, true));
        gachaConfigs.Add(GachaConfigId.Mayor, new GachaConfig("MAYOR", "char0036", 4, 8, 0, 12, true));
        gachaConfigs.Add(GachaConfigId.Rockstar, new GachaConfig("ROCKSTAR", "char0037", 5, 0, 0.5f, 0, true));
        gachaConfigs.Add(GachaConfigId.Idol, new GachaConfig("IDOL", "char0038", 5, 0, 0.5f, 0, true));
        gachaConfigs.Add(GachaConfigId.WeddingCake, new GachaConfig("WEDDING_CAKE", "char0039", 5, 12, 0.2f, -5, true));
        gachaConfigs.Add(GachaConfigId.VampirePrincess, new GachaConfig("VAMPIRE_PRINCESS", "char0040", 5, 8, 0, 20, true));
        gachaConfigs.Add(GachaConfigId.Ninja, new GachaConfig("NINJA", "char0041", 5, 0, 0, 25, true));
        gachaConfigs.Add(GachaConfigId.Android, new GachaConfig("ANDROID", "char0042", 5, 15, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.ShowModel, new GachaConfig("SHOW_MODEL", "char0043", 4, 8, 0.3f, 0, true));
        gachaConfigs.Add(GachaConfigId.SushiChef, new GachaConfig("SUSHI_CHEF", "char0044", 3, 5, 0.05f, 0, true));
        gachaConfigs.Add(GachaConfigId.ContestEater, new GachaConfig("CONTEST_EATER", "char0045", 3, 0, 0, 10, true));
        gachaConfigs.Add(GachaConfigId.Kunoichi, new GachaConfig("KUNOICHI", "char0046", 4, 0, 0, 15, true));
        gachaConfigs.Add(GachaConfigId.ShrineMaiden, new GachaConfig("SHRINE_MAIDEN", "char0047", 4, 10, 0, 0, true));
        gachaConfigs.Add(GachaConfigId.Lolita, new GachaConfig("LOLITA", "char0048", 3, 0, 0.3f, 0, true));
        gachaConfigs.Add(GachaConfigId.GothicLolita, new GachaConfig("GOTHIC_LOLITA", "char0049", 3, 0, 0.3f, 0, true));
        gachaConfigs.Add(GachaConfigId.MagicalGirl, new GachaConfig("MAGICAL_GIRL", "char0050", 5, 0, 0, 25, true));
        gachaConfigs.Add(GachaConfigId.Cat, new GachaConfig("CAT", "char0051", 5, 10, 0.25f, 10, true));

        // These fifteen entries have canGacha false, in three groups of five spanning rarities 2
        // to 5 with matching bonuses. They stay in gachaConfigs and gachaConfigIds, but the loop
        // at the end skips them, so neither hire method can return them.
        gachaConfigs.Add(GachaConfigId.BunnyGirl, new GachaConfig("BUNNY_GIRL", "char0052", 2, 3, 0, 0, false));
        gachaConfigs.Add(GachaConfigId.BlueOni, new GachaConfig("BLUE_ONI", "char0053", 3, 5, 0.05f, 0, false));
        gachaConfigs.Add(GachaConfigId.Angel, new GachaConfig("ANGEL", "char0054", 3, 0, 0.15f, 7, false));
        gachaConfigs.Add(GachaConfigId.PumpkinWitch, new GachaConfig("PUMPKIN_WITCH", "char0055", 4, 0, 0.3f, 10, false));
		gachaConfigs.Add(GachaConfigId.NineTailFox, new GachaConfig("NINE_TAIL_FOX", "char0056", 5, 10, 0.35f, 0, false));

        gachaConfigs.Add(GachaConfigId.SantaSuitGuy, new GachaConfig("SANTA_SUIT_GUY", "char0057", 2, 3, 0, 0, false));
        gachaConfigs.Add(GachaConfigId.SantaSuitGirl, new GachaConfig("SANTA_SUIT_GIRL", "char0058", 3, 5, 0.05f, 0, false));
        gachaConfigs.Add(GachaConfigId.Penguin, new GachaConfig("PENGUIN", "char0059", 3, 0, 0.15f, 7, false));
        gachaConfigs.Add(GachaConfigId.ICE_SKATER, new GachaConfig("ICE_SKATER", "char0060", 4, 0, 0.3f, 10, false));
        gachaConfigs.Add(GachaConfigId.ICE_QUEEN, new GachaConfig("ICE_QUEEN", "char0061", 5, 10, 0.35f, 0, false));

        gachaConfigs.Add(GachaConfigId.Alice, new GachaConfig("ALICE", "char0062", 2, 3, 0, 0, false));
        gachaConfigs.Add(GachaConfigId.MadHatter, new GachaConfig("MAD_HATTER", "char0063", 3, 5, 0.05f, 0, false));
        gachaConfigs.Add(GachaConfigId.EasterBunny, new GachaConfig("EASTER_BUNNY", "char0064", 3, 0, 0.15f, 7, false));
        gachaConfigs.Add(GachaConfigId.RedQueen, new GachaConfig("RED_QUEEN", "char0065", 4, 0, 0.3f, 10, false));
        gachaConfigs.Add(GachaConfigId.WhiteRabbit, new GachaConfig("WHITE_RABBIT", "char0066", 5, 10, 0.35f, 0, false));

        // Only the Cat entry gets an offset; every other entry keeps the float default of 0. This
        // must come after the Cat's Add, since the indexer throws KeyNotFoundException for a
        // missing key.
        gachaConfigs[GachaConfigId.Cat].xPos = -7.0f;
        gachaConfigs[GachaConfigId.Cat].yPos = 109.0f;



        gachaConfigIds = new List<GachaConfigId> {
            GachaConfigId.PartTimer,
            GachaConfigId.PartTimeGirl,
            GachaConfigId.MaleStudent,
            GachaConfigId.FemaleStudent,
            GachaConfigId.TempStaff,
            GachaConfigId.TempFemaleStaff,
            GachaConfigId.Kendoka,
            GachaConfigId.BaseballPlayer,
            GachaConfigId.KonbiniEmployeeM,
            GachaConfigId.KonbiniEmployeeF,
            GachaConfigId.FullTimeEmployeeM,
            GachaConfigId.FullTimeEmployeeF,
            GachaConfigId.McMartM,
            GachaConfigId.McMartF,
            GachaConfigId.BunnyGirl,
            GachaConfigId.SantaSuitGuy,
            GachaConfigId.Alice,
            GachaConfigId.Jester,
            GachaConfigId.Clown,
            GachaConfigId.BeachLover,
            GachaConfigId.BeachGirl,
            GachaConfigId.Diver,
            GachaConfigId.Kappa,
            GachaConfigId.SentaiBlue,
            GachaConfigId.SentaiPink,
            GachaConfigId.KonbiniKing,
            GachaConfigId.KonbiniQueen,
            GachaConfigId.FestivalGoer,
            GachaConfigId.ZombieM,
            GachaConfigId.ZombieF,
            GachaConfigId.SushiChef,
            GachaConfigId.ContestEater,
            GachaConfigId.Lolita,
            GachaConfigId.GothicLolita,
            GachaConfigId.BlueOni,
            GachaConfigId.Angel,
            GachaConfigId.SantaSuitGirl,
            GachaConfigId.Penguin,
            GachaConfigId.MadHatter,
            GachaConfigId.EasterBunny,
            GachaConfigId.PeriodDramaActor,
            GachaConfigId.PeriodDramaActress,
            GachaConfigId.Waiter,
            GachaConfigId.Waitress,
            GachaConfigId.Maid,
            GachaConfigId.Butler,
            GachaConfigId.Groom,
            GachaConfigId.Bride,
            GachaConfigId.Mayor,
            GachaConfigId.ShowModel,
            GachaConfigId.Kunoichi,
            GachaConfigId.ShrineMaiden,
            GachaConfigId.PumpkinWitch,
			GachaConfigId.ICE_SKATER,
            GachaConfigId.RedQueen,
            GachaConfigId.Rockstar,
            GachaConfigId.Idol,
            GachaConfigId.WeddingCake,
            GachaConfigId.VampirePrincess,
            GachaConfigId.Ninja,
            GachaConfigId.Android,
            GachaConfigId.MagicalGirl,
            GachaConfigId.Cat,
            GachaConfigId.NineTailFox,
            GachaConfigId.ICE_QUEEN,
			GachaConfigId.WhiteRabbit
        };

        // Five empty buckets, one for each rarity from 1 to 5. A canGacha entry with a rarity
        // outside that range would make the index at the Add below throw
        // ArgumentOutOfRangeException.
        rarityGachaConfigIds = new List<List<GachaConfigId>>();
        rarityGachaConfigIds.Add(new List<GachaConfigId>());
        rarityGachaConfigIds.Add(new List<GachaConfigId>());
        rarityGachaConfigIds.Add(new List<GachaConfigId>());
        rarityGachaConfigIds.Add(new List<GachaConfigId>());
        rarityGachaConfigIds.Add(new List<GachaConfigId>());
        // The dictionary's enumeration order sets the order inside each bucket. Picks within a
        // bucket are uniform, so that order does not change the odds.
        foreach (KeyValuePair<GachaConfigId, GachaConfig> kv in gachaConfigs) {
            if (kv.Value.canGacha) {
                rarityGachaConfigIds[kv.Value.rarity - 1].Add(kv.Key);
            }
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so rand runs from 0 to 199. The
    /// thresholds give rarity 1 a 150/200 chance (75%), rarity 2 a 37/200 chance (18.5%), rarity 3
    /// 10/200 (5%), rarity 4 2/200 (1%) and rarity 5 only rand 199 (0.5%). For example, rand 190
    /// fails the first two tests and passes rand &lt; 197, so it selects bucket 2, rarity 3. With 8
    /// rarity-5 ids, each one comes up with a chance of 0.5% / 8, or 0.0625%.
    /// </summary>
    public static GachaConfigId RegularHire() {
        int rand = UnityEngine.Random.Range(0, 200);
        List<GachaConfigId> gachaConfigIds;
        if (rand < 150) {
            gachaConfigIds = rarityGachaConfigIds[0];
        } else if (rand < 187) {
            gachaConfigIds = rarityGachaConfigIds[1];
        } else if (rand < 197) {
            gachaConfigIds = rarityGachaConfigIds[2];
        } else if (rand < 199) {
            gachaConfigIds = rarityGachaConfigIds[3];
        } else {
            gachaConfigIds = rarityGachaConfigIds[4];
        }

        // Picks an index from 0 to Count - 1 with equal odds. For an empty bucket, Range(0, 0)
        // returns 0 and the indexer throws.
        return gachaConfigIds[UnityEngine.Random.Range(0, gachaConfigIds.Count)];
    }

    /// <summary>
    /// rand runs from 0 to 99, and rarity 1 is never chosen. Rarity 2 takes 0 to 9 (10%), rarity 3
    /// takes 10 to 64 (55%), rarity 4 takes 65 to 89 (25%) and rarity 5 takes 90 to 99 (10%). For
    /// example, rand 65 is not below 65 but is below 90, so it selects bucket 3, rarity 4.
    /// </summary>
    public static GachaConfigId SpecialHire() {
        int rand = UnityEngine.Random.Range(0, 100);
        List<GachaConfigId> gachaConfigIds;
        if (rand < 10) {
            gachaConfigIds = rarityGachaConfigIds[1];
        } else if (rand < 65) {
            gachaConfigIds = rarityGachaConfigIds[2];
        } else if (rand < 90) {
            gachaConfigIds = rarityGachaConfigIds[3];
        } else {
            gachaConfigIds = rarityGachaConfigIds[4];
        }

        // Uses the same uniform pick as RegularHire, with the same failure on an empty bucket.
        return gachaConfigIds[UnityEngine.Random.Range(0, gachaConfigIds.Count)];
    }
}
