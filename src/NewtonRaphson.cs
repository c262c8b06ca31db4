using System;

/// <summary>
/// Newton-Raphson iteration x1 = x0 - f(x0) / f'(x0), repeated until a step or f(x) falls within
/// tolerance.
/// </summary>
public class NewtonRaphson
{
    public delegate double Function(double x);

    /// <summary>Computes the function root nearest the passed in x0 estimate.</summary>    
    /// <param name="x0">Estimated root position.</param>
    /// <param name="tolerance">Convergence precision.</param>
    /// <param name="maxIterations">Maximum number of iterations.</param>
    /// <param name="function">Function to find the root for.</param>
    /// <param name="derivativeFunction">The derivative of the function we're trying to find roots for.</param>
    /// <returns>Root of the function</returns>
    /// <exception cref="Exception">
    /// There must be both a primary function and a derivative function.
    /// </exception>
    public static double FindRoot(
        double x0, 
        double tolerance, 
        int maxIterations,
        Function function, 
        Function derivativeFunction)
    {
  
        if (function == null || derivativeFunction == null)
        {
            throw new Exception("Method requires both specified: function and derivative function.");
        }

        double fx, 
               fxPrime, 
               xCurrent, 
               xNext = x0;
        for (int step = 0; step < maxIterations; step++)
        {
            xCurrent = xNext;

            fx = function(xCurrent);
            fxPrime = derivativeFunction(xCurrent);

            // A zero derivative is not checked; in double arithmetic it gives an infinite or NaN
            // step rather than an exception.
            xNext = xCurrent - fx / fxPrime;

            /* Detect convergence */

            if (Converged(xNext, xCurrent, fx, tolerance, tolerance)) break;
        }
        // The last estimate is returned even when the iteration limit ran out. With maxIterations
        // of zero or less the loop never runs and x0 comes back unchanged.
        return xNext;
    }
    public static double FindRoot(double x0, Function function, Function derivativeFunction)
    {
        // double.Epsilon is the smallest positive double, so in practice convergence needs an
        // exact zero step or f(x) of exactly zero. Otherwise all 100 iterations run.
        return FindRoot(x0, double.Epsilon, 100, function, derivativeFunction);
    }

    /// <summary>Convergence determination</summary>
    /// <param name="xCurrent">The current x value.</param>
    /// <param name="xPrevious">The previous x value.</param>
    /// <param name="fxCurrent">The current function evaluated at the x value.</param>
    /// <param name="xTolerance">The level of convergence on the x axis.</param>
    /// <param name="fxTolerance">The level of convergence on the y axis.</param>
    /// <returns>True if the function reaches reasonable convergence.</returns>
    public static bool Converged(
        double xCurrent, 
        double xPrevious, 
        double fxCurrent, 
        double xTolerance, 
        double fxTolerance)
    {
        // Either test alone is enough; FindRoot passes the same tolerance for both.
        return System.Math.Abs(xCurrent - xPrevious) <= xTolerance ||
            System.Math.Abs(fxCurrent) <= fxTolerance;
    }
}
