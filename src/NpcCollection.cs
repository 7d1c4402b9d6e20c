/*
 * Registers five NPCs in Awake under the string keys held in the Npc1 to Npc5 statics, each with a
 * display name, sprite path and starting score. Several NPCs share one sprite path, and the
 * starting scores fall from 35000 to 8000 in key order.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcCollection : MonoBehaviour {
    public static Dictionary<string, NpcConfig> npcConfigs;

    public static string Npc1 = "101";
    public static string Npc2 = "102";
    public static string Npc3 = "103";
	public static string Npc4 = "104";
    public static string Npc5 = "105";

    private void Awake() {
        npcConfigs = new Dictionary<string, NpcConfig>();

		npcConfigs.Add(Npc1, new NpcConfig("Louis", "Materials/Npc/npc_2", 35000));
		npcConfigs.Add(Npc2, new NpcConfig("Marina", "Materials/Npc/npc_3", 25000));
		npcConfigs.Add(Npc3, new NpcConfig("Seira", "Materials/Npc/npc_1", 15000));
		npcConfigs.Add(Npc4, new NpcConfig("Diamond Trump", "Materials/Npc/npc_2", 10000));
		npcConfigs.Add(Npc5, new NpcConfig("Walter Buffett", "Materials/Npc/npc_2", 8000));
    }
}
