/*
 * Only logs its use; no effect is applied.
 */
using UnityEngine;

public class ASkill_DEF_RAISE_PER : ASkill_Base {

    public override void UseSkill()
    {
        Debug.Log("USE : ASkill_DEF_RAISE_PER");
    }
}
