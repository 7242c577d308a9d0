/*
 * Dialog that calls SystemPorting.OpenSmall(true) before the base entry logic and closes through
 * PanelManager on Exit.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PanelSkin : PanelBase
{
    public override void OnEnter()
    {
        SystemPorting.OpenSmall(true);
        base.OnEnter();
    }
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
}
