/*
 * Builds in code the object tree that the game's scripts look up, then brings it up the way a
 * fresh launch would. Start resets the player loop, the game's statics and the host's own lists,
 * points the saved data at the given folder, and calls Build. Build places the managers, panels
 * and scene roots, then hands every recorded script to FillAll. FillAll fills each empty
 * serialized field with a generated child, a shared scene script, a prefab under Prefabs, or a
 * blank asset. The Lengths, PrefabFields, Extras and Inside tables steer that filling, looked up
 * by "Class.field" keys from Key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The host's part of the game: what Unity does before and around the scripts. It builds the scene the
    // scripts look up (there is no scene file), runs Awake/OnEnable/Start and the frame loop, and turns a
    // player's typed commands into button presses, screen taps and key presses.
    public static partial class Host
    {
        /// <summary>
        /// Every type lookup by name (T) and every static reset searches only the assembly that
        /// holds DataManager.
        /// </summary>
        static readonly Assembly Game = typeof(DataManager).Assembly;
        /// <summary>
        /// Instance members of any visibility; FieldOf adds Static and Fill adds DeclaredOnly on
        /// top of this.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Order matters: the first sceneScripts entries come from Build, and anything after them
        /// was added while filling. Only game MonoBehaviours land here, so engine components such
        /// as Text or Canvas are never filled.
        /// </summary>
        static readonly List<Component> built = new List<Component>();   // every script the host added
        public static GameObject Prefabs, EventSystem;

        // Where a message to the platform goes as it happens; null: into the answer of the current command.
        public static Action<string> Echo;
        /// <summary>
        /// Holds Say output while Echo is null; Start empties it, so each start begins with no
        /// leftover lines.
        /// </summary>
        static readonly StringBuilder pending = new StringBuilder();
        static int errorsSeen;

        // ---------------------------------------------------------------- start

        // Like a fresh start of the app: everything destroyed, the game's statics back to their initial values,
        // the saved data read from persistentDataPath, the scene built, Awake/OnEnable/Start run.
        public static void Start(string persistentDataPath)
        {
            // The loop is reset before statics and lists are cleared, and Build runs only after
            // PlayerPrefs.Reload, so scripts brought up by Begin read the reloaded prefs.
            PlayerLoop.Reset();
            ResetStatics();
            built.Clear();
            pending.Clear();
            errorsSeen = 0;
            // A null path keeps the current persistentDataPath; otherwise the folder is created
            // before it is assigned, so later reads and writes find it.
            if (persistentDataPath != null)
            {
                Directory.CreateDirectory(persistentDataPath);
                Application.persistentDataPath = persistentDataPath;
            }
            PlayerPrefs.Reload();
            // Platform messages are indented and sent through Say, so they either reach Echo at
            // once or collect in pending for the current command.
            PlayerLoop.OnMessage = m => Say("  platform: " + m);
            Build();
            PlayerLoop.Begin();
            PlayerLoop.Run(1f);
        }

        static void Say(string line)
        {
            // Echo wins whenever it is set; pending only fills while Echo is null.
            if (Echo != null) Echo(line); else pending.AppendLine(line);
        }

        // The game's static fields back to their initial values: non-readonly ones to default, then each type's
        // static constructor again.
        static void ResetStatics()
        {
            // Types from the engine and plugin namespaces are skipped, as are open generic types,
            // whose statics cannot be set or initialized without type arguments.
            var types = Game.GetTypes().Where(t => !IsEngine(t) && !t.ContainsGenericParameters).ToList();
            foreach (var t in types)
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral)
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // Initializers run only after every type's fields are cleared, in the order GetTypes
            // returns the types, so an initializer that reads another type's static sees that
            // type's value as cleared or rerun by then.
            foreach (var t in types) if (t.TypeInitializer != null) RunStaticConstructor(t);
        }

        // ConstructorInfo.Invoke does not run a type initializer a second time; a call from IL does.
        static void RunStaticConstructor(Type t)
        {
            // skipVisibility is true and the method is attached to the type's module, so IL can
            // call the private type initializer.
            var dm = new System.Reflection.Emit.DynamicMethod("cctor_" + t.Name, null, Type.EmptyTypes, t.Module, true);
            var il = dm.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            dm.Invoke(null, null);
        }

        static bool IsEngine(Type t)
        {
            string ns = t.Namespace ?? "";
            // Prefix matches, so any namespace that merely begins with one of these strings also
            // counts as engine code.
            return ns.StartsWith("UnityEngine") || ns.StartsWith("DG") || ns.StartsWith("Spine");
        }

        // ---------------------------------------------------------------- encrypt (build step)

        // Map/LevelNNN.xml -> Resources/Map/LevelNNN.txt (below the Assets folder) by the project's own EncryptData.
        public static bool Encrypt()
        {
            // Only an EncryptData object is created. Encrypt does not call Start or Build, so a
            // single loop step runs just that script's setup.
            PlayerLoop.Reset();
            // The source folder is Map, one level above dataPath; the output goes to
            // Resources/Map, where GameManager.Initialize later loads Map/LevelNNN.
            string map = Path.GetFullPath(Path.Combine(Application.dataPath, "../Map"));
            string outDir = Path.Combine(Application.dataPath, "Resources/Map");
            Directory.CreateDirectory(outDir);
            new GameObject("EncryptData").AddComponent<EncryptData>();
            PlayerLoop.Begin();
            PlayerLoop.Step();
            foreach (var e in PlayerLoop.Errors) Console.Error.WriteLine("encrypt: " + e);
            // Any error from the single step makes the build step fail; the errors are printed
            // first.
            if (PlayerLoop.Errors.Count > 0) return false;
            // The count printed is LevelButtonManager.levelCount as it stands after the
            // EncryptData step.
            Console.WriteLine("encrypt: " + LevelButtonManager.levelCount + " levels -> " + Path.GetFullPath(outDir));
            return true;
        }

        // ---------------------------------------------------------------- building blocks

        static GameObject New(string name, GameObject parent, params Type[] comps)
        {
            var go = new GameObject(name);
            // A null parent leaves the object at the root. Components go through Add, so game
            // scripts on the object are recorded for filling.
            if (parent != null) go.transform.SetParent(parent.transform);
            foreach (var t in comps) Add(go, t);
            return go;
        }

        static Component Add(GameObject go, Type t)
        {
            var c = go.AddComponent(t);
            // Only game scripts are recorded; engine components and types filtered by IsEngine are
            // never handed to Fill.
            if (c is MonoBehaviour && !IsEngine(t)) built.Add(c);
            return c;
        }

        /// <summary>
        /// Returns null when no such type exists; Build relies on that to fall back with ??.
        /// </summary>
        static Type T(string name) { return Game.GetType(name); }

        static FieldInfo FieldOf(Type t, string name)
        {
            // Walks up the base classes because DeclaredOnly hides inherited private fields. The
            // most derived declaration wins, and null comes back when no class declares the name.
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        /// <summary>
        /// A missing field name gives a null FieldInfo, so Set and Get then throw a
        /// NullReferenceException instead of failing quietly.
        /// </summary>
        static void Set(object target, string field, object value) { FieldOf(target.GetType(), field).SetValue(target, value); }

        // a private field of a script, read as the player sees its effect
        static object Get(object target, string field) { return FieldOf(target.GetType(), field).GetValue(target); }

        static GameObject Label(GameObject parent, string name, params string[] translations)
        {
            // Each label carries a Text and a Language. Language.textValue gets one string per
            // language, in the order passed; both labels below pass 16.
            var go = New(name, parent, typeof(Text), typeof(Language));
            Set(go.GetComponent<Language>(), "textValue", translations);
            return go;
        }

        // ---------------------------------------------------------------- the scene

        static void Build()
        {
            // A bare object with no components. MakeObject hands it to any field named
            // eventSystem, so GameManager's SetActive calls switch this object on and off.
            EventSystem = New("EventSystem", null);

            // Manager: the app-wide scripts
            var manager = New("Manager", null);
            New("DataManager", manager, typeof(DataManager));
            var audio = New("AudioManager", manager, typeof(AudioManager));
            New("Sound", audio, typeof(AudioSource));
            New("Music", audio, typeof(AudioSource));
            New("EffectManager", manager, typeof(EffectManager));
            New("ADManager", manager, typeof(ADManager));
            var sceneManager = New("SceneManager", manager, typeof(SceneManager));
            var panelManager = New("PanelManager", manager, typeof(Canvas), typeof(PanelManager));
            var panels = new List<GameObject>();
            // One panel per PanelType. The script is the class named "Panel" plus the enum name
            // when it exists, else PanelBase; LevelHard reuses PanelLevel. For example,
            // PanelType.Pause gets PanelPause if the assembly has it.
            foreach (PanelType type in Enum.GetValues(typeof(PanelType)))
            {
                Type script = type == PanelType.LevelHard ? typeof(PanelLevel) : T("Panel" + type) ?? typeof(PanelBase);
                var panel = New(type.ToString(), panelManager, typeof(CanvasGroup));
                // The child is created before the script is added, so it is child 0 when the
                // script looks for it.
                New("Panel", panel);                      // PanelBase.panel = GetChild(0)
                Add(panel, script);
                panels.Add(panel);
            }
            // This works because each panel object is named after its enum value; the title goes
            // under that panel's first child.
            var pause = panelManager.transform.Find("Pause").gameObject;
            Label(pause.transform.GetChild(0).gameObject, "Title", "Settings", "Ajustes", "Definições", "الإعدادات", "Paramètres",
                "設定", "Einstellungen", "설정", "設置", "सेटिंग्स", "Настройки", "Impostazioni", "Pengaturan", "Ayarlar", "Instellingen", "Inställningar");
            var notify = New("SystemNotify", null, typeof(SystemNotify));

            // Main scene
            var main = New("MainScene", null, typeof(Canvas), typeof(MainScene), typeof(UI_MainSceneAni), typeof(MainPenguinAni));
            // playButton is set explicitly before FillAll runs; Fill skips non-null fields, so
            // this object is kept.
            var playButton = New("playButton", main, typeof(Image), typeof(Button));
            Set(main.GetComponent<UI_MainSceneAni>(), "playButton", playButton);
            Label(playButton, "Text", "Play", "Jugar", "Jogar", "لعب", "Jouer", "プレイ", "Spielen", "플레이", "開始",
                "खेलें", "Играть", "Gioca", "Main", "Oyna", "Spelen", "Spela");

            // Level scene: the map and its buttons
            var level = New("LevelScene", null, typeof(Canvas));
            var map = New("LevelButtonManager", level, typeof(LevelButtonManager));
            // The y value of 49000 sets where the map starts.
            map.transform.localPosition = new Vector3(0, 49000, 0);   // the scene's start, near the map's top clamp
            // The three slices hold levels 1–30, 31–61 and 62–91, that is 30 + 31 + 30 = 91
            // buttons. Each slice's buttonCount gets the number of buttons before it.
            int[] sliceStart = { 0, 30, 61 }, sliceCount = { 30, 31, 30 };
            float[] sliceHeight = { 4617, 4811, 4661 };
            // Keyed by level number; each value is a five-entry bonus array copied into the
            // LevelBox that sits beside that level's button.
            var boxes = new Dictionary<int, int[]> {
                { 5, new[] { 10, 1, 0, 0, 0 } }, { 12, new[] { 0, 1, 1, 1, 0 } }, { 20, new[] { 10, 0, 0, 0, 1 } },
                { 30, new[] { 20, 1, 1, 0, 0 } }, { 45, new[] { 0, 0, 0, 0, 2 } }, { 60, new[] { 30, 1, 1, 1, 0 } },
                { 75, new[] { 20, 0, 0, 0, 3 } }, { 90, new[] { 40, 2, 2, 2, 0 } } };
            var slices = new GameObject[3];
            for (int s = 0; s < 3; s++)
            {
                var slice = slices[s] = New("MapSliced" + s, map, typeof(Image), typeof(MapSliced));
                ((RectTransform)slice.transform).sizeDelta = new Vector2(720, sliceHeight[s]);
                Set(slice.GetComponent<MapSliced>(), "buttonCount", sliceStart[s]);
                for (int i = 0; i < sliceCount[s]; i++)
                {
                    // Button numbers are 1-based across all slices; for example, slice 1 with i =
                    // 0 is LevelButton31.
                    int n = sliceStart[s] + i + 1;
                    var b = New("LevelButton" + n, slice, typeof(Image), typeof(Button), typeof(LevelButton));
                    // Columns cycle through x = -200, 0, 200, and rows climb 150 per button from
                    // the slice's bottom edge. For example, slice 0 with i = 4 gives x = 0 and y =
                    // -2308.5 + 750 = -1558.5.
                    b.transform.localPosition = new Vector3((i % 3 - 1) * 200, -sliceHeight[s] / 2 + 150 * (i + 1), 0);
                    if (boxes.TryGetValue(n, out var bonus))
                    {
                        var box = New("LevelBox" + n, slice, typeof(Image), typeof(LevelBox));
                        Set(box.GetComponent<LevelBox>(), "index", n);
                        Set(box.GetComponent<LevelBox>(), "bonus", bonus);
                    }
                }
            }
            // Filled explicitly, so Fill leaves mapSliced alone and the map sees exactly these
            // three slices.
            Set(map.GetComponent<LevelButtonManager>(), "mapSliced", slices);
            New("Gold", level, typeof(Gold));
            New("GoldSilver", level, typeof(GoldSilver));
            var strength = New("Strength", level, typeof(Strength));
            var unlimited = New("UnlimitedIcon", strength, typeof(Image), typeof(ShowUnlimitedTime));
            // Strength.icon is set to the one unlimited-time icon; Lengths lists it with length 1
            // as well.
            Set(strength.GetComponent<Strength>(), "icon", new[] { unlimited });
            New("EnterDaily", level, typeof(Image), typeof(Button), typeof(EnterDaily));
            New("EnterDailyTask", level, typeof(Image), typeof(Button), typeof(EnterDailyTask));
            New("EnterMap", level, typeof(Image), typeof(Button), typeof(EnterMap));
            New("EnterPuzzle", level, typeof(Image), typeof(Button), typeof(EnterPuzzle));
            var video = New("EnterVideo", level, typeof(Image), typeof(Button), typeof(EnterVideo));
            // SystemNotify's gift array points at the EnterVideo button instead of a generated
            // object.
            Set(notify.GetComponent<SystemNotify>(), "gift", new[] { video });
            New("GoodIcon", level, typeof(Image), typeof(Button), typeof(GoodIcon));
            New("OpenFish", level, typeof(Canvas), typeof(Image), typeof(Button), typeof(OpenFish));
            New("SaleOff", level, typeof(Image), typeof(Button), typeof(SaleOff));
            New("MenuButton", level, typeof(Image), typeof(Button), typeof(MenuButton));
            New("LoadIcon", level, typeof(Image), typeof(Button), typeof(LoadIcon));

            // Play scene: the game, its UI, the tips
            var play = New("PlayScene", null, typeof(Canvas), typeof(UI_PlaySceneAni));
            var gm = New("GameManager", play, typeof(GameManager));
            // the save slot: a collider at savePos, behind the cards
            var slot = New("SaveSlot", gm, typeof(Image), typeof(BoxCollider));
            // savePos is read from GameManager's field initializer, (2.5, -4, 0), so the slot
            // lands at (2.5, -4, 1). GameManager.Update compares the raycast hit with
            // saveSlot.transform, so this collider is what makes taps on the save area count.
            slot.transform.position = gm.GetComponent<GameManager>().savePos + new Vector3(0, 0, 1);
            gm.GetComponent<GameManager>().saveSlot = slot.GetComponent<BoxCollider>();
            New("GameUIManager", play, typeof(GameUIManager));
            New("TipManager", play, typeof(TipManager));
            New("StartTip", play, typeof(StartTip));
            // Each scene gets its own Gold object. Fields typed Gold resolve to the first one, the
            // level scene's, because Make reuses the first matching scene script.
            New("Gold", play, typeof(Gold));
            New("FallPuzzle", play, typeof(SpriteRenderer), typeof(FallPuzzle));

            // Fish scene: the aquarium
            var fish = New("FishScene", null, typeof(Canvas));
            New("FishSpawn", fish, typeof(FishSpawn));
            New("ClickFishModel", fish, typeof(ClickFishModel));
            var fishButtons = New("FishSceneButton", fish, typeof(FishSceneButton));
            var fishSlot = New("FishSlot", fish, typeof(FishSlot));
            var foodSlot = New("FoodSlot", fish, typeof(FoodSlot));
            // The fish and food slot objects are passed in, so Fill does not make new ones.
            Set(fishButtons.GetComponent<FishSceneButton>(), "slot", new[] { fishSlot, foodSlot });
            New("Gold", fish, typeof(Gold));
            New("GoldSilver", fish, typeof(GoldSilver));

            // SceneManager gets the root objects for each screen; the level screen lists both its
            // root and the map.
            var sm = sceneManager.GetComponent<SceneManager>();
            sm.mainGo = new[] { main };
            sm.levelGo = new[] { level, map };
            sm.playGo = new[] { play };
            sm.fishGo = new[] { fish };

            // Prefabs must exist before FillAll, because MakeObject parents every prefab-like
            // object under it.
            Prefabs = New("Prefabs", null);
            FillAll();
            // buttons the scene wires to a method with an index
            var dailyTask = panelManager.transform.Find("DailyTask").GetComponent<PanelDailyTask>();
            // These run after FillAll because collectButton and mapImage are created during
            // filling; Extras gives each mapImage its Button. Copying i into n gives each listener
            // its own index; capturing the shared loop variable would give every listener the
            // final value.
            for (int i = 0; i < dailyTask.collectButton.Length; i++) { int n = i; dailyTask.collectButton[i].onClick.AddListener(() => dailyTask.Collect(n)); }
            var panelMap = panelManager.transform.Find("Map").GetComponent<PanelMap>();
            for (int i = 0; i < panelMap.mapImage.Length; i++) { int n = i; panelMap.mapImage[i].GetComponent<Button>().onClick.AddListener(() => panelMap.MoveMap(n)); }

            // Everything except the managers, MainScene, SystemNotify and EventSystem ends up
            // inactive. Prefabs stay inactive, so copies made from them start inactive too, which
            // is why GameManager.GetCard activates each card.
            foreach (var p in panels) p.SetActive(false);
            level.SetActive(false);
            play.SetActive(false);
            fish.SetActive(false);
            Prefabs.SetActive(false);
        }

        // ---------------------------------------------------------------- serialized fields

        // Array lengths, as the code indexes them ("Class.field"); others: Sprite/Font/string/value arrays 30,
        // object arrays 3.
        static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
        {
            { "PanelBase.button", 2 }, { "PanelBase.particle", 3 },
            { "PanelGoldShop.buttonAni", 6 }, { "PanelGoldShop.giftToolCountText", 6 }, { "PanelGoldShop.giftName", 6 },
            { "PanelGoldShop.goldValue", 6 }, { "PanelGoldShop.goldPrice", 6 }, { "PanelBigGiftBonusGet.giftToolCountText", 6 },
            { "PanelToolShop.textGo", 6 }, { "PanelToolUnLock.textGo", 6 },
            { "PanelHelp.text", 5 }, { "PanelLanguage.mark", 16 },
            { "PanelFish.slot", 8 }, { "PanelFish.title", 8 }, { "PanelFish.scrollFishGo", 8 }, { "PanelFish.slotImage", 8 }, { "PanelFish.fishGo", 8 },
            { "PanelFood.slot", 8 }, { "PanelFood.foodGo", 8 }, { "PanelFood.foodStar", 8 }, { "PanelFood.foodDescribe", 8 },
            { "PanelFail.fishTarget", 5 }, { "PanelFail.fishIce", 5 }, { "PanelFail.cardTarget", 8 }, { "PanelFail.mark", 8 },
            { "PanelPoolCapacity.star", 5 }, { "PanelPoolCapacity.capacityText", 2 },
            { "PanelPuzzle.mark", 6 }, { "PanelPuzzle.mapSprite", 6 }, { "FallPuzzle.sprite", 6 }, { "PanelPuzzle.mask4Piece", 4 }, { "PanelPuzzle.mask9Piece", 9 },
            { "PanelMap.levelText", 10 }, { "PanelMap.lockImage", 10 }, { "PanelMap.goText", 10 }, { "PanelMap.starText", 10 }, { "PanelMap.mapImage", 10 },
            { "PanelDaily.collectedGo", 7 }, { "PanelDaily.markGo", 7 }, { "PanelDaily.slotImage", 7 }, { "PanelDaily.tittleOutline", 7 }, { "PanelDaily.numOutline", 7 },
            { "PanelMoreGame.iconImage", 5 }, { "PanelMoreGame.mark", 5 }, { "PanelDownload.adbutton", 2 },
            { "PanelBoxBonusPanel.fishPrefab", 8 },
            { "FishSpawn.fishPrefab", 8 }, { "FishSpawn.fishFoodPrefab", 8 }, { "FishSpawn.feedFoodPrefab", 8 },
            { "FishSlot.slot", 8 }, { "FishSlot.lockGo", 8 }, { "FishSlot.priceGo", 8 }, { "FishSlot.priceText", 8 }, { "FishSlot.fishGo", 8 }, { "FishSlot.mask", 8 },
            { "FoodSlot.slot", 8 }, { "FoodSlot.lockGo", 8 }, { "FoodSlot.priceGo", 8 }, { "FoodSlot.priceText", 8 }, { "FoodSlot.mask", 8 },
            { "FishSceneButton.buttonImage", 2 }, { "FishSceneButton.buttonText", 2 },
            { "UI_CardTarget.targetSlot", 8 }, { "UI_CardTarget.targetCard", 8 }, { "UI_CardTarget.targetMark", 8 },
            { "UI_CardTarget.targetFish", 5 }, { "UI_CardTarget.targetIce", 5 }, { "StartTip.fish", 5 },
            { "UI_Combo.fireGo", 2 }, { "UI_Combo.numImage", 2 }, { "ShowNumber.numImage", 5 }, { "Num_ShowScore.image", 5 },
            { "MapSliced.ani", 2 }, { "LoadIcon.image", 2 }, { "OpenFish.icons", 3 }, { "OpenFish.image", 3 },
            { "SaleOff.timer", 1 }, { "SaleOff.image", 1 }, { "SaleOff.text", 1 }, { "Strength.icon", 1 },
        };

        // Fields that hold a prefab (an object outside the scene that the code instantiates).
        static readonly HashSet<string> PrefabFields = new HashSet<string>
        {
            "EffectManager.passGameHandEffect", "EffectManager.passGameBossEffect", "EffectManager.goldAddEffect",
            "FishGold.gold", "UI_CardTarget.harmmer", "UI_CardTarget.harmmerEffect",
        };

        // What an object made for a field carries besides its own component (index: its place in an array).
        static readonly Dictionary<string, Action<GameObject, int>> Extras = new Dictionary<string, Action<GameObject, int>>
        {
            { "LevelButton.indexText", (go, i) => Add(go, typeof(Outline)) },
            { "UI_CardTarget.targetSlot", (go, i) => Add(go, typeof(Canvas)) },
            { "UI_CardTarget.targetFish", (go, i) => { Add(go, typeof(Animation)); Add(go, typeof(FishAniPlay)); } },
            { "PanelFail.cardTarget", (go, i) => New("Card", go, typeof(Image)) },
            { "PanelMap.mapImage", (go, i) => Add(go, typeof(Button)) },
            { "StartTip.comboText", (go, i) => Add(go, typeof(Text)) },
            { "PanelLevel.comboText", (go, i) => Add(go, typeof(Text)) },
            { "PanelLevel.fishText", (go, i) => Add(go, typeof(Text)) },
            { "MapSliced.light", (go, i) => New("Effect", go) },
            { "FishGold.gold", (go, i) => { New("Value", go, typeof(Text), typeof(ShowNumber)); New("Icon", go, typeof(Image)); } },
            { "FishSpawn.fishPrefab", (go, i) => {
                // Each fish prefab's Fish gets fishType equal to its array index, so fishPrefab[3]
                // holds fishType 3. Its collider and Model child with an Animation are added
                // beside it.
                Set(Add(go, typeof(Fish)), "fishType", i);
                Add(go, typeof(BoxCollider));
                New("Model", go, typeof(Animation)); } },
            { "FishSpawn.fishhungerPrefab", (go, i) => Add(go, typeof(FishHunger)) },
            { "FishSpawn.fishGoldPrefab", (go, i) => Add(go, typeof(FishGold)) },
            { "EffectManager.scorePrefab", (go, i) => Add(go, typeof(Num_ShowScore)) },
            { "EffectManager.scoreBluePrefab", (go, i) => Add(go, typeof(Num_ShowScore)) },
            { "TipManager.tipLightPrefab", (go, i) => { Add(go, typeof(SpriteRenderer)); New("Hand", go); New("Light", go, typeof(SpriteRenderer)); } },
        };

        // A field's object that sits inside another field's object (so it shows and hides with it).
        static readonly Dictionary<string, string> Inside = new Dictionary<string, string>
        {
            { "MainScene.moreGameText", "moreGameGo" }, { "PanelPause.moreGameText", "moreGameGo" }, { "MenuButton.countValue", "count" },
            { "UI_UnDoButton.countText", "count" }, { "UI_UnDoButton.priceText", "price" },
        };

        // Number fields that the scene sets (a zero would make a loop spin every frame).
        static void Tune(Component c)
        {
            // Called for each script just before it is filled. Objects added during filling are
            // tuned when the loop reaches them, because FillAll walks the growing list.
            switch (c)
            {
                case FishAniPlay f: f.aniTime = 1f; f.intervalTime = 2f; f.delayTime = 0.5f; break;
                case ShowNumber n: n.interval = 2f; break;
            }
        }

        static bool IsCardPrefab(Type owner, FieldInfo f)
        {
            // Only GameManager.cardPrefab is built as a card with BuildCard; every other field
            // takes the generic path.
            return owner == typeof(GameManager) && f.Name == "cardPrefab";
        }

        static string Key(Type owner, string field)
        {
            // Returns the first "Class.field" key, from the owner up to MonoBehaviour, that any
            // table knows; otherwise it uses the owner's own name. For example, a panel script
            // inheriting PanelBase's button field resolves to "PanelBase.button" and gets length
            // 2.
            for (Type t = owner; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                string k = t.Name + "." + field;
                if (Lengths.ContainsKey(k) || Extras.ContainsKey(k) || PrefabFields.Contains(k)) return k;
            }
            return owner.Name + "." + field;
        }

        /// <summary>
        /// Set once in FillAll; entries after this index were created while filling and are never
        /// shared with other fields.
        /// </summary>
        static int sceneScripts;   // the scripts placed by Build (before filling): a field of their type points to them

        static void FillAll()
        {
            sceneScripts = built.Count;
            // Scripts created while filling join built and are filled in turn, so nested objects
            // such as a prefab's own fields get filled too.
            for (int i = 0; i < built.Count; i++)      // grows while filling
            {
                Tune(built[i]);
                Fill(built[i]);
            }
        }

        // Unity fills what the scene file holds; here: for each serialized field left empty, a child object
        // named after the field (with the field's component), a prefab, a blank asset, or an array of them.
        static void Fill(Component c)
        {
            // Fields are read per class with DeclaredOnly, from the concrete type up to
            // MonoBehaviour, so private fields of base classes are reached as well.
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    // Non-public fields count only if they carry an attribute named
                    // SerializeField; the name is compared instead of the type.
                    if (!f.IsPublic && !f.CustomAttributes.Any(a => a.AttributeType.Name == "SerializeField")) continue;
                    // Fields already set, for example by Build, are kept. Value-type fields box to
                    // non-null here, so only reference fields are ever generated; numbers that
                    // need a value go through Tune.
                    if (f.GetValue(c) != null) continue;
                    object v = Make(c, f, f.FieldType, f.Name, 0);
                    if (v != null) f.SetValue(c, v);
                }
        }

        static object Make(Component owner, FieldInfo f, Type type, string name, int index)
        {
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                string key = Key(owner.GetType(), f.Name);
                // The length comes from Lengths, else 3 for GameObject or component elements and
                // 30 for anything else. Elements are named after the field plus their index, for
                // example slot0 to slot7 for PanelFish.slot.
                int n = Lengths.TryGetValue(key, out var len) ? len
                    : typeof(GameObject) == e || typeof(Component).IsAssignableFrom(e) ? 3 : 30;
                var array = Array.CreateInstance(e, n);
                for (int i = 0; i < n; i++)
                {
                    // Color elements become white; elements that Make returns null for keep the
                    // array's default.
                    object v = e == typeof(Color) ? Color.white : Make(owner, f, e, name + i, i);
                    if (v != null) array.SetValue(v, i);
                }
                return array;
            }
            // Lists start empty, and strings start as "" rather than null.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(string)) return "";
            if (type == typeof(GameObject)) return MakeObject(owner, f, name, null, index);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (typeof(MonoBehaviour).IsAssignableFrom(type) && !IsEngine(type))
                {
                    // A field typed as a game script takes the first Build-placed script of that
                    // type. For example, GameManager.startTip gets the StartTip from the play
                    // scene rather than a new child.
                    var shared = built.Take(sceneScripts).FirstOrDefault(b => type.IsInstanceOfType(b));
                    if (shared != null) return shared;
                }
                var go = MakeObject(owner, f, name, type, index);
                // Transform-typed fields get the new object's transform, including RectTransform,
                // since it derives from Transform. Other component fields get the matching
                // component on that object.
                return typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)CompOf(go, type);
            }
            // Any other engine object, such as a Sprite or AudioClip, gets a blank asset; plain
            // data types return null and the field stays empty.
            if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return Blank(type, name);
            return null;
        }

        static Component CompOf(GameObject go, Type type)
        {
            // GetComponentsInChildren also returns children that Extras adds, so the result is
            // narrowed to go's own components. For example, a Button field yields the Button, not
            // the Image added with it.
            return go.GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.gameObject == go && type.IsInstanceOfType(c));
        }

        static GameObject MakeObject(Component owner, FieldInfo f, string name, Type type, int index)
        {
            if (f.Name == "eventSystem") return EventSystem;
            string key = Key(owner.GetType(), f.Name);
            // An object counts as a prefab when it is listed in PrefabFields or its field name
            // contains "prefab" in any case; such objects go under Prefabs instead of the owner.
            bool prefab = PrefabFields.Contains(key) || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            var go = New(name, prefab ? Prefabs : owner.gameObject);
            // Looked up by the owner's own type name, not by Key. It takes effect only when the
            // outer field already holds a GameObject at that moment; otherwise the object stays
            // under the owner.
            if (Inside.TryGetValue(owner.GetType().Name + "." + f.Name, out var outer) && FieldOf(owner.GetType(), outer)?.GetValue(owner) is GameObject box)
                go.transform.SetParent(box.transform);
            if (IsCardPrefab(owner.GetType(), f)) { BuildCard(go); return go; }
            // Plain GameObject fields and Button fields get an Image.
            if (type == null || type == typeof(Button)) Add(go, typeof(Image));
            // Transform types are not added again, since the object already has one.
            if (type != null && !typeof(Transform).IsAssignableFrom(type)) Add(go, type);
            // Extras runs last, so it can add to the object after its main component is in place.
            if (Extras.TryGetValue(key, out var extra)) extra(go, index);
            return go;
        }

        // The card prefab: Card.SetCard takes GetComponentsInChildren<SpriteRenderer>()[0..6] in this order.
        static void BuildCard(GameObject go)
        {
            // The root carries no SpriteRenderer, so the seven children below are indices 0 to 6.
            // The Card and BoxCollider on the root are what GameManager's raycast finds.
            Add(go, typeof(Card));
            Add(go, typeof(BoxCollider));
            foreach (var part in new[] { "bottomEffect", "bottomKnife", "bottom", "mid", "top", "topKnife", "topEffect" })
                New(part, go, typeof(SpriteRenderer));
        }

        // Art is blank: a placeholder asset of the field's type, named after the field.
        static object Blank(Type type, string name)
        {
            UnityEngine.Object o;
            // A Sprite is cut from a new 1×1 texture with its pivot at the corner; other types go
            // through Activator with non-public constructors allowed.
            if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            else o = (UnityEngine.Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
