/*
 * Static tuning values for the game logic: glider speed and step, starting fuel and bounces,
 * distance per coin and course length.
 */
using UnityEngine;

public class GHGameConfig
{

  public static float baseGliderSpeed = 5.0f;
  public static float speedFactorIncrement = 0.5f;

  public static int baseNumBounces;
  public static float distancePerCoin = 5.0f;

  public static float baseFuel = 16.0f;
  public static float fuelConsumptionRate = 1.0f;
  public static float airCurrentForce = 19;

  public static float totalDistance = 2000.0f;
  public static int speedFactorMaxIndex = 5;

}
