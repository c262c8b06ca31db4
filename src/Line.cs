using UnityEngine;

public class Line
{
    private float mSlope = 0;
    private float mYIntercept = 0;

    private float mMagnitude = 0;

    public Line(Vector2 minPoint , Vector2 maxPoint )
    {
        this.minPoint = minPoint;
        this.maxPoint = maxPoint;
        // Vertical lines (equal x) divide by zero here, giving an infinite or NaN slope with no
        // error.
        mSlope = ( maxPoint.y - minPoint.y ) / ( maxPoint.x - minPoint.x );
        mYIntercept = maxPoint.y - mSlope * maxPoint.x;

        // Length of the segment, used as the denominator in GetPercentageOfTheLine; e.g. (0,0) to
        // (3,4) gives 5.
        mMagnitude = ( maxPoint - minPoint ).magnitude;
    }

    /// <summary>
    /// A line where we define the slope and y intercept
    /// We don't store the points, because we don't need to.
    /// </summary>
    public Line(float pSlope , float pYIntercept )
    {
        mSlope = pSlope;
        mYIntercept = pYIntercept;
    }

    /// <summary>
    /// Calculates the magnitude of the line. 
    /// The magnitude logic is in the Constructor
    /// </summary>
    /// <returns>The magnitude.</returns>
    public float Magnitude
    {
        get { return mMagnitude; }
    }

    //minimum point of the line
    public Vector2 minPoint;
    
    //maximum point of the line
    public Vector2 maxPoint;

    /// <summary>
    /// Returns the y coordinate of the function at point x
    /// </summary>
    public float findY(float x)
    {
        return mSlope * x + mYIntercept;
    }

    /// <summary>
    /// Returns the x coordinate of the function at point y
    /// </summary>
    /// <returns>
    /// Returns the calculated x coordinate
    /// </returns>
    public float findX(float y)
    {
        // A horizontal line has no single x for a given y, so 0 is returned with a logged error
        // instead of dividing by zero.
        if (mSlope == 0)
        {
            Debugger.LogError("Undefined slope of a line. Returning 0.");
            return 0;	
        }

        return (y - mYIntercept) / mSlope;
    }

    /// <summary>
    /// Gets the percentage of the line. The method takes in an xPosition
    /// And it will figure out what the percentage of the line is at that point.
    /// </summary>
    /// <returns>The percentage of the line.</returns>
    /// <param name="xPos">X position.</param>
    public float GetPercentageOfTheLine( float xPos )
    {
        // Zero length guards the division below; this also covers lines built from slope and
        // intercept.
        if( mMagnitude == 0 )
        {
            return 0;
        }

        // The point is projected onto the line at xPos, so the result is distance from minPoint
        // over length; e.g. (0,0)-(4,0) at x=2 gives 0.5. It is not clamped and is positive on
        // either side of minPoint.
        Vector2 other = new Vector2(xPos,findY(xPos));
        return ( other - minPoint ).magnitude / mMagnitude;
    }
}
