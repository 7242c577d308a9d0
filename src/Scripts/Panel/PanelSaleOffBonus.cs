/*
 * Dialog with no entry logic of its own; its only action, Exit, hands closing to PanelManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSaleOffBonus : PanelBase
{
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
}
