/*
 * Walks up to the root transform to find its UI_WarmProject. It then reports OK as true and Cancel
 * as false to OnClick_ContinueMessage and ignores other names.
 */
using UnityEngine;

public class Game_Continue : OnClick_Parent
{
    public override void OnChildClick(string ObjectName)
    {
        UI_WarmProject pProject;

        Transform pTm = transform.parent;
        while (pTm.parent != null)
            pTm = pTm.parent;
        pProject = pTm.GetComponent<UI_WarmProject>();
        if (ObjectName == "OK")
        {
            pProject.OnClick_ContinueMessage(true);
        }
        else if (ObjectName == "Cancel")
        {
            pProject.OnClick_ContinueMessage(false);
        }
    }
}
