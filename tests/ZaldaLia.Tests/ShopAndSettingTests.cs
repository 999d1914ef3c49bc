using System.Linq;
using UnityEngine;
using Xunit;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>
    /// Jobs 8 and 22 from the start's game scene: the settings screen of the pause menu (the
    /// title's is in TitleTests), and buying from a merchant of the area.
    /// </summary>
    public class ShopAndSettingTests : GameTest
    {
        [Fact]
        public void BgmVolumeLoweredInThePauseSettingsIsSavedAndAppliedOnBackToThePauseMenu()
        {
            StartTrialGame();
            // Setting, down to the BGM row (under resolution, full screen, V-Sync, brightness), lowered twice, back.
            Run("Game/OpenPauseMenu", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 10");
            Run("UI/DOWN gamepad", "UI/DOWN gamepad", "UI/DOWN gamepad", "UI/DOWN gamepad", "UI/LEFT gamepad", "UI/LEFT gamepad");
            Run("UI/CANCEL gamepad", "wait 10");

            Assert.Equal(0.9f, ((AudioSource)SerializedFields.Get(SoundManager.instance, "m_AudioSource_Bgm")).volume, 3);
            Assert.Equal(ModeManager.Mode.ポーズ画面, ModeManager.m_CurMode);
            Assert.Contains("Restart", Screen());
            GManager.instance.m_SettingData = new SettingData();
            Assert.True(DataManager.Load(DataManager.Data.設定データ));
            Assert.Equal(0.9f, GManager.instance.m_SettingData.m_BgmVolume, 3);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>Talks to a merchant selling the goods and enters "Purchase", the first entry of his shop.</summary>
        static GameData OpenPurchaseMenu(int money, params Merchandise[] goods)
        {
            GameData data = StartTrialGame();
            data.m_Money = money;
            MerchantTests.Merchant(goods);
            Run("Game/Interact", "wait 30");
            Pad("DECISION_GAMEPAD");
            return data;
        }

        /// <summary>Picks the first goods, raises the quantity to the given number and buys.</summary>
        static void BuyFirst(int number)
        {
            Pad("DECISION_GAMEPAD");
            for (int i = 1; i < number; i++) Pad("RIGHT");
            Pad("DECISION_GAMEPAD");
        }

        static int Held(ItemName item) => GManager.instance.m_GameData.m_ItemsInPossession.Where(i => i.m_ItemName == item).Sum(i => i.m_Number);

        [Fact]
        public void BuyingTwoTakesTheirPriceAndAddsThem()
        {
            GameData data = OpenPurchaseMenu(1000, new Merchandise { m_ItemName = ItemName.ハンドガンの弾 });
            int held = Held(ItemName.ハンドガンの弾);

            BuyFirst(2);

            Assert.Equal(held + 2, Held(ItemName.ハンドガンの弾));
            Assert.Equal(1000 - 2 * 100, data.m_Money);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void BuyingWithoutEnoughMoneyChangesNothing()
        {
            GameData data = OpenPurchaseMenu(150, new Merchandise { m_ItemName = ItemName.ハンドガンの弾 });
            int held = Held(ItemName.ハンドガンの弾);

            BuyFirst(2);

            Assert.Equal(held, Held(ItemName.ハンドガンの弾));
            Assert.Equal(150, data.m_Money);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void OneOffGoodsShowAsSoldOutAfterThePurchase()
        {
            OpenPurchaseMenu(150000, new Merchandise { m_ItemName = ItemName.ボロボロアーマー, m_Flag = Flag.ボロボロアーマーを入手した });
            Assert.Contains("100000 Karma", Screen());

            BuyFirst(1);

            Assert.Equal(1, Held(ItemName.ボロボロアーマー));
            // The goods' place shows "---", as do the empty places of the list.
            Assert.Equal(20, Screen().Count(t => t == "---"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EnteringPurchaseASecondTimeWaitsForAChoice()
        {
            OpenPurchaseMenu(1000, new Merchandise { m_ItemName = ItemName.ハンドガンの弾 });
            // Back to the shop's services, then "Purchase" again: the goods list waits, no quantity step.
            Pad("CANCEL", "DECISION_GAMEPAD");
            Assert.Equal(PurchaseMenuController.State.商品選択, SerializedFields.Get(PurchaseMenuController.instance, "m_CurState"));
            Assert.Empty(Engine.Errors);
        }
    }
}
