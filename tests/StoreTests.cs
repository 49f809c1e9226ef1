/*
 * Tests the add-in store and the app state. The first class checks pure rules: version comparison,
 * XML escaping of receipts in the transaction log and the pending-consumable list, and the SKU
 * lists. The second class builds a scene around a local GameServer, a WebInterface prefab aimed at
 * it and an AppGlobal. It then drives Google, Amazon and MoVend billing frame by frame and waits
 * for the requests each flow sends. Billing fields, PlayerPrefs and the event log are static, so
 * the constructor resets them before each test and Dispose destroys any overlay the test left.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using UnityEngine;
using Xunit;
using com.amazon.device.iap.cpt;

/// <summary>The rules the store and the app state rest on.</summary>
public class StoreTests : SceneTest
{
    /// <summary>
    /// Only the sign is compared, because CompareVersion may return any magnitude for "newer" or
    /// "older".
    /// </summary>
    [Theory]
    [InlineData("3.0.10", "3.0.4", 1)] // parts compare as numbers, not as text
    [InlineData("3.0", "3.0.0", 0)]    // a missing part counts as 0
    [InlineData("", "3.0.4", -1)]      // no max version is never newer
    public void CompareVersionComparesEachPartAsANumber(string a, string b, int sign)
    {
        Assert.Equal(sign, Math.Sign(SharedCode.CompareVersion(a, b)));
    }

    [Fact]
    public void XmlEscapingRoundTripsThroughBothLogs()
    {
        // The second text already looks escaped, so reading it back must not decode it a second
        // time.
        foreach (string text in new[] { "{\"a\":'<b>'} & c", "&lt;already escaped&amp;" })
        {
            AddInsOverlay.SaveTransaction("adfree", text, 1);
            var doc = new XmlDocument();
            // The transaction log is an XML document stored in PlayerPrefs, and the saved
            // transaction is its first child.
            doc.LoadXml(PlayerPrefs.GetString("translog", ""));
            Assert.Equal(text, SharedCode.GetAttributeValue(doc.DocumentElement.FirstChild, "receipt"));
            // Deleting with the same product, receipt and quantity removes the entry. The trailing
            // space in "Trans " matches an entry tag followed by attributes, not a longer tag
            // name.
            AddInsOverlay.DeleteTransaction("adfree", text, 1);
            Assert.DoesNotContain("Trans ", PlayerPrefs.GetString("translog", ""));
            AddInsOverlay.SavePendingConsumable("missiles", text);
            // Pending consumables are looked up by product and order id, and the order id comes
            // back through the "orderid" attribute.
            Assert.Equal(text, SharedCode.GetAttributeValue(AddInsOverlay.GetPendingConsumableByProductID("missiles", text), "orderid"));
        }
    }

    [Fact]
    public void ConsumablesAreTheUnmanagedTypesOnSale()
    {
        // Assert.Equal compares sequences, so the order of this list is checked as well.
        Assert.Equal(new[] { "missiles", "smartbombs", "extralives", "repairkits" }, AddInsOverlay.AddInSkus_Consumable);
        Assert.DoesNotContain("credits", AddInsOverlay.AddInSkus);
        // ^1 indexes from the end, so adfree must stay the last SKU on sale.
        Assert.Equal("adfree", AddInsOverlay.AddInSkus[^1]);
    }
}

/// <summary>The store, billing, the server and the app state, driven as the game would with the server stand-in running.</summary>
public class StoreFlowTests : SceneTest
{
    /// <summary>
    /// The server records each request it receives, grouped by page, so tests can wait on it and
    /// inspect the fields.
    /// </summary>
    readonly GameServer m_Server = new GameServer();
    /// <summary>
    /// Ten tiles, indexed by AddInType as the credits assertion below shows.
    /// </summary>
    readonly TextMesh[] m_Tiles = new TextMesh[10];
    readonly AppGlobal m_App;

    /// <summary>
    /// xUnit builds a new instance for each test, but static billing state survives between tests,
    /// so it is reset here.
    /// </summary>
    public StoreFlowTests()
    {
        GoogleIAB.mOwned.Clear();
        AmazonIapV2Impl.mPaidSkus.Clear();
        AmazonIapV2Impl.mReceipts.Clear();
        SharedCode.AddIns.GetEventLog();
        SharedCode.GameOptions.mSoundOn = true;
        // Both flags start false so a test can see that creating the store set them.
        AddInsWindow.mIsBillingInitialized = AddInsWindow.mIsBillingSupported = false;
        AppGlobal.InstallID = -1; // zero or less is never stored
        // The prefab points at this test's server, so every upload lands in m_Server.
        var web = MakePrefab<WebInterface>("Web", w => w.m_ServerURL = m_Server.Url);
        m_App = Make<AppGlobal>("App", a => a.m_WebInterfacePrefab = web);
        // Camera.main finds the camera by this tag, and Click relies on a main camera at the
        // origin.
        Make<Camera>("Camera").gameObject.tag = "MainCamera";
    }

    public override void Dispose()
    {
        // The billing events are static: an overlay left behind would stay hooked into the next test.
        foreach (var store in UnityEngine.Object.FindObjectsOfType<AddInsOverlay>()) UnityEngine.Object.Destroy(store.gameObject);
        // Destroy takes effect only at the end of a frame, so one frame runs before the server and
        // the base scene are torn down.
        Host.Frame();
        // The FPS test changes the frame step, so it is put back here.
        Host.FrameStep = 1f / 60f;
        m_Server.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// The billing method is set before the overlay is made, because the store reads it on creation
    /// and marks billing initialized at once. The tile window also exists before the store.
    /// </summary>
    AddInsOverlay MakeStore(AddInsOverlay.BillingMethod billing)
    {
        AppGlobal.mBillingMethod = billing;
        for (int i = 0; i < m_Tiles.Length; i++) m_Tiles[i] = Make<TextMesh>("Tile" + i);
        Make<AddInsTileWindow>("Tiles", t => t.m_Tiles = m_Tiles);
        return Make<AddInsOverlay>("Store", s =>
        {
            s.m_Button_ClearAddIns = Button("Clear", -2);
            s.m_Button_Support = Button("Support", 0);
            s.m_Button_Account = Button("Account", 2);
            s.m_StoreMessage = Make<TextMesh>("Message");
        });
    }

    static Clickable3DObject Button(string name, float x)
    {
        // The collider makes the button hittable by a ray from the camera. All buttons sit 10
        // units in front of it.
        return Make<Clickable3DObject>(name, b => { b.transform.position = new Vector3(x, 0, 10); b.gameObject.AddComponent<BoxCollider>(); });
    }

    /// <summary>Presses and releases the mouse over a button seen by the camera at the origin.</summary>
    static void Click(Component button)
    {
        Vector3 p = button.transform.position;
        // The projection assumes the camera is at the origin looking along +z with a 60° vertical
        // field of view, which gives a half angle of 30°.
        float tan = (float)Math.Tan(30 * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
        // Example on an 800x480 screen: aspect is 1.667 and tan·aspect is 0.962. A button at
        // (2,0,10) gives x = (0.2/0.962+1)·400 ≈ 483 and y = (0+1)·240 = 240.
        float x = (p.x / p.z / (tan * aspect) + 1) * Screen.width / 2, y = (p.y / p.z / tan + 1) * Screen.height / 2;
        Host.MouseDown(x, y);
        // The press and the release happen in separate frames, so the button sees a full click.
        Host.Frame();
        Host.MouseUp(x, y);
        Host.Frame();
    }

    /// <summary>Requests go out in real time, so frames run until the server has had them.</summary>
    List<Dictionary<string, string>> Await(string page, int count)
    {
        RunUntil(() => m_Server.Received(page).Count >= count);
        return m_Server.Received(page);
    }

    static void RunUntil(Func<bool> done)
    {
        // Runs up to 2000 frames of at least 2 ms each. The final assertion turns a timeout into a
        // test failure.
        for (int i = 0; i < 2000 && !done(); i++) { Host.Frame(); Thread.Sleep(2); }
        Assert.True(done());
    }

    [Fact]
    public void GoogleStoreQueuesConsumablesResendsOwnedAndReportsFailures()
    {
        var failed = AudioClip.Create("failed", 100, 1, 100, false);
        // The failure sound is the only effect clip, so the assertion below can spot it among the
        // clips played.
        Make<MusicController>("Music", m => m.m_EffectClips = new[] { failed });
        var caption = Make<TextMesh>("Caption");
        // A renderer is added so the caption's colour can be read after a failure.
        caption.gameObject.AddComponent<MeshRenderer>();
        Make<EventCaption>("Events", e => e.m_Caption = caption);
        GoogleIAB.mOwned.Add(new GooglePurchase { productId = "missiles", orderId = "o1" });
        // One owned consumable and one owned non-consumable, the latter with the JSON and
        // signature that make up its receipt.
        GoogleIAB.mOwned.Add(new GooglePurchase { productId = "advancedranks", orderId = "o2", originalJson = "{\"id\":\"o2\"}", signature = "sig" });
        var store = MakeStore(AddInsOverlay.BillingMethod.Android);
        Assert.True(AddInsWindow.mIsBillingInitialized && AddInsWindow.mIsBillingSupported);

        // Initialize queues only the owned consumable as pending, and shows the non-consumable as
        // owned zero because the server refuses it.
        store.Initialize();
        Assert.NotNull(AddInsOverlay.GetPendingConsumableByProductID("missiles", "o1"));
        Assert.Null(AddInsOverlay.GetPendingConsumableByProductID("advancedranks", "o2"));
        Assert.Equal("advancedranks\nOwned: 0", m_Tiles[0].text);
        Assert.False(m_Tiles[(int)AddInsWindow.AddInType.credits].gameObject.activeSelf);
        // Sent once from the inventory and once more as a failed transaction; refused both times.
        var sent = Await("iaptrans", 2);
        // The receipt is the original JSON and the signature joined around "|LVG|".
        Assert.All(sent, t => Assert.Equal("{\"id\":\"o2\"}|LVG|sig", t["receipt"]));
        Await("validatereceipts", 2);
        Assert.Equal(0, SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.advancedranks));

        // The purchase fails, which sets the error flag and shows a red caption with the failure
        // sound.
        GoogleIAB.purchaseProduct("missiles");
        Assert.True(SharedCode.AddIns.ErrorsOccurred);
        Assert.Equal("Purchase Failed!", caption.text);
        Assert.Equal(Color.red, caption.GetComponent<Renderer>().material.color);
        Assert.Contains(AudioSource.mPlayedAtPoint, p => p.clip == failed);

        // Disabling the store uploads the event log, and the log opens with the error flag.
        store.gameObject.SetActive(false);
        string log = Await("iabevent", 1)[0]["log"];
        Assert.StartsWith("ErrorsOccurred: True", log);
        Assert.Contains("GoogleIABManager_purchaseFailedEvent", log);

        UnityEngine.Object.Destroy(store.gameObject);
        Host.Frame();
        GoogleIAB.purchaseProduct("missiles");
        // With the overlay destroyed, no handler is left to react, so the error flag stays false.
        Assert.False(SharedCode.AddIns.ErrorsOccurred);
    }

    [Fact]
    public void AmazonStoreSendsReceiptsRequeuesOwnedAndFulfilsConsumed()
    {
        AmazonIapV2Impl.mPaidSkus.Add("advancedranks");
        AmazonIapV2Impl.mReceipts.Add(new PurchaseReceipt { Sku = "missiles", ReceiptId = "r-missiles" });
        var validating = Make<StoreKitValidationDialog>("Validating");
        var store = MakeStore(AddInsOverlay.BillingMethod.Amazon);
        // Billing start-up fetches the user id and the item list before the store is used.
        Assert.Equal("standin-user", AppGlobal.mAmazonUserID);
        Assert.Contains(AmazonIAB2.Instance.m_AvailableItems, p => p.Sku == "adfree");
        Assert.True(AddInsWindow.mIsBillingInitialized);

        AmazonIAB2.purchaseProduct("advancedranks");
        // The validation dialog stays open while the receipt is sent, and closes when the server
        // answers.
        Assert.True(validating.gameObject.activeSelf);
        RunUntil(() => !validating.gameObject.activeSelf);
        Assert.Contains("\"sku\":\"advancedranks\"", m_Server.Received("iaptrans")[0]["receipt"]);
        Assert.Contains("advancedranks", PlayerPrefs.GetString("translog", ""));
        // The server refuses the receipt, so nothing is credited, though the transaction was
        // logged.
        Assert.Equal(0, SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.advancedranks));
        AmazonIAB2.purchaseProduct("adfree");   // unpaid: its receipt goes to the server all the same
        RunUntil(() => !validating.gameObject.activeSelf);
        Assert.Contains("\"sku\":\"adfree\"", m_Server.Received("iaptrans")[1]["receipt"]);

        store.Initialize();
        // The paid consumable receipt is queued under its receipt id as the order id.
        Assert.NotNull(AddInsOverlay.GetPendingConsumableByProductID("missiles", "r-missiles"));
        // Once the server answers, the pending consumable is fulfilled.
        RunUntil(() => !AmazonIapV2Impl.mReceipts.Exists(r => r.Sku == "missiles"));
    }

    [Fact]
    public void TransactionLogResendsEveryTransactionNotDeleted()
    {
        AddInsOverlay.SaveTransaction("advancedranks", "r1", 1);
        AddInsOverlay.SaveTransaction("missiles", "r2", 3);
        AddInsOverlay.SaveTransaction("missiles", "r3", 3);
        // A delete matches on quantity as well as product and receipt.
        AddInsOverlay.DeleteTransaction("missiles", "r2", 2); // another quantity: not this one
        AddInsOverlay.DeleteTransaction("missiles", "r2", 3);
        AddInsOverlay.SendFailedTransactions();
        var sent = Await("iaptrans", 2).ConvertAll(t => t["receipt"] + " x" + t["quantity"]);
        // Requests may arrive in any order, so they are sorted before comparing.
        sent.Sort();
        Assert.Equal(new[] { "r1 x1", "r3 x3" }, sent);
    }

    [Fact]
    public void PendingConsumablesKeepOneEntryPerOrderAndAreConsumedOnceReceiptsAreValidated()
    {
        GoogleIAB.mOwned.Add(new GooglePurchase { productId = "missiles", orderId = "o1" });
        var store = MakeStore(AddInsOverlay.BillingMethod.Android);
        // The same order id is accepted under another product, but a non-consumable is never
        // queued.
        Assert.True(AddInsOverlay.SavePendingConsumable("missiles", "o1"));
        Assert.True(AddInsOverlay.SavePendingConsumable("smartbombs", "o1"));
        Assert.False(AddInsOverlay.SavePendingConsumable("advancedranks", "o3"));
        store.Initialize(); // the inventory queues missiles o1 again
        var doc = new XmlDocument();
        doc.LoadXml(PlayerPrefs.GetString("psc", ""));
        // Two entries remain, because queuing missiles o1 a second time adds nothing.
        Assert.Equal(2, doc.DocumentElement.ChildNodes.Count);

        // Once the receipts are validated, every pending entry is consumed and the list is left
        // empty. Both consume outcomes end up in the event log.
        RunUntil(() => PlayerPrefs.GetString("psc", "") == "<Transactions/>");
        Assert.Empty(GoogleIAB.mOwned);
        string log = SharedCode.AddIns.GetEventLog();
        Assert.Contains("consumePurchaseSucceededEvent", log);
        Assert.Contains("consumePurchaseFailedEvent", log);
    }

    [Fact]
    public void InstallIdComesFromTheServerOnceAndUploadsReachIt()
    {
        Assert.False(PlayerPrefs.HasKey("Install"));
        // With no stored id, the app asks the server for one and stores the answer, which is 1
        // here.
        AppGlobal.InitInstallID();
        RunUntil(() => PlayerPrefs.GetInt("Install", 0) == 1);
        AppGlobal.InitInstallID();
        WebInterface.StartUploadError(new InvalidOperationException("boom"));
        var error = Await("error", 1)[0];
        Assert.Contains("boom", error["error"]);
        Assert.Equal("1", error["installid"]);
        // The second call finds the stored id and makes no new request, and uploads carry the id.
        Assert.Single(m_Server.Received("installid"));
    }

    [Fact]
    public void AppGlobalReportsVersionFpsAndGuiScaleAndBacksUpAGameQuitInPlay()
    {
        AppGlobal.mMaxVersion = "3.0.4";
        // An equal version shows only the version, and a newer max version announces the update.
        Assert.Equal("ver 3.0.4", AppGlobal.VersionMessage);
        AppGlobal.mMaxVersion = "3.1";
        Assert.Contains("\"version 3.1\" available", AppGlobal.VersionMessage);
        AppGlobal.mMaxVersion = string.Empty;

        var app = m_App;
        // 5 s at 10 fps, 7 s at 60 fps, 3 s at 30 fps: the start-up frames are left out.
        Host.FrameStep = 0.1f; Host.Run(50);
        Host.FrameStep = 1f / 60f; Host.Run(420);
        Host.FrameStep = 1f / 30f; Host.Run(90);
        // The 10 fps start-up section is left out, so the low is 30, not 10, and the average falls
        // between the two later rates.
        Assert.InRange(app.LowFPS, 29f, 31f);
        Assert.InRange(app.HighFPS, 59f, 61f);
        Assert.InRange(app.AverageFPS, 35f, 55f);

        var before = GUI.matrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, Vector3.one);
        AppGlobal.GUIMatrix_AdjustToScreen();
        // AdjustToScreen replaces the matrix with a plain scale, and RestoreDefault brings back
        // the matrix that was set before.
        Assert.Equal(Matrix4x4.TRS(Vector3.zero, Quaternion.identity, AppGlobal.mGUIOffsetScale), GUI.matrix);
        AppGlobal.GUIMatrix_RestoreDefault();
        Assert.Equal(before, GUI.matrix);
        GUI.matrix = Matrix4x4.identity;
        AppGlobal.AdjustGUI();
        // Scaled by the screen against 800x480 around its centre.
        Assert.Equal(new Vector3(499, 280, 0), GUI.matrix.MultiplyPoint(new Vector3(499, 280, 0)));
        // The point (499,280) stays fixed, and an 800x480 span becomes 998x561, scaling about 1.25
        // across and 1.17 down.
        Assert.True((new Vector3(499 + 998, 280 + 561, 0) - GUI.matrix.MultiplyPoint(new Vector3(499 + 800, 280 + 480, 0))).magnitude < 0.01f);

        var level = Make<LevelManager>("Level", l => l.m_GameState = LevelManager.GameState.GameOver);
        // Quitting at game over writes no checkpoint.
        Host.Quit();
        Assert.False(SharedCode.CheckPoint.BackupExists);
        level.m_GameState = LevelManager.GameState.Playing;
        LevelManager.mSceneInfo.m_Score = 70;
        LevelManager.mPlayerInfo = new LevelManager.PlayerInfo { m_CurrentWeaponSet = 2 };
        // Quitting during play saves score and weapon set into the checkpoint, and regaining focus
        // leaves no backup.
        Host.Quit();
        Assert.Contains("score=\"70\" weaponset=\"2\"", PlayerPrefs.GetString("CheckPoint", ""));
        Host.Focus(true);
        Assert.False(SharedCode.CheckPoint.BackupExists);
    }

    [Fact]
    public void ClearButtonIsForTheEditorAndSupportWaitsForOpenDialogs()
    {
        Application.isEditor = true;
        var menu = new GameObject("ADD-INS");
        Make<InventoryHUD_BG>("HUD", h => h.m_Menus = new[] { menu });
        var support = Make<AddInsSupportDialog>("Support");
        var store = MakeStore(AddInsOverlay.BillingMethod.MoVend);
        AddInsWindowItem.HandlePurchase("advancedranks", 1);
        // In the editor the clear button wipes the purchase just made.
        Click(store.m_Button_ClearAddIns);
        Assert.Equal(0, SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.advancedranks));

        // Support does nothing while the ADD-INS menu is open, and opens its dialog once the menu
        // is closed.
        Click(store.m_Button_Support);
        Assert.False(support.gameObject.activeSelf);
        menu.SetActive(false);
        Click(store.m_Button_Support);
        Assert.True(support.gameObject.activeSelf);

        Application.isEditor = false;
        store.gameObject.SetActive(false);
        // Re-enabling the store reads the editor flag again, and outside the editor it hides the
        // clear button.
        store.gameObject.SetActive(true);
        Assert.False(store.m_Button_ClearAddIns.gameObject.activeSelf);
    }
}
