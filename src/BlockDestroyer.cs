using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Block that registers hits, reports explosions to its BlockManager and runs per-hit scripts;
/// numberOfHitsToDestroy of zero or less means it is never destroyed.
/// </summary>
public class BlockDestroyer : MonoBehaviour
{
	/// <summary>
	/// Hit type
	/// </summary>
	public enum HitType
	{
		Projectile,	// Projectile hit type
		Block,		// Block hit type
		Fall,		// Fall hit type
	}

    public float destructionRadius;         // destruction radius
    public bool destroyOnlyByBlocks;        // destroy only by blocks

    public float explosionForce = 100.0f;           // explosion force
    public float explosionRadius = 5.0f;            // explosion radius
    public float destructionDelay = 0.1f;           // destruction time delay
    public float minimumHitVelocity = 4.0f;         // minimum hit velocity

    public int numberOfHitsToDestroy = 1;	// number of hits to destroy the block

    public List<string> ldScriptList = new List<string>();	// script to run on each hit

    private int mNumberOfHits;				// number of hits
    private BlockManager mBlockManager;		// Block manager

    private List<List<LDScript>> mScripts = new List<List<LDScript>>();       // compiled scripts

    /// <summary>
    /// Block manager
    /// </summary>
    public BlockManager blockManager
    {
        get { return mBlockManager; }
        set { mBlockManager = value; }
    }

    /// <summary>
    /// Start
    /// </summary>
    public void Start()
    {
        // setup scripts
        SetUpScripts();
    }

    // on collistion enter
    void OnCollisionEnter(Collision collision)
    {
        // projectile
        ProjectileController projectile = collision.gameObject.GetComponent<ProjectileController>();

        // A projectile hit counts regardless of impact speed; only non-projectile impacts are
        // filtered by velocity.
        if (projectile != null)
        {
            // hit
            Hit(HitType.Projectile);
        }

		// if it has rigid body
		if (projectile == null && GetComponent<Rigidbody>() != null)
		{
			// Falls or pushes from other bodies count only above minimumHitVelocity, so resting
			// contact never wears a block down.
			if (collision.relativeVelocity.magnitude > minimumHitVelocity)
			{
				Hit (HitType.Fall);
			}
		}
    }

    /// <summary>
    /// Hit
    /// </summary>
    public void Hit(HitType hitType)
    {
        // explode
        StartCoroutine(ExplodeBlock(hitType, (hitType == HitType.Block) ? destructionDelay : 0.0f));
    }

    /// <summary>
    /// Explode block coroutine
    /// </summary>
    private IEnumerator ExplodeBlock(HitType hitType, float delay)
    {
        // wait for time
        yield return new WaitForSeconds(delay);

        bool destroyBlock = false;
        // Remembered so only the scripts for hits added by this call run below.
        int prevNumberOfHits = mNumberOfHits;

        // projectile hit type or fell and not only by blocks
        if ((hitType == HitType.Projectile && !destroyOnlyByBlocks) || (hitType == HitType.Fall))
        {
            // hits
            if (numberOfHitsToDestroy > 0)
            {
                // Equality, not >=, so the block is destroyed exactly once; later hits push the
                // count past the limit without destroying again.
                destroyBlock = (++mNumberOfHits == numberOfHitsToDestroy);
            }
        }
        else if (hitType == HitType.Block && numberOfHitsToDestroy > 0)
        {
            // A hit from a neighbour's explosion destroys at once and jumps the count to the
            // limit, so every remaining hit script fires in the loop below.
            destroyBlock = true;
            mNumberOfHits = numberOfHitsToDestroy;
        }

        // if block manager exists
        if (mBlockManager != null)
        {
            // Pushes neighbours even when the block survives; destroyBlock only decides whether it
            // is hidden and chains.
            mBlockManager.ExplodeBlock(gameObject, explosionForce, explosionRadius, destructionRadius, destroyBlock);
        }

        // execute scripts of the new hits
        for (int i = prevNumberOfHits + 1; i <= Mathf.Min(mNumberOfHits, mScripts.Count); ++i)
        {
            // Script lists are one-based by hit: the first hit runs mScripts[0]. Hits beyond the
            // list length run nothing.
            foreach (LDScript script in mScripts[i - 1])
            {
                script.StartScript();
            }
        }

        // delete physics
        if (destroyBlock)
        {
            // Only the collider is removed, so the object stays for the manager to push but takes
            // no further collisions.
            Destroy(gameObject.GetComponent<Collider>());
        }
    }

    // set up scripts
    void SetUpScripts()
    {
        // go through all scripts
        foreach (string item in ldScriptList)
        {
            // One entry per ldScriptList item, added even when empty, so list index still matches
            // hit number.
            List<LDScript> list = new List<LDScript>();

            // split by ,
            string[] scripts = item.Split(new char[]{','});

            // go through all
            for (int i = 0; i < scripts.Length; ++i)
            {
                // Names with no matching LDScript on this object are skipped silently.
                LDScript script = FindScript(scripts[i]);

                if (script != null)
                {
                    list.Add(script);
                }
            }

            // add
            mScripts.Add(list);
        }

    }

    // find script
    LDScript FindScript(string name)
    {
        LDScript ret = null;
        LDScript[] scripts = gameObject.GetComponents<LDScript>();

        // found
        foreach (LDScript item in scripts)
        {
            // First component with a matching name wins; duplicates are ignored.
            if (item.scriptName == name)
            {
                ret = item;

                break;
            }
        }

        return ret;
    }
}
