/*
 * Level-quit confirmation: PlayOn just closes it, while GiveUp closes it and starts GameManager's
 * Fail coroutine.
 */
using UnityEngine;
public class PanelQuitLevel : PanelBase
{
    public override void OnEnter()
    {
        SystemPorting.OpenMid(true);
        base.OnEnter();
    }
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
    public void PlayOn()
    {
        Exit();
    }
    public void GiveUp()
    {
        Exit();
        // Started on GameManager rather than on this panel, so it keeps running after the panel
        // closes.
        GameManager.instance.StartCoroutine(GameManager.instance.Fail());
    }
}
