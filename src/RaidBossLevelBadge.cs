/*
 * Moves the stage marker onto the progression bar child whose index is the raid stage; for
 * example, stage 2 uses the third child.
 */
using UnityEngine;

public class RaidBossLevelBadge : MonoBehaviour
{
    [SerializeField] Transform _stageIndicator = null;
    [SerializeField] Transform _progressionBG = null;


    public void Refresh(RaidBossInfo info)
    {
        int stage = info.stage;
        _stageIndicator.position = _progressionBG.GetChild(stage).position;
    }
}
