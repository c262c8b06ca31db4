/*
 * Holds a queue of float values, an index and a next spawn time.
 */
using System.Collections.Generic;

public class SequencedSpawnData
{
	public Queue<float>									sequence;
	public int											currentIndex;
	public float										nextSpawnTime;
	
}
