/*
 * Inspector-editable tuning values for the marble game: the number of marbles, the spawn area,
 * prefab paths, shooting force limits and point values. Other scripts reach them through
 * MarblesGameSettingManager.
 */
using UnityEngine;

public class MarblesGameSettingScript : MarblesScript
{
    public MarblesGameSettingScript() { }
    
    public float marblePositionDisappearing = 0; // disappear absolute position
    
    // normal marbles
    public int maxNumberOfMarbles = 6;
    
    // generate area & position
    public int circularPlayGroundRadius = 35;
    /// <summary>
    /// Passed to System.Random.Next, whose upper bound is exclusive, so spawn radii run from -30 to
    /// 29.
    /// </summary>
    public int randomMinPosition = -30;
    public int randomMaxPosition = 30;
    /// <summary>
    /// The y coordinate every randomly placed marble is given.
    /// </summary>
    public float randomPositionHeight = 5.8f;
    
    // marble object
    public string marblePrefab = "Prefabs/MarbleStyle00";
    
    public float minShootingForce = 100f;
    /// <summary>
    /// The force reached at full charge. A shot's force is maxShootingForce multiplied by
    /// forceScale / shootingForceMaxPercent.
    /// </summary>
    public float maxShootingForce = 4000f;
    
    public float inverseForce = 2500f;
    
    /// <summary>
    /// Shooting charge is counted in steps. The maximum, 10, is the divisor that turns the arrow's
    /// forceScale into a 0 to 1 ratio for both the shot and the force bar.
    /// </summary>
    public int shootingForceMinPercent = 1;
    public int shootingForceMaxPercent = 10;
    public int shootingForceStepPercent = 1;
    
    // stage level properties
    public float stageLevelHeight = 4.8f;
    
    // bomb marbles
    public string bombMarblePrefab = "Prefabs/MarbleBomb";
    public float maxNumberOfBombMarbles = 1;
    
    // score
    public int scoreNormalMarble = 1;
    /// <summary>
    /// A negative value, so scoring this marble lowers the player's total.
    /// </summary>
    public int scoreBombMarble = -1;
    public int scoreSparkMarble = 2;
}
