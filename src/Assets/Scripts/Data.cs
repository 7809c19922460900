/*
 * Enumerations naming the board presets and the states of a round.
 */
using UnityEngine;

public enum EGameMode
{
    Junior,
    Senior,
    Expert,
    Customer
}


public enum EGameStatus
{
    Start,
    Lose,
    Win
}
