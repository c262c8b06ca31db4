/*
 * Declares a treasure hunter minigame that only inherits JumpGameMiniGame's behaviour.
 */
using UnityEngine;

public class TreasureHunterMinigame : JumpGameMiniGame {
}
