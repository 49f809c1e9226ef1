/*
 * Tests the HUD pieces one per test or theory, each built with Make in an empty scene, stepped
 * with Host frames and driven with mouse presses and typed text. Buttons are Clickable3DObjects
 * with box colliders five units in front of a main camera at the origin, so a press at the screen
 * point a button projects to lands on it; MainCamera, Button and Click set this up. Static state
 * the widgets share, such as PauseButton.mGamePaused, Application.isEditor and Resources.mRoot, is
 * set by each test that depends on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The HUD's widgets, dialogs and assets, each in a scene built in code and driven by frames and input.</summary>
public class HudTests : SceneTest
{
    /// <summary>
    /// Tagged so it counts as the scene's main camera; with its default position and rotation it
    /// looks down +z from the origin.
    /// </summary>
    static void MainCamera() { new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>(); }

    /// <summary>A button straight ahead of the main camera, under the screen's centre.</summary>
    static Clickable3DObject Button(string name, Transform parent)
    {
        var button = Make<Clickable3DObject>(name, b => b.gameObject.AddComponent<BoxCollider>(), parent);
        // Five units down +z puts the button straight in front of the main camera, under the
        // centre of the screen.
        button.transform.position = new Vector3(0, 0, 5);
        return button;
    }

    /// <summary>
    /// Press and release each get their own frame, so a widget sees them in separate updates.
    /// </summary>
    static void Click(float x, float y) { Host.MouseDown(x, y); Host.Frame(); Host.MouseUp(x, y); Host.Frame(); }

    [Fact]
    public void AnimationsHoverMoveTranslateSpinBlinkAndCount()
    {
        // Hovers through 1 unit at speed 2; the test expects it to peak between 1 and 1.04 and
        // come back down to about 0.
        var hover = Make<AnimateHover>("Hover", h => { h.m_HoverDistance = 1; h.m_HoverSpeed = 2; });
        // Starts at (0, 2, 0) and swings along x at speed 2 within a hover distance of 0.5.
        var move = Make<AnimatePosition>("Move", p => { p.m_HoverDistance = 0.5f; p.m_HoverSpeed = new Vector3(2, 0, 0); p.transform.position = new Vector3(0, 2, 0); });
        var slide = Make<AnimateTranslation>("Slide", t => { t.m_Velocity = new Vector3(0, 0, 3); t.transform.position = new Vector3(1, 0, 0); });
        MeshRenderer child = null;
        // Visible for 0.5 s and hidden for 0.25 s, with a child renderer that must blink along
        // with it.
        var blink = Make<AnimateVisibility>("Blink", v => { v.m_VisibleDuration = 0.5f; v.m_HiddenDuration = 0.25f; child = Make<MeshRenderer>("Child", null, v.transform); });
        var number = Make<AnimateNumber>("Number");
        var shown = new List<string>();
        int completed = 0;
        number.OnAnimationComplete += s => completed++;
        number.Initialize(5, 10, 0.1f);
        number.StartAnimation(25);
        float top = 0, bottom = 1, far = 0;
        bool snappedOut = false, snappedBack = false;
        for (int frame = 1; frame <= 70; frame++)
        {
            Host.Frame();
            top = Math.Max(top, hover.transform.position.y);
            if (frame > 31) bottom = Math.Min(bottom, hover.transform.position.y);
            far = Math.Max(far, move.transform.position.x);
            // These use exact float equality, so the mover must be placed at exactly 0.5 and later
            // at exactly 0, not merely come close.
            snappedOut |= move.transform.position.x == 0.5f;
            snappedBack |= snappedOut && move.transform.position.x == 0f;
            // Each distinct text the number shows is recorded once, in order.
            if (shown.Count == 0 || shown[^1] != number.m_TextMesh.text) shown.Add(number.m_TextMesh.text);
            // Moving 3 units a second along z reaches 1 after 20 frames, which is a step of 1/60 s
            // per frame.
            if (frame == 20) Assert.Equal(1f, slide.transform.position.z, 3);
            // At 1/60 s a frame, the 0.75 s cycle is visible at 0.48 s, hidden at 0.58 s and
            // visible again at 0.83 s, checked at frames 29, 35 and 50.
            if (frame == 29) Assert.True(blink.m_MeshRenderer.enabled && child.enabled);
            if (frame == 35) Assert.False(blink.m_MeshRenderer.enabled || child.enabled);
            if (frame == 50) Assert.True(blink.m_MeshRenderer.enabled && child.enabled);
        }
        Assert.InRange(top, 1f, 1.04f);
        Assert.InRange(bottom, -0.04f, 0.001f);
        Assert.True(snappedOut && snappedBack);
        Assert.Equal(0.5f, far);   // turns at the hover distance, whatever the speed
        // Starting at 5 and adding 25, the shown values climb by 10 and stop at 30 once all 25 are
        // in.
        Assert.Equal(new[] { "5", "15", "25", "30" }, shown);
        // The completion event fires once for the whole animation.
        Assert.Equal(1, completed);
        // Enabled again, each mover is back at its start.
        foreach (var mover in new Component[] { move, slide }) { mover.gameObject.SetActive(false); mover.gameObject.SetActive(true); }
        Assert.Equal(new Vector3(0, 2, 0), move.transform.position);
        Assert.Equal(new Vector3(1, 0, 0), slide.transform.position);

        // Each enable spins at the inspector speed, flipped or not: a flip does not stick.
        UnityEngine.Random.seed = 1;
        // Seeding first makes the flips repeatable, so the '-' then '+' pair shows up on every
        // run.
        var spin = Make<AnimateRotation>("Spin", a => { a.m_rotationSpeed = new Vector3(0, 0, 90); a.m_Alternate = true; });
        var speeds = new List<float>();
        for (int i = 0; i < 20; i++) { spin.gameObject.SetActive(false); spin.gameObject.SetActive(true); speeds.Add(spin.m_rotationSpeed.z); }
        Assert.All(speeds, z => Assert.Equal(90, Math.Abs(z)));
        Assert.Contains("-+", string.Concat(speeds.ConvertAll(z => z > 0 ? "+" : "-")));
    }

    /// <summary>Grows or shrinks once and stays, turns back at each end, or starts again from min.</summary>
    [Theory]
    [InlineData(AnimateScale.AnimationType.AnimateAndStop, 1f, 2f, 2.0f)]
    [InlineData(AnimateScale.AnimationType.AnimateAndStop, 2f, 1f, 1.0f)]
    [InlineData(AnimateScale.AnimationType.PingPong, 1f, 2f, 1.4f)]
    [InlineData(AnimateScale.AnimationType.Loop, 1f, 2f, 1.6f)]
    public void AnimateScaleTurnsAtItsEnds(AnimateScale.AnimationType type, float min, float max, float after50)
    {
        var scale = Make<AnimateScale>("Scale", s => { s.m_AnimationType = type; s.m_MinScalePercentage = min; s.m_MaxScalePercentage = max; s.m_Increment = 2; });
        // The scale sits at the minimum as soon as the component exists, before any frame runs.
        Assert.Equal(min, scale.transform.localScale.x);
        Host.Run(50);
        // Compared to one decimal after 50 frames: AnimateAndStop rests at its end value in either
        // direction, while PingPong and Loop are part way through another pass.
        Assert.Equal(after50, scale.transform.localScale.x, 1);
    }

    /// <summary>Nothing to add completes at once; a negative amount is never applied and never completes.</summary>
    [Theory]
    [InlineData(0, 1)]
    [InlineData(-5, 0)]
    public void AnimateNumberCompletesOnlyWhatItAdds(int amount, int completions)
    {
        var number = Make<AnimateNumber>("Number");
        int completed = 0;
        number.OnAnimationComplete += s => completed++;
        number.Initialize(5, 10, 0.1f);
        number.StartAnimation(amount);
        Host.Run(30);
        // Neither case changes the shown text, which stays at the starting 5.
        Assert.Equal("5", number.m_TextMesh.text);
        Assert.Equal(completions, completed);
    }

    /// <summary>A pooled label after its first frame, hidden by its Start and shown again as the pool would.</summary>
    static ScrollingText Label()
    {
        var label = Make<ScrollingText>("Label", s => s.gameObject.AddComponent<MeshRenderer>());
        Host.Frame();
        Assert.False(label.gameObject.activeSelf);
        label.Show();
        return label;
    }

    [Fact]
    public void ScrollingTextScrollsFlashesBouncesAndHides()
    {
        var white = new Material();
        // The manager's list holds one material, which the labels are expected to take when shown
        // in White.
        Make<ScrollingTextManager>("ScrollingTextManager", m => m.m_Materials = new[] { white });
        ScrollingText scroll = Label(), timed = Label(), flashing = Label(), bouncing = Label();
        Func<ScrollingText, MeshRenderer> r = t => t.GetComponent<MeshRenderer>();
        // Given a different material first, so the check below shows the scroll swapped in the
        // manager's white one.
        r(scroll).sharedMaterial = new Material();
        // Starts at (0, 0, 5), moves 0.1 in x per step, lives for 1 s and has an acceleration of
        // (0, 0.6).
        scroll.ShowScrolling("+100", new Vector3(0, 0, 5), new Vector2(0.1f, 0), 1f, ScrollingTextManager.MaterialColor.White, new Vector2(0, 0.6f));
        timed.ShowFlashingTimed("Bonus", Vector3.zero, 4, 2f);
        flashing.ShowFlashingStatic("Ready", Vector3.zero, 0.25f);
        bouncing.ShowBouncingStatic("Go", Vector3.zero, new Vector2(0.1f, 0), 0.5f);
        bouncing.transform.localScale = new Vector3(2, 2, 2);
        Host.Frame();
        // One step of the velocity, plus the acceleration scaled by the part of the lifetime gone.
        Assert.True(scroll.transform.position == new Vector3(0.1f, 0.01f, 5), scroll.transform.position.ToString());
        Assert.Same(white, r(scroll).sharedMaterial);
        Assert.Equal("+100", scroll.Caption);
        Assert.True(r(scroll).enabled && scroll.IsActive);
        Host.Run(20);
        // Twenty-one frames in, the timed label shows and the 0.25 s flasher is in its off phase;
        // after 36 frames the two have swapped.
        Assert.True(r(timed).enabled && !r(flashing).enabled);
        Host.Run(15);
        Assert.True(!r(timed).enabled && r(flashing).enabled);
        Assert.Equal(2.4f, bouncing.transform.position.x, 1);
        Host.Run(30);
        // Sixty-six frames, 1.1 s, is past the scroll's 1 s life, so it has hidden itself fully.
        Assert.False(scroll.gameObject.activeSelf || r(scroll).enabled || scroll.IsActive);
        Assert.True(r(timed).enabled);
        Assert.Equal(0.4f, bouncing.transform.position.x, 1);
        bouncing.Hide();
        Assert.False(bouncing.gameObject.activeSelf || r(bouncing).enabled || bouncing.IsActive);
        // Hide also puts back to one the scale that was set above.
        Assert.Equal(Vector3.one, bouncing.transform.localScale);
        scroll.Show();
        scroll.ShowFlashingStatic("Again", Vector3.zero, 0.25f);   // reused: the scroll's acceleration is gone
        Host.Run(60);
        // A static flasher stays where it was shown, with no motion left over from the scroll.
        Assert.Equal(Vector3.zero, scroll.transform.position);
        // The timed label, given 2, is gone by 126 frames, which is 2.1 s.
        Assert.False(timed.gameObject.activeSelf || timed.IsActive);
        Assert.True(flashing.IsActive);
        flashing.Hide();   // its next blink is still due
        flashing.Show();
        flashing.ShowScrolling("Next", Vector3.zero, Vector2.zero, 1f);
        Host.Run(30);
        // Half of the new 1 s life has passed, so the label must still be active; the blink
        // pending from before Hide must not end it.
        Assert.True(flashing.IsActive);
    }

    [Fact]
    public void AlertFadesInBlinksTitleTypesMessageAndFadesOut()
    {
        AnimateVisibility title = null;
        TypingText message = null;
        var alert = Make<AlertMessage>("Alert", a =>
        {
            // The fade component and the panel renderer go on the alert's own object, and the
            // title and message are its children.
            a.gameObject.AddComponent<MeshFadeRecursive>();
            a.gameObject.AddComponent<MeshRenderer>();
            a.m_TitleAnimation = title = Make<AnimateVisibility>("Title", null, a.transform);
            a.m_TitleText = title.gameObject.AddComponent<TextMesh>();
            a.m_MessageText = message = Make<TypingText>("Message", t => t.gameObject.AddComponent<MeshRenderer>(), a.transform);
        });
        var panel = alert.GetComponent<MeshRenderer>();
        Host.Frame();
        // After its first frame the alert is hidden until Show is called.
        Assert.False(alert.gameObject.activeSelf);
        alert.Show("Warning", "Shields down", Color.red, 4f);
        Assert.True(alert.gameObject.activeSelf);
        Host.Run(60);
        // One second in, the panel is half faded in and the title is still blank.
        Assert.Equal(0.5f, panel.material.color.a, 1);
        Assert.Equal(string.Empty, alert.m_TitleText.text);
        Host.Run(62);
        // By 122 frames the title shows in the red passed to Show, at full alpha.
        Color color = title.m_MeshRenderer.material.color;
        Assert.Equal(new[] { 1f, 0f, 0f, 1f }, new[] { color.r, color.g, color.b, color.a });
        Assert.Equal("Warning", alert.m_TitleText.text);
        // The message is still being typed at this point and is complete 40 frames later, while
        // the title blinks off and back on.
        Assert.NotEqual("Shields down", message.GetComponent<TextMesh>().text);
        Assert.True(title.m_MeshRenderer.enabled);
        Host.Run(40);
        Assert.Equal("Shields down", message.GetComponent<TextMesh>().text);
        Assert.False(title.m_MeshRenderer.enabled);
        Host.Run(10);
        Assert.True(title.m_MeshRenderer.enabled);
        Host.Run(80);
        // At 252 frames the alert is part way through fading out; by 292 it has deactivated
        // itself.
        Assert.True(alert.gameObject.activeSelf);
        Assert.InRange(panel.material.color.a, 0.1f, 0.9f);
        Host.Run(40);
        Assert.False(alert.gameObject.activeSelf);
    }

    [Fact]
    public void ErrorDialogShowsMessageAndOkHidesIt()
    {
        MainCamera();
        var dialog = Make<ErrorMessageDialog>("ErrorMessageDialog", d =>
        {
            d.m_Caption = Make<TextMesh>("Caption", null, d.transform);
            d.m_ButtonOk = Button("Ok", d.transform);
        });
        // The dialog starts inactive, so Show alone must turn it on and set the caption.
        dialog.gameObject.SetActive(false);
        dialog.Show("Connection lost");
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal("Connection lost", dialog.m_Caption.text);
        // A full click at a corner misses the Ok button and leaves the dialog open.
        Click(10, 10);
        Assert.True(dialog.gameObject.activeSelf);
        // A press alone on the button, with no release, closes the dialog.
        Host.MouseDown(Screen.width / 2f, Screen.height / 2f);
        Host.Frame();
        Assert.False(dialog.gameObject.activeSelf);
    }

    [Fact]
    public void RankPromptsPauseAndLeadToUpgradeOrSkip()
    {
        MainCamera();
        Make<PauseButton>("PauseButton");
        // This is static and shared across tests, so it is reset before the prompt is checked.
        PauseButton.mGamePaused = false;
        var addIns = new GameObject("ADD-INS");
        // The upgrade path is expected to activate this menu, which is listed in the HUD
        // background's menus.
        addIns.SetActive(false);
        Make<InventoryHUD_BG>("InventoryHUD_BG", h => h.m_Menus = new[] { addIns });
        // Four buttons side by side, 1.5 units apart at 5 units ahead of the camera.
        Clickable3DObject At(string name, Transform parent, float x) { var b = Button(name, parent); b.transform.position = new Vector3(x, 0, 5); return b; }
        // Projects a world x at depth 5 to a pixel column using a 60-degree vertical view, where
        // half the visible width is 5 · tan 30° · aspect. On an 800 × 600 screen that half width
        // is about 3.85, so x = -3 lands near 400 × (1 - 0.78) ≈ 88.
        float ScreenX(float x) { return Screen.width / 2f * (1 + x / (5 * Mathf.Sin(Mathf.PI / 6) / Mathf.Cos(Mathf.PI / 6) * Screen.width / Screen.height)); }
        var prompt = Make<AdvancedRankPrompt>("AdvancedRankPrompt", p =>
        {
            p.m_Title = Make<TextMesh>("Title", null, p.transform);
            p.m_Details = Make<TextMesh>("Details", null, p.transform);
            p.m_Ugrade = At("Upgrade", p.transform, -3);
            p.m_Skip = At("Skip", p.transform, -1.5f);
        });
        var confirm = Make<AdvancedRanksConfirmationPrompt>("Confirm", c => { c.m_Close = At("Close", c.transform, 1.5f); c.m_GoBack = At("GoBack", c.transform, 3); });
        Host.Frame();
        Assert.False(prompt.gameObject.activeSelf);
        Assert.False(confirm.gameObject.activeSelf);
        // The details text is built from AddInsWindow.mAdvancedRankLimit before any Show.
        Assert.Contains("reached the " + AddInsWindow.mAdvancedRankLimit + "th Rank!", prompt.m_Details.text);

        // Showing the prompt pauses the game.
        prompt.Show();
        Assert.True(PauseButton.mGamePaused);
        Click(ScreenX(-1.5f), Screen.height / 2f);   // Skip
        Assert.False(prompt.gameObject.activeSelf);
        Assert.True(confirm.gameObject.activeSelf);
        Click(ScreenX(3), Screen.height / 2f);   // Go Back
        Assert.True(prompt.gameObject.activeSelf);
        Assert.False(confirm.gameObject.activeSelf);
        // The game is unpaused by hand, so the pause after Upgrade can be seen to come from the
        // upgrade path.
        PauseButton.mGamePaused = false;
        Click(ScreenX(-3), Screen.height / 2f);   // Upgrade
        Assert.False(prompt.gameObject.activeSelf);
        Assert.True(PauseButton.mGamePaused);
        Assert.True(addIns.activeSelf);
        // Upgrade pauses the game, opens the add-ins menu and marks the HUD dialog as showing.
        Assert.True(InventoryHUD_BG.IsDialogShowing);

        confirm.Show();
        Click(ScreenX(1.5f), Screen.height / 2f);   // Close
        Assert.False(confirm.gameObject.activeSelf);
        // Close on the confirmation prompt unpauses the game.
        Assert.False(PauseButton.mGamePaused);
    }

    /// <summary>The raised events of a button under the pointer, and nothing for a button behind it.</summary>
    [Fact]
    public void ButtonRaisesOnlyForItsOwnCollider()
    {
        MainCamera();
        Clickable3DObject front = Button("Front", null), back = Button("Back", null);
        // Placed behind the front button on the same line of sight, so a centre press meets the
        // front collider first.
        back.transform.position = new Vector3(0, 0, 8);
        var events = new List<string>();
        foreach (var b in new[] { front, back })
        {
            b.OnMousePressed += (s, id) => events.Add(((Clickable3DObject)s).name + " pressed");
            b.OnMouseUp += (s, id) => events.Add(((Clickable3DObject)s).name + " up");
        }
        Click(Screen.width / 2f, Screen.height / 2f);
        // A corner click meets neither button and adds no events.
        Click(10, 10);
        Assert.Equal(new[] { "Front pressed", "Front up" }, events);
    }

    [Fact]
    public void InputFieldTakesTypedKeysAndTheTouchKeyboard()
    {
        // In the editor the field reads typed keys; with isEditor false it opens a touch keyboard
        // instead.
        Application.isEditor = true;
        var field = Make<InputField>("InputField", f => Make<FlashingTextCursor3D>("Cursor", null, f.transform));
        var target = Make<TextMesh>("Name");
        target.text = "old";
        var completed = new List<string>();
        field.InputComplete += (s, text) => completed.Add(text);
        // Show clears the target text and turns the cursor on.
        field.Show(ref target);
        Assert.Equal(string.Empty, target.text);
        Assert.True(field.m_FlashingCursor.enabled);
        Host.Type("ab");
        Host.Frame();
        // The backspace removes the last character, which leaves "ac".
        Host.Type("\bc");
        Host.Frame();
        Assert.Equal("ac", target.text);
        Host.Type("\n");
        Host.Frame();
        // Enter completes once with the text and turns the cursor off; keys typed after that are
        // ignored.
        Assert.Equal(new[] { "ac" }, completed);
        Assert.False(field.m_FlashingCursor.enabled);
        Host.Type("d");
        Host.Frame();
        Assert.Equal("ac", target.text);

        Application.isEditor = false;
        field.Show(ref target);
        // The keyboard the field opened is taken from the static last-opened slot and driven by
        // hand.
        TouchScreenKeyboard keyboard = TouchScreenKeyboard.mLastOpened;
        Host.Frame();
        // Nothing completes while the keyboard is still open.
        Assert.Single(completed);
        keyboard.text = "abcdefghijklmn";
        keyboard.active = false;
        keyboard.done = true;
        Host.Frame();
        // The fourteen letters come back as the first ten, both in the event and in m_Value.
        Assert.Equal(new[] { "ac", "abcdefghij" }, completed);
        Assert.Equal("abcdefghij", field.m_Value);

        // With no listener, Enter still closes the field.
        Application.isEditor = true;
        // This second field has no InputComplete handler.
        var lone = Make<InputField>("Lone", f => Make<FlashingTextCursor3D>("Cursor", null, f.transform));
        lone.Show(ref target);
        Host.Type("x\n");
        Host.Frame();
        Assert.False(lone.m_FlashingCursor.enabled);
    }

    /// <summary>Ignored characters and those past the maximum are dropped; a password shows and sends asterisks.</summary>
    [Theory]
    [InlineData("a b,c.d!", 10, false, "abcd")]
    [InlineData("abcdefgh", 5, false, "abcde")]
    [InlineData("abc", 10, true, "***")]
    public void InputFieldFiltersLimitsAndMasks(string typed, int maxLength, bool password, string expected)
    {
        Application.isEditor = true;
        var field = Make<InputField>("InputField", f => { f.m_MaxLength = maxLength; f.m_IsPassword = password; });
        var target = Make<TextMesh>("Name");
        string completed = null;
        field.InputComplete += (s, text) => completed = text;
        field.Show(ref target);
        // A carriage return completes too; in the first case the space, comma, period and
        // exclamation mark are dropped.
        Host.Type(typed + "\r");
        Host.Frame();
        Assert.Equal(expected, target.text);
        Assert.Equal(expected, completed);
    }

    [Fact]
    public void AtlasSpriteAppliesCachedMeshesLogsUnknownsAndSwitchesAtlas()
    {
        // Each run gets a fresh temp folder under a Guid name, and the current resources root and
        // error writer are kept for the finally block.
        string root = Resources.mRoot, dir = Path.Combine(Path.GetTempPath(), "HudTests" + Guid.NewGuid());
        TextWriter error = Console.Error;
        var log = new StringWriter();
        try
        {
            foreach (string atlas in new[] { "HudShips", "HudIcons" })
            {
                Directory.CreateDirectory(Path.Combine(dir, "Atlases", atlas));
                // Each atlas gets a data XML naming a Fighter sprite and the path of its mesh
                // asset, an empty mesh asset, and a material file.
                File.WriteAllText(Path.Combine(dir, "Atlases", atlas, atlas + "_Data.xml"),
                    "<Atlas><Sprite Name='Fighter' Mesh='Assets\\Resources\\Atlases\\" + atlas + "\\" + atlas + "_Fighter.asset'/></Atlas>");
                File.WriteAllText(Path.Combine(dir, "Atlases", atlas, atlas + "_Fighter.asset"), string.Empty);
                File.WriteAllText(Path.Combine(dir, "Atlases", atlas, atlas + ".mat"), atlas);
            }
            // Resources now loads from the temp folder, and errors go to a string writer that the
            // test reads.
            Resources.mRoot = dir;
            Console.SetError(log);
            // A sprite picks its atlas from the name of its material's main texture.
            Func<string, AtlasSprite> sprite = texture => Make<AtlasSprite>("Sprite", a =>
                a.GetComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = new Texture { name = texture } });
            AtlasSprite first = sprite("HudShips"), second = sprite("HudShips");
            first.ApplyMesh("Fighter");
            Mesh mesh = first.GetComponent<MeshFilter>().sharedMesh;
            // The applied mesh is the one Resources loads for the path without its extension.
            Assert.Same(Resources.Load("Atlases/HudShips/HudShips_Fighter"), mesh);
            // Once applied, a sprite's mesh comes from the cache, not from Resources.
            Resources.UnloadAsset(mesh);
            // Once unloaded and with its file deleted, the mesh could not come from Resources
            // again.
            File.Delete(Path.Combine(dir, "Atlases", "HudShips", "HudShips_Fighter.asset"));
            second.ApplyMesh("Fighter");
            Assert.Same(mesh, second.GetComponent<MeshFilter>().sharedMesh);
            Assert.Empty(log.ToString());
            // An unknown sprite name and an atlas with no data file each log errors, which are
            // matched line by line.
            second.ApplyMesh("Bomber");
            sprite("HudMissing").ApplyMesh("Fighter");
            Assert.Equal(new[] { "Error: Could not find m_SpriteName 'Bomber'", "Error: xmlFile 'Atlases/HudMissing/HudMissing_Data' is null",
                "Error: Failed to load data for 'HudMissing'" }, log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
            // SetAtlas swaps in the new atlas's material, and later meshes come from that atlas.
            second.SetAtlas("HudIcons");
            Assert.Same(Resources.Load("Atlases/HudIcons/HudIcons"), second.GetComponent<MeshRenderer>().sharedMaterial);
            second.ApplyMesh("Fighter");
            Assert.Same(Resources.Load("Atlases/HudIcons/HudIcons_Fighter"), second.GetComponent<MeshFilter>().sharedMesh);
        }
        finally
        {
            // These are restored even if an assertion fails.
            Console.SetError(error);
            Resources.mRoot = root;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void AssetTestGetsTheTestMaterialAndDebuggerCountsLiveObjects()
    {
        var renderer = Make<MeshRenderer>("Asset");
        renderer.gameObject.AddComponent<AssetTest>();
        // A texture with no object attached still counts for the debugger.
        new Texture();
        Make<AssetDebugger>("AssetDebugger");
        Host.Frame();
        Material material = renderer.sharedMaterial;
        Assert.Equal("Test", material.name);
        // "All 9" is the sum of the per-type counts, 1 + 0 + 0 + 1 + 2 + 5.
        Assert.Equal(new[] { "All 9", "Textures 1", "AudioClips 0", "Meshes 0", "Materials 1", "GameObjects 2", "Components 5" }, Host.GuiLines);
    }
}
