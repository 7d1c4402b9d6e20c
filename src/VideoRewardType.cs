/*
 * What a watched video ad grants; values run from 0 in declared order.
 */
using UnityEngine;

public enum VideoRewardType
{
    ContinuePowerupReward,
    GachaReward,
    SamsungGachaReward,
    OneEnergyPowerup,
}
