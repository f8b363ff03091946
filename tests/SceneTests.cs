/*
 * Starts a fresh scene per test through Play and drives it with text commands: frames, click,
 * drag, key, move and call, the last naming an object, a method and its argument. The three
 * classes cover level buttons fed by saved stars, finish stars and cup, drag-and-drop slots, and
 * the grid, keys, limb speed, world buttons and the piped command loop of Program.Main.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LevelAndFinishTests : Play
{
    [Fact]
    public void LevelButtonsShowProgressAndAClickLoadsTheGameAtThatLevel()
    {
        Start();
        // Saved before the first frame so the level buttons read it as they draw. The stored 5 is
        // expected to show as 3 stars, the most a level has.
        PlayerPrefs.SetInt("LevelStars0", 5);
        Run("frames 1");
        var first = Get<NTStarLevelButton>("Level1");
        Assert.Equal("1", first.levelIndexLabel.text);
        Assert.Equal(3, first.stars);
        Assert.Equal("starOn", first.star3.sprite.name);
        // Level2 is expected to open because level 1 has stars, and Level3 to stay locked since
        // level 2 has none.
        Assert.True(Get<Button>("Level2").interactable);
        Assert.Equal("starOff", Get<NTStarLevelButton>("Level2").star1.sprite.name);
        Assert.False(Get<Button>("Level3").interactable);
        Run("click Level2");
        // Labels count from 1 but currentLevel from 0, so Level2 gives 1.
        Assert.Equal(1, LevelManager.instance.currentLevel);
        Assert.Contains("Loaded scene Game", Output);
        // The load destroys each root object not kept across loads, so the scene's root reads as
        // null.
        Assert.True(scene.root == null);
    }

    [Fact]
    public void ALockedLevelIsDimmedUnlessItsTransitionTints()
    {
        Start();
        // Changed before the first frame so it applies when the buttons draw. Both later levels
        // are expected locked, but only Level2, with transition None, dims to half alpha; Level3
        // keeps the ColorTint default and full alpha.
        Get<Button>("Level2").transition = Selectable.Transition.None;
        Run("frames 1");
        Assert.Equal(0.5f, Get<Image>("Level2").color.a);
        Assert.Equal(1f, Get<Image>("Level3").color.a);
        Assert.Equal(1f, Get<Image>("Level1").color.a);
    }

    [Fact]
    public void AnIndexOutOfRangeLogsAndTheButtonDoesNothing()
    {
        Start();
        // Index 3 lies past the last level, so the click only logs and loads no scene.
        Get<NTStarLevelButton>("Level3").levelIndex = 3;
        Run("frames 1", "click Level3");
        Assert.Contains("Incorrect level index: 3", Output);
        Assert.DoesNotContain("Loaded scene", Output);
    }

    [Fact]
    public void FinishStarsLightUpAndTheCupTakesOnlyItsRange()
    {
        Start();
        // Lighting only FinishStar2 leaves FinishStar1 off, and SetStars 3 picks cup3; 4 is past
        // the maximum of 3 and throws.
        Run("frames 1", "call FinishStar2 SetActive", "call FinishCup SetStars 3");
        Assert.Equal("finishStarOn", Get<Image>("FinishStar2").sprite.name);
        Assert.Equal("finishStarOff", Get<Image>("FinishStar1").sprite.name);
        Assert.Equal("cup3", Get<Image>("FinishCup").sprite.name);
        var e = Assert.Throws<Exception>(() => Get<FinishStarCup>("FinishCup").SetStars(4));
        Assert.Equal("Wrong number of stars: 4. Max value is 3", e.Message);
    }
}

public class DragAndDropTests : Play
{
    GameObject dropped;
    bool droppedAllowed;

    void Listen(string slot)
    {
        Get<DragNDropPlaceholder>(slot).onItemDropped.AddListener((item, allowed) => { dropped = item; droppedAllowed = allowed; });
    }

    [Fact]
    public void AnItemDraggedToASlotThatTakesItMovesIntoIt()
    {
        Start();
        Listen("SlotB");
        Run("frames 1", "drag Item SlotB");
        Assert.Same(Get<Transform>("SlotB"), Get<Transform>("Item").parent);
        // An accepted item is reparented to the slot and moved onto it, x 200 being SlotB's
        // position.
        Assert.Equal(200f, Get<Transform>("Item").position.x);
        Assert.Same(Get<Transform>("Item").gameObject, dropped);
        Assert.True(droppedAllowed);
    }

    [Fact]
    public void SlotsRefuseWhenOccupiedOrNotAllowedAndRefusedItemsReturn()
    {
        Start();
        Listen("SlotA");
        Run("frames 1", "drag WorldItem SlotA");
        // A refused item goes back to its former parent and starting position, and no drop event
        // fires.
        Assert.Same(Get<Transform>("Scene"), Get<Transform>("WorldItem").parent);
        Assert.Equal(new Vector3(-200, 0), Get<Transform>("WorldItem").position);
        Assert.Null(dropped);

        Run("drag WorldItem SlotB");
        Assert.Same(Get<Transform>("Scene"), Get<Transform>("WorldItem").parent);

        // Moving Item out to SlotB first lets SlotA take WorldItem; its event then reports false
        // as the flag.
        Run("drag Item SlotB", "drag WorldItem SlotA");
        Assert.Same(Get<Transform>("SlotA"), Get<Transform>("WorldItem").parent);
        Assert.False(droppedAllowed);

        Run("drag Item SlotA");
        Assert.Same(Get<Transform>("SlotB"), Get<Transform>("Item").parent);
        Assert.Equal(new Vector3(200, 0), Get<Transform>("Item").position);

        Get<DragNDropPlaceholder>("SlotA").allowMultipleObjects = true;
        Run("drag Item SlotA");
        Assert.Same(Get<Transform>("SlotA"), Get<Transform>("Item").parent);

        // A world item keeps its size on screen while dragged, under a scaled parent and from the scene root.
        var worldItem = Get<Transform>("WorldItem");
        var sizeWhileDragged = Vector3.zero;
        Get<DragNDropObject>("WorldItem").onDragStarted.AddListener(() => sizeWhileDragged = worldItem.lossyScale);
        Get<Transform>("Scene").localScale = new Vector3(2, 2, 2);
        Run("drag WorldItem SlotB");
        Assert.Equal(new Vector3(2, 2, 2), sizeWhileDragged);
        // SetParent with true keeps the world scale, so at the scene root the item's own scale
        // becomes 2, which must still show while dragged.
        worldItem.SetParent(null, true);
        sizeWhileDragged = Vector3.zero;
        Run("drag WorldItem SlotB");
        Assert.Equal(new Vector3(2, 2, 2), sizeWhileDragged);
    }
}

public class WorldAndInputTests : Play
{
    [Fact]
    public void GridCellsFitTheParentOnTheChosenAxes()
    {
        Start();
        // The width is fitted to 580, while the height keeps the stub's default of 100.
        Assert.Equal(new Vector2(580, 100), Get<GridLayoutGroup>("Grid").cellSize);
    }

    [Fact]
    public void EscapeClosesTheShop()
    {
        Start();
        Run("frames 1", "click ShopButton", "key Escape");
        Assert.False(Get<StickmanShopPopup>("ShopPopup").isShowing);
    }

    [Fact]
    public void NoKeyEventWhileAModifierIsHeldOrOnAMouseClick()
    {
        Start();
        var shop = Get<StickmanShopPopup>("ShopPopup");
        Run("frames 1", "click ShopButton");
        Input.Press(KeyCode.LeftControl, KeyCode.Escape);
        Run("frames 1");
        Assert.True(shop.isShowing);
        // Mouse buttons also count in Input.anyKeyDown, as they sit in the same pressed set. Each
        // frame therefore checks that a click alone raises nothing with anyKey on, while key A
        // does.
        Get<KeyboardKeyEvent>("EscapeKey").anyKey = true;
        foreach (var button in new[] { KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.Mouse2 })
        {
            Input.Press(button);
            Run("frames 1");
            Assert.True(shop.isShowing);
        }
        Run("key A");
        Assert.False(shop.isShowing);
    }

    [Fact]
    public void ALimbMovesAtMostAtTheRagdollsMaxSpeedAndOnlyWhileActive()
    {
        Start();
        var limb = Get<Rigidbody2D>("Limb");
        // 6, 8 has length 10, so capped at a speed of 5 it halves to 3, 4. 1, 2 is under the cap
        // and kept, and an inactive limb keeps its old velocity.
        Run("frames 1", "move 6 8");
        Assert.Equal(new Vector2(3, 4), limb.velocity);
        Run("move 1 2");
        Assert.Equal(new Vector2(1, 2), limb.velocity);
        Get<RagdollController>("Ragdoll").isActive = false;
        Run("move -6 8");
        Assert.Equal(new Vector2(1, 2), limb.velocity);
    }

    [Fact]
    public void AWorldButtonClickOpensTheShop()
    {
        Start();
        Run("frames 1", "click WorldButton");
        Assert.True(Get<StickmanShopPopup>("ShopPopup").isShowing);
        Assert.Equal("button", Get<SpriteRenderer>("WorldButton").sprite.name);
    }

    [Fact]
    public void WorldButtonTransitionsAndDisabledLook()
    {
        Start();
        var button = Get<WorldButton>("WorldButton");
        var renderer = button.spriteRenderer;
        // With the default transition, a press swaps to button_pressed and leaving restores
        // button. Scale shrinks to 0.9 on press and back to 1 on click.
        button.OnPointerDown(null);
        Assert.Equal("button_pressed", renderer.sprite.name);
        button.OnPointerExit(null);
        Assert.Equal("button", renderer.sprite.name);

        button.transition = WorldButton.Transition.Scale;
        button.OnPointerDown(null);
        Assert.Equal(0.9f, button.transform.localScale.x, 4);
        button.OnPointerClick(null);
        Assert.Equal(1f, button.transform.localScale.x, 4);
        int clicks = 0;
        button.onClick.AddListener(go => clicks++);
        // A press, exit and click still count one click, with the scale back at 1.
        button.OnPointerDown(null);
        button.OnPointerExit(null);
        button.OnPointerClick(null);
        Assert.Equal(1f, button.transform.localScale.x, 4);
        Assert.Equal(1, clicks);

        button.transition = WorldButton.Transition.None;
        button.OnPointerDown(null);
        Assert.Equal("button", renderer.sprite.name);
        Assert.Equal(1f, button.transform.localScale.x, 4);
        button.OnPointerClick(null);

        // The disabled look is applied when interactable is set: with None the alpha drops to 0.5,
        // and after switching to SpriteSwap it is set again to get button_disabled.
        button.interactable = false;
        Assert.Equal(0.5f, renderer.color.a);
        button.transition = WorldButton.Transition.SpriteSwap;
        button.interactable = false;
        Assert.Equal("button_disabled", renderer.sprite.name);
        clicks = 0;
        Run("click WorldButton");
        Assert.Equal(0, clicks);
    }

    [Fact]
    public void GameVariablesAreTheScenesHolderAndLabels()
    {
        Start();
        Assert.Same(Get<GameVaraibles>("GameVariables"), GameVaraibles.instance);
        Assert.Same(Get<Text>("LevelLabel"), GameVaraibles.instance.LevelLabel);
        Assert.Equal("Level 1", GameVaraibles.instance.LevelLabel.text);
    }

    [Fact]
    public void TheStartRunsPipedCommands()
    {
        Start();
        // Main reads commands from standard input. An unknown name is reported, show lists the
        // objects, and the show after quit does not run, so Main Camera is printed once.
        Console.SetIn(new StringReader("frames 1\nclick Nothing\nshow\nquit\nshow\n"));
        Program.Main(new string[0]);
        Assert.Contains("no object Nothing in reach", Output);
        Assert.Contains("  Canvas", Output);
        Assert.Equal(1, Count("Main Camera"));
    }
}
