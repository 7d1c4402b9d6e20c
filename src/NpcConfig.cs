/*
 * Holds one NPC's display name, sprite resource path and initial score, set by the constructor.
 */
using UnityEngine;

public class NpcConfig {
    public string name;
    public string spriteName;
    public int initialScore;

    public NpcConfig(string name, string spriteName, int initialScore) {
        this.name = name;
        this.spriteName = spriteName;
        this.initialScore = initialScore;
    }
}
