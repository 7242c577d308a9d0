/*
 * Keeps UI panels on a stack and opens and closes them. EnterPanel pauses the current top panel,
 * calls OnEnter on the new one and pushes it. ExitPanel pops the top panel, calls OnExit on it and
 * resumes the one beneath. Panels are found by PanelType as children named after the enum value
 * and cached in panelList after first use. While any panel is open, touch in the Play scene and
 * fish clicks in the Fish scene are off, and they come back only when the stack empties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PanelManager : MonoBehaviour {

    /// <summary>
    /// Each accepted EnterPanel clears this flag and SetCanEnter sets it back 0.5 s later. A second
    /// request within that time is dropped, not queued.
    /// </summary>
    public bool canEnterPanel = true;
    /// <summary>
    /// Debounce for the Escape key; CanExit resets it 0.5 s after each press.
    /// </summary>
    private bool canExit = true;
    /// <summary>
    /// While this static is false, ExitPanel returns without popping; this class never changes it.
    /// </summary>
    public static bool canExitPanel = true;
    

    public static PanelManager instance;    /*(面板管理器单例对象)*/
    /// <summary>
    /// The top of the stack is the visible panel, and only it receives OnPause, OnResume and
    /// OnExit.
    /// </summary>
    internal Stack<PanelBase> panelStack;    /*(存储面板的栈)*/
    /// <summary>
    /// EnterPanel fills this cache lazily, and OnLoadScene leaves its entries in place.
    /// </summary>
    internal Dictionary<PanelType, PanelBase> panelList;    /*(存储所有面板的一个集合)*/

    void Awake()
    {
        instance = this;    /*(给面板管理器单例对象赋值)*/
        panelList = new Dictionary<PanelType, PanelBase>();  /*(初始化面板集合)*/
        panelStack = new Stack<PanelBase>();    /*(初始化面板栈)*/
        transform.Find("/Manager/DataManager").localScale = Vector3.zero;
    }

    /// <summary>
    /// 进入面板集合中的面板
    /// </summary>
    /// <param name="panelType"></param>
    public void EnterPanel(PanelType panelType)
    {
        if (!canEnterPanel)
            return;

		canEnterPanel = false;
		// Invoke looks up SetCanEnter by name, so renaming that method would leave the lock set
		// for good.
		Invoke("SetCanEnter", 0.5f);
        // These three calls run before the new panel's OnEnter, so a panel can switch one back on
        // there, as PanelLivesShop does with OpenSmall.
        SystemPorting.OpenLeft(false);
        SystemPorting.OpenMid(false);
        SystemPorting.OpenSmall(false);
        PanelBase panel;/*(声明一个对象引用)*/
        if(panelList.ContainsKey(panelType))
        {
            panel = panelList[panelType];/*(第一次加入面板的时候，还没有实例化到场景，此时要判断，如果不存在，则实例化)*/
        }
        else
        {
            // On first use the panel must already be a direct child named exactly as the enum
            // value, so PanelType.GoldShop needs a child "GoldShop". Otherwise FindChild returns
            // null and the next line throws.
            Transform t = transform.FindChild(panelType.ToString());
            t.SetParent(transform);
            t.localScale = Vector3.one;
            panel = t.GetComponent<PanelBase>();
        }
        if(!panelList.ContainsKey(panelType))
            panelList.Add(panelType, panel);   /*(加入到面板集合中)*/
        // As the last sibling, the panel is drawn over the other panels.
        panel.transform.SetAsLastSibling();/*(把当前加进来的面板置于最后一个位置，显示给玩家看见)*/

        if(panelStack.Count > 0)
        {
            // The old top is paused before the new panel enters; because the push comes last, Peek
            // still returns the old top here.
            panelStack.Peek().OnPause();/*(实现栈中的任何一个面板都要实现的一个方法)*/
        }
        panel.OnEnter();    /*(实现进入面板要实现的方法)*/
        panelStack.Push(panel);/*(把当前加进来的面板加入面板栈中)*/

        // Input stays blocked until ExitPanel empties the stack.
        if (SceneManager.instance.nowScene == SceneType.Play)
        {
            GameManager.instance.canTouch = false;
        }
        if (SceneManager.instance.nowScene == SceneType.Fish)
        {
            ClickFishModel.canClickFish = false;
        }
    }

    /// <summary>
    /// String overload for UI button events. GetPanelType plays a click sound, and the same 0.5 s
    /// lockout applies.
    /// </summary>
    public void EnterPanel(string panelTypeString)
    {
        EnterPanel(GetPanelType(panelTypeString));
    }

    void SetCanEnter()
    {
        canEnterPanel = true;
    }

    /// <summary>
    /// An unknown string falls back to PanelType.Pass, so "Shop" opens the pass panel. BoxBonus has
    /// no string here.
    /// </summary>
    private PanelType GetPanelType(string panelTypeString)
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelType type;
        switch (panelTypeString)
        {
            case "Pause":
                type = PanelType.Pause;
                break;

            case "ToolUnLock":
                type = PanelType.ToolUnLock;
                break;

            case "ToolShop":
                type = PanelType.ToolShop;
                break;

            case "Gift":
                AudioManager.instance.PlaySound(SoundName.ButtonClick);
                type = PanelType.Gift;
                break;

            case "GiftBonus":
                type = PanelType.GiftBonus;
                break;

            case "LivesShop":
                type = PanelType.LivesShop;
                break;

            case "Help"://帮助
                type = PanelType.Help;
                break;

            case "Level":
                type = PanelType.Level;
                break;

            case "Rate":
                type = PanelType.Rate;
                break;

            case "Fail":
                type = PanelType.Fail;
                break;

            case "Skin":
                type = PanelType.Skin;
                break;

            case "Pass":
                type = PanelType.Pass;
                break;

            case "QuitLevel":
                type = PanelType.QuitLevel;
                break;

            case "GoldShop":    /*(金币商店)*/
                type = PanelType.GoldShop;
                break;

            case "GoldGet":
                type = PanelType.GoldGet;
                break;

            case "SaleOff":
                AudioManager.instance.PlaySound(SoundName.ButtonClick);
                type = PanelType.SaleOff;
                break;

            case "ToolUseTip":
                type = PanelType.ToolUseTip;
                break;

            case "Language":
                type = PanelType.Language;
                break;

            case "BonusGet":
                type = PanelType.BonusGet;
                break;

            case "Food":
                type = PanelType.Food;
                break;

            case "Fish":
                type = PanelType.Fish;
                break;
            case "PoolCapacity":
                type = PanelType.PoolCapacity;
                break;
            default:
                type = PanelType.Pass;//通关面板
                break;
        }

        return type;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && canExit)
        {
            canExit = false;
            Invoke("CanExit", 0.5f);

            if (panelStack.Count > 0)
            {
                // Escape does nothing while a panel with a PanelRate component is on top.
                if (panelStack.Peek().GetComponent<PanelRate>() == null)
                {
                    ExitPanel();
                }
            }
            else
            {
                // With no panel open, Main, Level and Play (unless game over) open Pause, and Fish
                // loads the Level scene. Any other case ignores the key.
                if (SceneManager.instance.nowScene == SceneType.Main)
                {
                    AudioManager.instance.PlaySound(SoundName.ButtonClick);
                    EnterPanel(PanelType.Pause);
                }
                else if (SceneManager.instance.nowScene == SceneType.Level)
                {
                    AudioManager.instance.PlaySound(SoundName.ButtonClick);
                    EnterPanel(PanelType.Pause);
                }
                else if (SceneManager.instance.nowScene == SceneType.Play && !GameManager.instance.isGameOver)
                {
                    AudioManager.instance.PlaySound(SoundName.ButtonClick);
                    EnterPanel(PanelType.Pause);
                }
                else if (SceneManager.instance.nowScene == SceneType.Fish)
                {
                    AudioManager.instance.PlaySound(SoundName.ButtonClick);
                    SceneManager.instance.LoadScene(SceneType.Fish, SceneType.Level);
                }
            }
        }
        // Test-only shortcut: A opens BoxBonus when DataManager.isTest is set.
        if (DataManager.isTest && Input.GetKeyDown(KeyCode.A))
        {
            EnterPanel(PanelType.BoxBonus);
        }
    }

    public void ExitPanel()
    {
        // These calls run even when the exit is refused below.
        SystemPorting.OpenLeft(false);
        SystemPorting.OpenMid(false);
        SystemPorting.OpenSmall(false);

        if (!canExitPanel)
            return;

        if (panelStack.Count <= 0)
            return;
            /*(通过栈顶面板退出面板)*/
        panelStack.Pop().OnExit();

        // The pop happens first, so Peek now returns the panel that was beneath.
        if (panelStack.Count > 0)
        {
            panelStack.Peek().OnResume();
        }
        else
        {
            // Input comes back only once the last panel has closed.
            if(SceneManager.instance.nowScene == SceneType.Play)
            {
                GameManager.instance.canTouch = true;
            }
            if (SceneManager.instance.nowScene == SceneType.Fish)
            {
                ClickFishModel.canClickFish = true;
            }
        }
    }

    public void OnLoadScene()
    {
        SystemPorting.OpenLeft(false);
        SystemPorting.OpenMid(false);
        SystemPorting.OpenSmall(false);
        
        // Empties the stack from the top down, calling only OnLoadScene on each panel. It neither
        // resumes panels nor restores the touch or fish flags.
        while (panelStack.Count > 0)
        {
            panelStack.Pop().OnLoadScene();
        }
    }

    void CanExit()
    {
        canExit = true;
    }
}
