using System.Collections.Generic;
using UnityEngine;

// block manager
public class BlockManager : MonoBehaviour
{
    /// <summary>
    /// Block state
    /// </summary>
    private enum BlockState
    {
        /// <summary>
        /// Hidden blocks are neither pushed nor found again by FindBlock.
        /// </summary>
        Active,     // active state
        Hidden,     // hidden state
    }

    // Block data
    private class BlockData
    {
        private GameObject mBlock;
        private BlockState mState;

        // constructor
        public BlockData(GameObject block)
        {
            mBlock = block;
            mState = BlockState.Active;
        }

        // block
        public GameObject block
        {
            get { return mBlock; }
        }

        // state
        public BlockState state
        {
            get { return mState; }
        }

        // hide
        public void Hide()
        {
            mState = BlockState.Hidden;
        }
    }

    /// <summary>
    /// Defaults copied into BlockDestroyer components the manager creates itself.
    /// </summary>
    private float mExplosionForce;          // explosion force
    private float mExplosionRadius;         // explosion radius
    private float mDestructionRadius;       // destruction radius
    private float mDestructionDelay;        // destruction delay
    private float mMinimumHitVelocity;      // minimum hit force

    private List<BlockData> mBlocks = new List<BlockData>();

    /// <summary>
    /// Set explosion parameters
    /// </summary>
    public void SetExplosionParameters(float explosionForce,            // explosion force
                                        float explosionRadius,          // explosion radius
                                        float destructionRadius,        // destruction radius
                                        float destructionDelay,         // destruction delay
                                        float minimumHitVelocity)       // minimum hit force
    {
        mExplosionForce = explosionForce;
        mExplosionRadius = explosionRadius;
        mDestructionRadius = destructionRadius;
        mDestructionDelay = destructionDelay;
        mMinimumHitVelocity = minimumHitVelocity;
    }

    /// <summary>
    /// Add block
    /// </summary>
    public void AddBlock(GameObject block)
    {
        // block destroyer
        BlockDestroyer blockDestroyer = block.GetComponent<BlockDestroyer>();

        // An existing BlockDestroyer keeps its own inspector values; only newly added ones take
        // the manager's parameters.
        if (blockDestroyer == null)
        {
            // add new
            blockDestroyer = block.AddComponent<BlockDestroyer>();

            // setup explosion parameters
            blockDestroyer.explosionForce = mExplosionForce;
            blockDestroyer.explosionRadius = mExplosionRadius;
            blockDestroyer.destructionRadius = mDestructionRadius;
            blockDestroyer.destructionDelay = mDestructionDelay;
            blockDestroyer.minimumHitVelocity = mMinimumHitVelocity;
        }

        // block manager
        blockDestroyer.blockManager = this;

        // add block data
        BlockData blockData = new BlockData(block);

        // add
        mBlocks.Add(blockData);
    }

    /// <summary>
    /// Explode block.
    /// </summary>
    /// <param name="block">Block to destroy.</param>
    /// <param name="explosionForce">Explosion force.</param>
    /// <param name="explosionRadius">Explosion radius.</param>
    /// <param name="destructionRadius">Destruction radius.</param>
    /// <param name="destroyBlock">If set to <c>true</c> destroy block.</param>
    public void ExplodeBlock(GameObject block, float explosionForce, float explosionRadius, float destructionRadius, bool destroyBlock)
    {
        // block index
        int index = FindBlock(block);

        // A block that is hidden or not registered is ignored, so a second explosion of the same
        // block does nothing.
        if (index >= 0)
        {
            // center position
            Vector3 centerPosition = block.transform.position;

            // destroy block
            if (destroyBlock)
            {
                // Hidden before the loop so the exploding block is not pushed or hit by its own
                // explosion.
                mBlocks[index].Hide();
            }

            // go tithrough entire block
            for (int i = 0; i < mBlocks.Count; ++i)
            {
                // visible
                if (mBlocks[i].state == BlockState.Active)
                {
                    // force
                    Rigidbody body = mBlocks[i].block.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        body.AddExplosionForce(explosionForce, centerPosition, explosionRadius);
                    }

                    // destroy block, check if in radius
                    if (destroyBlock && Vector3.Distance(mBlocks[i].block.transform.position, centerPosition) < destructionRadius)
                    {
                        // Blocks in range get a delayed Block hit, giving a chain reaction spaced
                        // by each block's destructionDelay.
                        BlockDestroyer blockDestroyer = mBlocks[i].block.GetComponent<BlockDestroyer>();

                        // if block destroyer exists
                        if (blockDestroyer != null)
                        {
                            // The hit runs after the delay, so this loop is not re-entered from
                            // here.
                            blockDestroyer.Hit(BlockDestroyer.HitType.Block);
                        }
                        else
                        {
                            // hide this block
                            mBlocks[i].Hide();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Find block
    /// </summary>
    private int FindBlock(GameObject block)
    {
        // Returns -1 when the block is absent or already hidden.
        int ret = -1;

        // all blocks
        for (int i = 0; i < mBlocks.Count && ret < 0; ++i)
        {
            // equal
            if (mBlocks[i].block == block && mBlocks[i].state == BlockState.Active)
            {
                ret = i;
            }
        }

        return ret;
    }
}
