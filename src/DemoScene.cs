/*
 * Keeps BaseScene's round reset but ignores helmet hits, so nothing is ever scored.
 */
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

public class DemoScene : BaseScene
{
    protected override void RestartRound()
    {
        base.RestartRound();
    }

    protected override void HandleHits()
    {
    }
}
