using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Jobs 8 and 22: the settings screen of the pause menu, and buying from the merchant.</summary>
    public class ShopAndSettingTests : GameTest
    {
        /// <summary>A parent object with one child per name, each holding an Image and a text below it.</summary>
        static Transform Targets(params string[] names)
        {
            Transform parent = new GameObject("Targets").transform;
            foreach (string name in names) Ui<TextMeshProUGUI>("Text", Ui<Image>(name, parent).transform);
            return parent;
        }

        static HighlightController Highlight() => SerializedFields.Set(new HighlightController(), "m_Image", Ui<Image>("Highlight"));


        [Fact]
        public void BgmVolumeChangedInTheSettingsIsSavedAndApplied()
        {
            Engine.Build(() =>
            {
                Managers();
                // Settings rows: the lower and raise buttons, then the value.
                Transform rows = new GameObject("Rows").transform;
                Transform vsync = Ui<Image>("Vsync", rows).transform;
                Ui<Image>("<", vsync); Ui<Image>(">", vsync); Ui<TextMeshProUGUI>("Value", vsync);
                Transform bgm = Ui<Image>("BGM", rows).transform;
                Ui<Image>("<", bgm); Ui<Image>(">", bgm); Ui<Slider>("Value", bgm);
                var setting = new SettingMenu();
                SerializedFields.Set(setting, "m_Menu", new GameObject("SettingMenu"));
                SerializedFields.Set(setting, "m_SelectTargetsParent", rows);
                SerializedFields.Set(setting, "m_Highlight", Highlight());

                var pause = Add<PauseMenuController>("PauseMenu");
                pause.enabled = false;
                var main = new PauseMenu_Main();
                foreach (var (field, value) in new (string, object)[] { ("m_Menu", new GameObject("PauseMain")), ("m_SelectTargetsParent", Targets("Resume", "Setting", "HowToPlay", "ReturnToTitle", "Quit")),
                    ("m_TotalPlayTimeText", Ui<TextMeshProUGUI>("Total")), ("m_PlayTimeText", Ui<TextMeshProUGUI>("Play")), ("m_EnemyDefeatCountText", Ui<TextMeshProUGUI>("Kills")), ("m_Highlight", Highlight()) })
                    SerializedFields.Set(main, field, value);
                SerializedFields.Set(pause, "m_Main", main);
                SerializedFields.Set(SerializedFields.Get(pause, "m_Setting"), "m_Setting", setting);
                SerializedFields.Set(SerializedFields.Get(pause, "m_HowToPlay"), "m_SelectTargetParent", Targets("Page"));
                foreach (string sub in new[] { "m_ReturnToTitle", "m_Quit" })
                {
                    SerializedFields.Set(SerializedFields.Get(pause, sub), "m_Menu", new GameObject(sub));
                    SerializedFields.Set(SerializedFields.Get(pause, sub), "m_SelectTargetsParent", Targets("Yes", "No"));
                }
            });
            Engine.Step();
            ModeManager.SetMode(ModeManager.Mode.ゲーム);

            // Pause, pick "Setting", go down to the BGM row, lower it twice and leave.
            Press("Game/OpenPauseMenu");
            Press("UI/DOWN");
            Press("UI/DECISION_GAMEPAD", 3);
            Press("UI/DOWN");
            Press("UI/LEFT");
            Press("UI/LEFT");
            Press("UI/CANCEL", 3);

            Assert.Equal(0.9f, ((AudioSource)SerializedFields.Get(SoundManager.instance, "m_AudioSource_Bgm")).volume, 3);
            GManager.instance.m_SettingData = new SettingData();
            Assert.True(DataManager.Load(DataManager.Data.設定データ));
            Assert.Equal(0.9f, GManager.instance.m_SettingData.m_BgmVolume, 3);
            Assert.Equal(PauseMenuController.State.メイン, SerializedFields.Get(PauseMenuController.instance, "m_CurState"));
            Assert.Empty(Engine.Errors);
        }

        TextMeshProUGUI m_FirstGoods;

        /// <summary>The boot objects and a merchant with its shop menus; the buy screen is opened from the shop select menu.</summary>
        void OpenPurchaseMenu(int money, params Merchandise[] goods)
        {
            Engine.Build(() =>
            {
                Managers();
                // The player's weapon part, which the shop select menu lowers.
                new PlayerWeaponManager();

                var shop = Add<ShopSelectMenuController>("ShopSelectMenu", ("m_Menu", new GameObject("ShopMenu")), ("m_SelectTargetsParent", Targets("Purchase", "Sell", "Reinforcement", "Repair")),
                    ("m_MoneyText", Ui<TextMeshProUGUI>("ShopMoney")), ("m_Highlight", Highlight()));
                shop.enabled = false;
                Add<SellMenuController>("SellMenu").enabled = false;
                Add<ReinforcementMenuController>("ReinforcementMenu").enabled = false;
                Add<RepairMenuController>("RepairMenu").enabled = false;

                var purchase = Add<PurchaseMenuController>("PurchaseMenu", ("m_Menu", new GameObject("PurchaseMain")), ("m_MoneyText", Ui<TextMeshProUGUI>("Money")));
                purchase.enabled = false;
                Transform goodsTargets = Targets("Goods0", "Goods1");
                m_FirstGoods = goodsTargets.GetChild(0).GetComponentInChildren<TextMeshProUGUI>();
                var select = SerializedFields.Get(purchase, "m_Select");
                SerializedFields.Set(select, "m_SelectTargetParent", goodsTargets);
                SerializedFields.Set(select, "m_Scrollbar", Ui<Scrollbar>("Scrollbar"));
                SerializedFields.Set(select, "m_Highlight", Highlight());
                SerializedFields.Set(select, "m_Text_ItemExplain", Ui<TextMeshProUGUI>("ItemExplain"));
                var volume = SerializedFields.Get(purchase, "m_TradingVolume");
                SerializedFields.Set(volume, "m_Menu", new GameObject("Quantity"));
                SerializedFields.Set(volume, "m_SelectTargetParent", Targets("-10", "-1", "Buy", "+1", "+10"));
                SerializedFields.Set(SerializedFields.Get(volume, "m_TradingVolume"), "m_NumberText", Ui<TextMeshProUGUI>("Number"));
                SerializedFields.Set(SerializedFields.Get(volume, "m_TradingVolume"), "m_PriceText", Ui<TextMeshProUGUI>("Price"));
                SerializedFields.Set(SerializedFields.Get(purchase, "m_ItemSlotDisplay"), "m_ItemSlotParent", Targets("Slot0", "Slot1", "Slot2"));

                Add<Merchant>("Merchant", ("m_MerchandiseArray", goods));
            });
            Engine.Step();
            GManager.instance.NewGame();
            GManager.instance.m_GameData.m_Money = money;
            ModeManager.SetMode(ModeManager.Mode.ゲーム);

            // The merchant's event opens the shop; "Purchase" is the first entry.
            UnityEngine.Object.FindObjectOfType<Merchant>().OpenShopSelectMenu();
            Engine.Step();
            Press("UI/DECISION_GAMEPAD");
        }

        /// <summary>Picks the first goods, raises the quantity to the given number and buys.</summary>
        static void BuyFirst(int number)
        {
            Press("UI/DECISION_GAMEPAD", 3);
            for (int i = 1; i < number; i++) Press("UI/RIGHT");
            Press("UI/DECISION_GAMEPAD", 3);
        }

        static int Held(ItemName item) => GManager.instance.m_GameData.m_ItemsInPossession.Where(i => i.m_ItemName == item).Sum(i => i.m_Number);

        [Fact]
        public void BuyingTwoTakesTheirPriceAndAddsThem()
        {
            OpenPurchaseMenu(1000, new Merchandise { m_ItemName = ItemName.ハンドガンの弾 });

            BuyFirst(2);

            Assert.Equal(2, Held(ItemName.ハンドガンの弾));
            Assert.Equal(1000 - 2 * 100, GManager.instance.m_GameData.m_Money);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void BuyingWithoutEnoughMoneyChangesNothing()
        {
            OpenPurchaseMenu(150, new Merchandise { m_ItemName = ItemName.ハンドガンの弾 });

            BuyFirst(2);

            Assert.Equal(0, Held(ItemName.ハンドガンの弾));
            Assert.Equal(150, GManager.instance.m_GameData.m_Money);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void OneOffGoodsShowAsSoldOutAfterThePurchase()
        {
            OpenPurchaseMenu(200000, new Merchandise { m_ItemName = ItemName.ボロボロアーマー, m_Flag = Flag.ボロボロアーマーを入手した });
            Assert.Equal("100000 Karma", m_FirstGoods.text);

            BuyFirst(1);

            Assert.Equal(1, Held(ItemName.ボロボロアーマー));
            Assert.Equal("---", m_FirstGoods.text);
            Assert.Empty(Engine.Errors);
        }
    }
}
