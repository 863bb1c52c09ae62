/*
 * When DestroyAll is called, destroys every EnergyBlock child one by one, one every 0.1 s.
 */
using UnityEngine;

public class EnergyBlocksManager : MonoBehaviour
{
    private EnergyBlock[] blocks;
    private int totalBlocks;
    private int blocksCount;

    private void DestroyAll()
    {
        // Children are gathered at call time. Blocks destroyed since then are skipped by the null
        // check in DestroyNextBlock.
        blocks = transform.GetComponentsInChildren<EnergyBlock>();
        totalBlocks = blocks.Length;
        blocksCount = 0;

        // With no blocks nothing is scheduled, so DestroyNextBlock never indexes an empty array.
        if (totalBlocks > 0)
        {
            InvokeRepeating("DestroyNextBlock", 0.0f, 0.1f);
        }
    }

    private void DestroyNextBlock()
    {
        if (blocks[blocksCount] != null)
            blocks[blocksCount].Autodestroy();

        blocksCount++;
        if (blocksCount >= totalBlocks)
        {
            CancelInvoke("DestroyNextBlock");
        }
    }
}
