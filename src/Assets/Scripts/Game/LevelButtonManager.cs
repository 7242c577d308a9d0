/*
 * Lays out and scrolls a level-selection map made of three slice objects that are moved from one
 * end to the other as the view travels. Awake finds the current level, and ShowMap puts the
 * container and the slices on that level's page of 91 buttons. A coroutine then waits a frame,
 * fine-tunes the offset and enables OnMove. OnMove recycles slices and clamps the scroll range,
 * and Next chooses the panel to open from static flags set elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelButtonManager : MonoBehaviour {
    private LevelButton[] levelButton;
    private Vector3 originalPos;

    public int T;
    private int nowLevel;
    public GameObject[] mapSliced;
    private GameObject downMap;
    private GameObject midMap;
    private GameObject topMap;
    private float distance;
    private float posY;
    private bool isMove;
    private int moveDirection;
    private bool canMove;
    public static bool isEnterNext;
    public static bool isRetry;
    public static bool isSale;
    public static bool isRate;
    private Vector3[] mapPos = new Vector3[]{new Vector3(0, -47550, 0),new Vector3(0, -42933, 0),new Vector3(0, -38122, 0)}; 
    private float height = 14089;
    public static int enterLevelSceneCount = 0;
    private float topPos = 49350;
    private float bottomPos = -27400;
    /// <summary>
    /// Buttons per map page: a level splits into a page (index / 91) and a place on that page
    /// (index % 91).
    /// </summary>
    private int buttonCount = 91;
    public static int levelCount = 500;
    public GameObject eventSystem;
    LevelBox[] levelBox;

    /// <summary>
    /// Includes inactive buttons, in hierarchy order, because SetPosY picks a button by its place
    /// on the page.
    /// </summary>
    private void Awake() {
        levelButton = GetComponentsInChildren<LevelButton>(true);
        originalPos = GetComponent<RectTransform>().anchoredPosition3D;
        canMove = true;
        GetNowLevel();
        ShowMap(nowLevel);
    }

    private void OnEnable() {
        enterLevelSceneCount++;
        GetNowLevel();
    }

    private void Update() {
        if (Input.GetMouseButtonDown(1)) {
            MoveMapFast(T);
        }
    }

    /// <summary>
    /// Jumps to a level from a known start. A multiple of 91 moves on by one. The container returns
    /// to its saved position because ShowMap shifts it relatively. OnMove stays blocked until
    /// SetPosY ends.
    /// </summary>
    public void MoveMapFast(int index) {
        if (index % buttonCount == 0) {
            index += 1;
        }
        GetComponent<RectTransform>().anchoredPosition3D = originalPos;
        canMove = false;
        ShowMap(index);
    }

    /// <summary>
    /// Takes the highest level, counting down from 500, whose stage status is false; if there is
    /// none, nowLevel keeps its old value. 182, a multiple of 91, becomes 183.
    /// </summary>
    private void GetNowLevel() {
        for (int i = levelCount; i > 0; i--) {
            if (!DataManager.GetStageStatus(i)) {
                nowLevel = i;
                if (nowLevel % buttonCount == 0) { 
                    nowLevel += 1;
                }
                break;
            }
        }
    }

    private void ShowMap(int index) {
        // For level 200 the page is 200 / 91 = 2, so the container drops 2 × 14089 = 28178 and
        // every slice is raised by the same amount. Each slice then gets index set to the page and
        // SetLevelButton called.
        transform.localPosition -= new Vector3(0, height * (index / buttonCount), 0);
        //交换地图
        for (int i = 0; i < mapSliced.Length; i++) {
            mapSliced[i].transform.localPosition = mapPos[i] + new Vector3(0, height * (index / buttonCount), 0);
            mapSliced[i].GetComponent<MapSliced>().index = (index / buttonCount);
            mapSliced[i].GetComponent<MapSliced>().SetLevelButton();
        }
        topMap = mapSliced[2];
        midMap = mapSliced[1];
        downMap = mapSliced[0];
        if (index <= 0) {
            index = 1;
        }
        // Places 1–30 (level 200 gives 18): the top slice moves one height below the bottom slice,
        // its buttons step back a page, and the roles rotate so it becomes the bottom slice.
        if ((index % buttonCount) >=1 && (index % buttonCount) <= 30) {
            topMap.transform.localPosition -= new Vector3(0, height, 0);
            topMap.GetComponent<MapSliced>().ChangeButton(-1);
            GameObject tempMap = topMap;
            topMap = midMap;
            midMap = downMap;
            downMap = tempMap;
        } else if ((index % buttonCount) >= 31 && (index % buttonCount) <= 61) {
            // Places 31–61: no slice moves; the container only drops by the 4617 gap between the
            // bottom and middle base positions.
            transform.localPosition += new Vector3(0, -(mapPos[1].y - mapPos[0].y), 0);
        } else {
            // Places 62–90: the bottom slice moves above the top slice with the next page's
            // buttons and becomes the top slice. The container drops by the 9428 gap between the
            // bottom and top base positions.
            downMap.transform.localPosition += new Vector3(0, height, 0);
            transform.localPosition += new Vector3(0, -(mapPos[2].y - mapPos[0].y), 0);
            downMap.GetComponent<MapSliced>().ChangeButton(1);
            GameObject tempMap = downMap;
            downMap = midMap;
            midMap = topMap;
            topMap = tempMap;
        }
        topMap.transform.SetAsFirstSibling();
        downMap.transform.SetAsLastSibling();
        StartCoroutine(SetPosY(index));
    }

    private IEnumerator SetPosY(int index) {//记录当前的y值
        yield return new WaitForEndOfFrame();
        // Reference height for OnMove, offset by half of how much the middle slice is taller than
        // 1280. The wait above lets the new positions and sizes settle first.
        posY = transform.localPosition.y - (midMap.GetComponent<RectTransform>().sizeDelta.y-1280) / 2;
        int startIndex = 0;
        int offset = 0;
        if ((index % buttonCount) >= 1 && (index % buttonCount) <= 30) {
            startIndex = 1;
            offset = 450;
        } else if ((index % buttonCount) >= 31 && (index % buttonCount) <= 61) {
            startIndex = 31;
            offset = 600;
        } else {
            startIndex = 62;
            offset = 600;
        }
        if (index <= 0) {
            index = 1;
        }
        // For level 200 this is the gap from button 1 (the start of places 1–30) to button 18.
        // Moving by minus this gap plus 450 brings the level's button into view.
        distance = levelButton[index % buttonCount - 1].transform.localPosition.y - levelButton[startIndex - 1].transform.localPosition.y;
        transform.localPosition += new Vector3(0, -distance + offset, 0);
        canMove = true;
        OnMove();
    }

    /// <summary>
    /// Once the container is more than 52% of the middle slice's height away from posY (over 5200
    /// for a 10000-high slice), posY moves by the gap to the next slice and one slice is moved
    /// across. At most one slice moves per call.
    /// </summary>
    public void OnMove() {
        if (!canMove)
            return;
        if (!isMove) {
            float h = midMap.GetComponent<RectTransform>().sizeDelta.y;
            if (transform.localPosition.y - posY > h*0.52f) {
                posY += (midMap.transform.localPosition.y - downMap.transform.localPosition.y);
                moveDirection = 1;
                isMove = true;
            } else if (transform.localPosition.y - posY < -h*0.52f) {
                posY -= (topMap.transform.localPosition.y - midMap.transform.localPosition.y);
                moveDirection = -1;
                isMove = true;
            }
        }
        if (isMove) {
            isMove = false;
            if (moveDirection == -1) {
                downMap.transform.localPosition += new Vector3(0, height, 0);
                downMap.GetComponent<MapSliced>().ChangeButton(1);
                GameObject tempMap = downMap;
                downMap = midMap;
                midMap = topMap;
                topMap = tempMap;
                topMap.transform.SetAsFirstSibling();
                downMap.transform.SetAsLastSibling();
            } else {
                topMap.transform.localPosition -= new Vector3(0, height, 0);
                topMap.GetComponent<MapSliced>().ChangeButton(-1);
                GameObject tempMap = topMap;
                topMap = midMap;
                midMap = downMap;
                downMap = tempMap;
                topMap.transform.SetAsFirstSibling();
                downMap.transform.SetAsLastSibling();
            }
            moveDirection = 0;
        }

        if (transform.localPosition.y > topPos) {
            transform.localPosition = new Vector3(transform.localPosition.x, topPos, transform.localPosition.z);
        }
        if(transform.localPosition.y < bottomPos) {
            transform.localPosition = new Vector3(transform.localPosition.x, bottomPos, transform.localPosition.z);
        }
    }

    /// <summary>
    /// Opens at most one panel, in this order: box bonus, rate, download (every sixth visit counted
    /// in OnEnable, panel loaded, stage above 10), sale, next level, then retry.
    /// </summary>
    public void Next() {
        if (IsOpenBox()) {
            PanelManager.instance.EnterPanel(PanelType.BoxBonus);
        } else if (isRate) {
            isRate = false;
            PanelManager.instance.EnterPanel(PanelType.Rate);
        } else {
            if (enterLevelSceneCount % 6 == 0 && PanelDownload.isLoaded && DataManager.stage>10) {
                PanelManager.instance.EnterPanel(PanelType.Download);
            } else if (isSale) {
                PanelManager.instance.EnterPanel(PanelType.SaleOff);
            } else if (isEnterNext) {
                if (DataManager.stage < levelCount) {
                    DataManager.stage++;
                    transform.localPosition -= new Vector3(0, 100, 0);
                    OnMove();
                    StartCoroutine(NextLevel());
                }
            } else if (isRetry) {
                bool isHardLevel = false;
                for (int i = 0; i < DataManager.hardLevel.Length; i++) {
                    if (DataManager.stage == DataManager.hardLevel[i]) {
                        isHardLevel = true;
                        break;
                    }
                }
                if (isHardLevel) {
                    PanelManager.instance.EnterPanel(PanelType.LevelHard);
                } else {
                    PanelManager.instance.EnterPanel(PanelType.Level);
                }
            }
        }
        // Retry, next and sale are cleared whatever branch ran, so each acts once; isRate is
        // cleared only when its panel opens.
        isRetry = false;
        isEnterNext = false;
        isSale = false;
    }

    /// <summary>
    /// Input is off for the whole 1.8 s: the sound plays at 0.6 s, then the hard or normal level
    /// panel opens depending on the hard level list.
    /// </summary>
    private IEnumerator NextLevel() {
        eventSystem.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.6f);
        AudioManager.instance.PlaySound(SoundName.LevelNext);
        yield return new WaitForSeconds(1.2f);
        bool isHardLevel = false;
        for (int i = 0; i < DataManager.hardLevel.Length; i++) {
            if (DataManager.stage == DataManager.hardLevel[i]) {
                isHardLevel = true;
                break;
            }
        }
        if (isHardLevel) {
            PanelManager.instance.EnterPanel(PanelType.LevelHard);
        } else {
            PanelManager.instance.EnterPanel(PanelType.Level);
        }
        eventSystem.gameObject.SetActive(true);
    }

    /// <summary>
    /// Checks active LevelBox children only, and calls ShowBox on every one rather than stopping at
    /// the first true.
    /// </summary>
    private bool IsOpenBox() {
        levelBox = GetComponentsInChildren<LevelBox>();
        bool isOpenBox = false;
        for (int i = 0; i < levelBox.Length; i++) {
            if (levelBox[i].ShowBox()) {
                isOpenBox = true;
            }
        }
        return isOpenBox;
    }
}
