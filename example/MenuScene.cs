// The start does the engine's part: it builds the menu scene as the editor would have saved it, runs the player
// loop and hands the user's typed commands (clicks, drags, keys) to the scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using com.amazon.device.iap.cpt;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MenuScene
{
    public GameObject root;
    public RagdollMoveController limb;

    /// <summary>
    /// Starts anew and builds the scene under an inactive root, then activates it. Arguments: a build params file
    /// (*.json) and a RuntimePlatform name. No frame runs yet.
    /// </summary>
    public static MenuScene Build(params string[] args)
    {
        // Reset runs before the arguments are read, so the config file and platform set by the
        // loop below are applied after it.
        EngineHost.Reset();
        // Arguments are handled in order, so with two platform names the later one wins; the first
        // argument that is neither form stops the build before any object exists.
        foreach (var arg in args)
        {
            RuntimePlatform platform;
            // EndsWith is case-sensitive, so "params.JSON" falls through to the platform parse.
            // GetFullPath resolves a relative path against the current directory at start-up.
            if (arg.EndsWith(".json")) AMConfigsParser.AMParseJsonConfig.file = Path.GetFullPath(arg);
            else if (Enum.TryParse(arg, out platform)) Application.platform = platform;
            else throw new ArgumentException("unknown argument " + arg);
        }

        // The prices are set before the root is activated at the end of Build, since the shop's
        // Awake hands its buttons to a store at that moment.
        UnityPurchasing.catalogue = new Dictionary<string, string>
        {
            [UnityIAPShop.idConsumable[0]] = "$0.99", [UnityIAPShop.idConsumable[1]] = "$2.49",
            [UnityIAPShop.idConsumable[2]] = "$4.49", [UnityIAPShop.idNonConsumable[0]] = "$1.99"
        };
        // A second price list for the other store, keyed by that store's own product names.
        // ENTITLED marks the one product that is bought once, matching the single non-consumable
        // above.
        AmazonIapV2Impl.catalogue = new Dictionary<string, ProductData>
        {
            ["small"] = new ProductData { ProductType = "CONSUMABLE", Price = "$0.99" },
            ["medium"] = new ProductData { ProductType = "CONSUMABLE", Price = "$2.49" },
            ["large"] = new ProductData { ProductType = "CONSUMABLE", Price = "$4.49" },
            ["noads"] = new ProductData { ProductType = "ENTITLED", Price = "$1.99" }
        };

        var scene = new MenuScene { root = new GameObject("Scene") };
        // The root is built inactive so that no script's Awake runs while its fields are still
        // unset. StickmanShopPopup.Awake, for example, reads removeAdsButton and restoreButton,
        // which are only assigned further down.
        scene.root.SetActive(false);
        var r = scene.root.transform;
        // With ui false the object gets a plain Transform rather than a RectTransform, for objects
        // outside the canvas.
        Make("Main Camera", r, false).AddComponent<Camera>();
        var canvas = Make("Canvas", r).transform;

        var messagePanel = Popup<PopupPanel>("MessagePopup", canvas);
        var message = messagePanel.gameObject.AddComponent<PurchaceMessagePopup>();
        message.panel = messagePanel;
        message.message = Label("Message", messagePanel.transform, "");
        var ok = MakeButton("MessageOK", messagePanel.transform);
        // Listeners run in the order they were added, so OK first closes the message and then
        // calls showAD.
        ok.onClick.AddListener(messagePanel.ClosePanel);
        ok.onClick.AddListener(message.showAD);
        var progress = Popup<PopupPanel>("PurchaseProgress", canvas);
        Label("Purchasing", progress.transform, "Purchasing...");

        var shop = Popup<StickmanShopPopup>("ShopPopup", canvas);
        var shopContent = shop.transform;
        shop.crystalButtons = new[] { InAppButton("Pack1", shopContent), InAppButton("Pack2", shopContent), InAppButton("Pack3", shopContent) };
        shop.noAdsTab = Make("NoAdsTab", shopContent);
        shop.removeAdsButton = InAppButton("RemoveAds", shop.noAdsTab.transform);
        // Enum.GetNames orders the names by value, so with ItemType values 0, 1, 2 and so on, tab
        // i belongs to the type with value i, as OpenItemTab's index expects.
        shop.itemTabs = Enum.GetNames(typeof(ItemType)).Select(type => Make(type + "Tab", shopContent)).ToArray();
        // All item tabs start hidden; OpenTab later shows exactly one of them.
        foreach (var tab in shop.itemTabs) tab.SetActive(false);
        shop.restoreButton = MakeButton("RestoreButton", shopContent);
        MakeButton("CloseShop", shopContent).onClick.AddListener(shop.ClosePanel);
        shop.messagePopup = message;
        shop.purchaseProgress = progress;
        var shopButton = MakeButton("ShopButton", canvas);
        // A lambda is needed because OpenPanel has an optional parameter, and a method group with
        // a parameter cannot bind to the parameterless UnityAction.
        shopButton.onClick.AddListener(() => shop.OpenPanel());
        // This object is always built; StickmanShopPopup.Awake picks AmazonInAppShop or
        // UnityIAPShop by the build's innerID.
        var amazon = Make("AmazonShop", r, false).AddComponent<AmazonInAppShop>();
        amazon.shop = shop;
        amazon.shopButton = shopButton;

        var noAds = MakeButton("NoAdsButton", canvas);
        noAds.onClick.AddListener(noAds.gameObject.AddComponent<noadsBtn>().asdasdas);
        var offer = Make("Kotik", canvas).AddComponent<kotik>();
        offer.error = message;
        offer.shopPopup = shop;
        offer.URL = "https://example.com/no-ads";
        // The fade starts inactive. Its three buttons are therefore invisible to Find, and so to
        // "click", until a script activates the fade.
        offer.fade = Make("KotikFade", offer.transform);
        offer.fade.SetActive(false);
        MakeButton("KotikBuy", offer.fade.transform).onClick.AddListener(offer.ButtonBuy);
        MakeButton("KotikPaid", offer.fade.transform).onClick.AddListener(offer.PaidButton);
        MakeButton("KotikClose", offer.fade.transform).onClick.AddListener(offer.ShowAdOnClosePanel);

        BuildEquipment(canvas);
        Make("StickmanMain", r, false).AddComponent<StickmanMain>();
        BuildLevels(r, canvas);

        // Drag and drop: an item (UI) in SlotA, SlotB that takes only that item, and a world item in no slot.
        var slotA = Make("SlotA", canvas).AddComponent<DragNDropPlaceholder>();
        // Slots sit 200 units left and right of the canvas centre, so a drag moves the pointer a
        // visible distance.
        slotA.transform.localPosition = new Vector3(-200, 0);
        var item = Make("Item", slotA.transform).AddComponent<DragNDropObject>();
        item.gameObject.AddComponent<Image>().sprite = new Sprite("item");
        var slotB = Make("SlotB", canvas).AddComponent<DragNDropPlaceholder>();
        slotB.transform.localPosition = new Vector3(200, 0);
        // SlotB accepts only the listed objects, and its list holds just the item that starts in
        // SlotA.
        slotB.onlyAllowedObjects = true;
        slotB.allowedObjects = new[] { item };
        // A non-UI object with a DragNDropObject but no slot, to drag in the world rather than on
        // the canvas.
        var worldItem = Make("WorldItem", r, false);
        worldItem.transform.localPosition = new Vector3(0, -300);
        worldItem.AddComponent<SpriteRenderer>().sprite = new Sprite("crate");
        worldItem.AddComponent<DragNDropObject>();

        var gridPanel = Make("GridPanel", canvas);
        ((RectTransform)gridPanel.transform).rect = new Rect(0, 0, 600, 400);
        var fitter = Make("Grid", gridPanel.transform).AddComponent<GridCellSizeFitter>();
        fitter.resizeX = true;
        fitter.margins = new Vector2(-20, 0);

        var escape = Make("EscapeKey", r, false).AddComponent<KeyboardKeyEvent>();
        escape.keyCode = KeyCode.Escape;
        // Escape closes the shop. When the shop is already closed, ClosePanel returns at once and
        // raises no events.
        escape.onKeyPresssed.AddListener(shop.ClosePanel);

        var ragdoll = Make("Ragdoll", r, false).AddComponent<RagdollController>();
        ragdoll.isActive = true;
        ragdoll.totalParameters.maxSpeed = 5;
        var limb = Make("Limb", ragdoll.transform, false);
        limb.AddComponent<Rigidbody2D>();
        scene.limb = limb.AddComponent<RagdollMoveController>();
        // scene.limb is the component that Run's "move" command writes moveVector into.
        scene.limb.isControl = true;

        var worldButton = Make("WorldButton", r, false);
        worldButton.transform.localPosition = new Vector3(300, -300);
        worldButton.AddComponent<BoxCollider2D>();
        worldButton.AddComponent<SpriteRenderer>().sprite = new Sprite("button");
        var button = worldButton.AddComponent<WorldButton>();
        button.transition = WorldButton.Transition.SpriteSwap;
        button.pressedSprite = new Sprite("button_pressed");
        button.disabledSprite = new Sprite("button_disabled");
        // WorldButton's click passes the clicked GameObject, which this listener ignores.
        button.onClick.AddListener(go => shop.OpenPanel());

        var variables = Make("GameVariables", canvas).AddComponent<GameVaraibles>();
        variables.LevelLabel = Label("LevelLabel", canvas, "Level 1");
        variables.HintLabel = Label("HintLabel", canvas, "Drag the item to a slot");
        variables.ScoreLabel = Label("ScoreLabel", canvas, "0");

        // Activating the root now runs Awake on every script at once, with all the references set
        // above already in place.
        scene.root.SetActive(true);
        return scene;
    }

    /// <summary>
    /// Builds one slot button and one closed picker for each BodyPart value, then wires them to the
    /// controller's named fields.
    /// </summary>
    static void BuildEquipment(Transform canvas)
    {
        var equipment = Make("Equipment", canvas).AddComponent<EquipmentButtonsController>();
        var slots = new List<EquipmentIconButton>();
        var pickers = new List<EquipmentPopupController>();
        // Enum.GetValues returns the values sorted, so list position equals the enum value only if
        // BodyPart runs 0, 1, 2 and so on; the lookups below rely on that.
        foreach (BodyPart part in Enum.GetValues(typeof(BodyPart)))
        {
            var slot = Make(part + "Slot", equipment.transform).AddComponent<EquipmentIconButton>();
            Make("Icon", slot.transform).AddComponent<Image>();
            slots.Add(slot);
            var picker = Popup<EquipmentPopupController>(part + "Picker", equipment.transform);
            picker.bodyPart = part;
            pickers.Add(picker);
        }
        equipment.leftHandButton = slots[(int)BodyPart.LeftHand];
        equipment.rightHandButton = slots[(int)BodyPart.RightHand];
        equipment.headButton = slots[(int)BodyPart.Head];
        equipment.bodyButton = slots[(int)BodyPart.Chest];
        equipment.legsButton = slots[(int)BodyPart.Legs];
        equipment.leftHandPopup = pickers[(int)BodyPart.LeftHand];
        equipment.rightHandPopup = pickers[(int)BodyPart.RightHand];
        equipment.headPopup = pickers[(int)BodyPart.Head];
        equipment.bodyPopup = pickers[(int)BodyPart.Chest];
        equipment.legsPopup = pickers[(int)BodyPart.Legs];
        equipment.emptyBack = new Sprite("emptyBack");
        equipment.bronzeBack = new Sprite("bronzeBack");
        equipment.silverBack = new Sprite("silverBack");
        equipment.goldenBack = new Sprite("goldenBack");
        // The icons are named after the items.
        Func<ItemType, Sprite[]> icons = type => AllXmlParameters.itemsInfo.GetAllItems(new[] { type }, true, true).Select(i => new Sprite(i.id)).ToArray();
        equipment.weaponIcons = icons(ItemType.Weapon);
        equipment.shieldIcons = icons(ItemType.Shield);
        equipment.helmetIcons = icons(ItemType.Helmet);
        equipment.bodyClothIcons = icons(ItemType.Chestguard);
        equipment.bootsIcons = icons(ItemType.Boots);
    }

    static void BuildLevels(Transform r, Transform canvas)
    {
        // levelsTotal is 3, matching the three buttons built below.
        Make("LevelManager", r, false).AddComponent<LevelManager>().levelsTotal = 3;
        Sprite starOn = new Sprite("starOn"), starOff = new Sprite("starOff");
        var levels = Make("Levels", canvas).transform;
        for (int i = 0; i < 3; i++)
        {
            var level = Make("Level" + (i + 1), levels).AddComponent<NTStarLevelButton>();
            level.levelIndexLabel = Label("Label", level.transform, "");
            level.star1 = Make("Star1", level.transform).AddComponent<Image>();
            level.star2 = Make("Star2", level.transform).AddComponent<Image>();
            level.star3 = Make("Star3", level.transform).AddComponent<Image>();
            level.starOn = starOn;
            level.starOff = starOff;
            // Indices are 0 to 2 while the object names run Level1 to Level3; the label starts
            // empty.
            level.levelIndex = i;
        }

        Sprite inactiveStar = new Sprite("finishStarOff"), activeStar = new Sprite("finishStarOn");
        for (int i = 1; i <= 3; i++)
        {
            var star = Make("FinishStar" + i, canvas);
            // Each finish star starts showing its inactive sprite.
            star.AddComponent<Image>().sprite = inactiveStar;
            var finishStar = star.AddComponent<FinishStar>();
            // FinishStar keeps these two sprites in private fields, so they can only be set
            // through reflection.
            SetField(finishStar, "InactiveStar", inactiveStar);
            SetField(finishStar, "ActiveStar", activeStar);
        }
        var cup = Make("FinishCup", canvas);
        cup.AddComponent<Image>();
        // Four sprites, cup0 to cup3, built in that order.
        cup.AddComponent<FinishStarCup>().starsAndCup = Enumerable.Range(0, 4).Select(n => new Sprite("cup" + n)).ToArray();
    }

    // A field the scene sets that the script keeps private.
    static void SetField(object target, string field, object value)
    {
        // Only private instance fields declared on the object's own type are found. With a
        // misspelt or renamed field, GetField returns null and SetValue throws during Build.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Make(string name, Transform parent, bool ui = true)
    {
        // UI objects need a RectTransform to be laid out on the canvas; others keep a plain
        // Transform.
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // With worldPositionStays false, the child keeps the local position, rotation and scale it
        // was made with.
        go.transform.SetParent(parent, false);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button MakeButton(string name, Transform parent)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    // The price label starts hidden, the "Buy" label shown.
    static InAppButtonScript InAppButton(string name, Transform parent)
    {
        var button = MakeButton(name, parent);
        var inApp = button.gameObject.AddComponent<InAppButtonScript>();
        inApp.button = button;
        // The price label starts inactive; the "Buy" label stays visible.
        inApp.price = Label("Price", button.transform, "");
        inApp.price.gameObject.SetActive(false);
        inApp.buyText = Label("BuyText", button.transform, "Buy");
        return inApp;
    }

    // Saved closed: hidden and out of the pointer's reach.
    static T Popup<T>(string name, Transform parent) where T : PopupPanel
    {
        // AddComponent<T> also adds the CanvasGroup required by PopupPanel, which is why
        // GetComponent finds one here.
        var popup = Make(name, parent).AddComponent<T>();
        var group = popup.GetComponent<CanvasGroup>();
        group.alpha = 0;
        // With blocksRaycasts off, Reachable rejects the popup and every object under it, so
        // "click" cannot hit a closed popup's buttons.
        group.blocksRaycasts = false;
        return popup;
    }

    /// <summary>
    /// Runs one typed command, then a second of frames (but after frames, show and quit). False on quit.
    /// </summary>
    public bool Run(string command)
    {
        // Repeated spaces give no empty words, and a blank line returns before any frame runs.
        var words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try
        {
            var data = new PointerEventData();
            switch (words[0])
            {
                case "quit":
                    return false;
                case "click":
                    // Pointer-down handlers run before click handlers, all on the found object
                    // itself, and no pointer-up is sent.
                    var target = Find(words[1]);
                    foreach (var handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(data);
                    foreach (var handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
                    break;
                case "drag":
                    // A missing word throws IndexOutOfRangeException, which the catch prints like
                    // any other error.
                    GameObject item = Find(words[1]), slot = Find(words[2]);
                    foreach (var handler in item.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(data);
                    // The pointer moves to the slot's world position between begin-drag and drag,
                    // so drag handlers read the drop point. OnDrop on the slot runs before
                    // OnEndDrag on the item.
                    Input.mousePosition = slot.transform.position;
                    foreach (var handler in item.GetComponents<IDragHandler>()) handler.OnDrag(data);
                    foreach (var handler in slot.GetComponents<IDropHandler>()) handler.OnDrop(data);
                    foreach (var handler in item.GetComponents<IEndDragHandler>()) handler.OnEndDrag(data);
                    break;
                case "key":
                    // The key name ignores case, so "key escape" presses KeyCode.Escape.
                    Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "move":
                    // Invariant culture always reads "1.5" with a dot, whatever the machine's
                    // locale; "move 1.5 0" sets (1.5, 0).
                    limb.moveVector = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "net":
                    // Only "off" cuts the network; any other word, "on" included, makes it
                    // reachable over LAN.
                    Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "cross":
                    AMEvents.Ad.ClickCross();
                    break;
                case "call":
                    // Only the fourth word is used as the argument; any later words are ignored.
                    Call(Find(words[1]), words[2], words.Skip(3).FirstOrDefault());
                    break;
                case "frames":
                    // This returns without the usual 60 frames, so only the requested count runs.
                    EngineHost.RunFrames(int.Parse(words[1]));
                    return true;
                case "show":
                    // Starts from every active root and recurses; no frames run after it.
                    foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Show(t, "");
                    return true;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    return true;
            }
        }
        catch (Exception e)
        {
            // A method called through reflection throws a TargetInvocationException, so the inner
            // exception's message is the one printed. The 60 frames still run after a failed
            // command.
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
        EngineHost.RunFrames(60);
        return true;
    }

    // An active object that the pointer can reach: no CanvasGroup above it blocks it.
    static GameObject Find(string name)
    {
        // FindObjectsOfType returns only active objects. With two reachable objects of the same
        // name, whichever comes first in its result is used.
        var found = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name && Reachable(t));
        if (found == null) throw new ArgumentException("no object " + name + " in reach");
        return found.gameObject;
    }

    static bool Reachable(Transform t)
    {
        var group = t.GetComponent<CanvasGroup>();
        // Walks up to the root, so any blocking CanvasGroup above the object hides it. A button in
        // a closed popup fails at the popup's group.
        return (group == null || group.blocksRaycasts) && (t.parent == null || Reachable(t.parent));
    }

    // As the engine's SendMessage: the first script on the object with that method gets the call, with an
    // optional whole number or text.
    static void Call(GameObject target, string method, string argument)
    {
        int number;
        // "5" and "-3" become ints, "abc" stays a string, and no argument means the parameterless
        // overload is looked up.
        object value = int.TryParse(argument, out number) ? number : (object)argument;
        var types = argument == null ? Type.EmptyTypes : new[] { value.GetType() };
        foreach (var script in target.GetComponents<MonoBehaviour>())
        {
            // GetMethod with types finds public methods only, and only with exactly that parameter
            // type, so a method taking float does not match "5".
            var m = script.GetType().GetMethod(method, types);
            if (m == null) continue;
            m.Invoke(script, argument == null ? null : new[] { value });
            return;
        }
        throw new ArgumentException("no method " + method + " on " + target.name);
    }

    // What the screen shows: each active, unhidden object with its texts, sprites, state, position and scale.
    static void Show(Transform t, string indent)
    {
        var group = t.GetComponent<CanvasGroup>();
        // A hidden object skips its whole subtree.
        if (!t.gameObject.activeInHierarchy || group != null && group.alpha == 0) return;
        var line = indent + t.name;
        // The world position is printed only when x or y is non-zero, and the scale only when it
        // is not 1.
        if (t.position.x != 0 || t.position.y != 0) line += " at " + (Vector2)t.position;
        if (t.localScale.x != 1 || t.localScale.y != 1) line += " scale " + (Vector2)t.localScale;
        foreach (var component in t.GetComponents<Component>())
        {
            // A popup opened animated starts at alpha 0 and gains 0.1 per frame, so it appears
            // after one frame at 0.1 and loses its alpha note once it reaches 1, ten frames in.
            if (component is CanvasGroup && group.alpha < 1) line += " alpha " + group.alpha.ToString(CultureInfo.InvariantCulture);
            if (component is Text text && text.enabled) line += " text \"" + text.text + "\"";
            if (component is Image image && image.enabled) line += " image " + Describe(image.sprite, image.color);
            if (component is SpriteRenderer sprite) line += " sprite " + Describe(sprite.sprite, sprite.color);
            if (component is Button button) line += " interactable " + button.interactable;
            if (component is WorldButton worldButton) line += " interactable " + worldButton.interactable;
            if (component is GridLayoutGroup grid) line += " cell " + grid.cellSize;
            if (component is Rigidbody2D body) line += " velocity " + body.velocity;
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
    }

    static string Describe(Sprite sprite, Color color)
    {
        // A missing or destroyed sprite prints "none"; alpha is printed only below 1.
        return (sprite ? sprite.name : "none") + (color.a < 1 ? " alpha " + color.a.ToString(CultureInfo.InvariantCulture) : "");
    }
}
