using System.Linq;
using UnityEngine;
using Xunit;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>
    /// Job 22 from the start's game scene: a merchant of the area, talked to with the interact key,
    /// opens the shop's services (sell, upgrade, repair; buying is in ShopAndSettingTests) and taunts
    /// when shot.
    /// </summary>
    public class MerchantTests : GameTest
    {
        /// <summary>
        /// The merchant of the area two metres before the player, as a scene holds him: his body
        /// (tagged as shots find it) with the taunt, and the talk collider whose event opens the shop.
        /// </summary>
        internal static GameObject Merchant(params Merchandise[] goods)
        {
            GameObject body = null;
            Engine.Build(() =>
            {
                body = new GameObject("Merchant") { tag = "Merchant" };
                body.transform.position = PlayerManager.instance.transform.position + new Vector3(0f, 0.8f, 2f);
                Merchant merchant = body.AddComponent<Merchant>();
                SerializedFields.Set(merchant, "m_MerchandiseArray", goods);
                SerializedFields.Set(body.AddComponent<MerchantShotReaction>(), "m_Anim", body.AddComponent<Animator>());
                var talk = new GameObject("Talk") { tag = "GameEvent" };
                talk.transform.SetParent(body.transform, false);
                SerializedFields.Set(talk.AddComponent<Collider>(), "m_Size", Vector3.one);
                talk.AddComponent<GameEventController>().m_GameEventList.Add(new GameEventController.ShopEvent { m_Merchant = merchant });
            });
            return body;
        }

        /// <summary>Talks to a merchant selling nothing but ammo: the shop's service menu opens.</summary>
        static void OpenShop()
        {
            Merchant(new Merchandise { m_ItemName = ItemName.ハンドガンの弾 });
            Run("Game/Interact", "wait 30");
        }

        [Fact]
        public void SellingTwoGrenadesPaysTheirPriceShowsTheMoneyAndCancelReturnsToPlay()
        {
            GameData data = StartTrialGame();
            data.m_Money = 300;
            OpenShop();
            Assert.Contains("300 Karma", Screen());

            // Sell, the grenades (second of ammo, grenades, potion), raise to two: the price of both.
            Pad("DOWN", "DECISION_GAMEPAD", "RIGHT", "DECISION_GAMEPAD", "RIGHT");
            Assert.Contains("2000 Karma", Screen());

            Pad("DECISION_GAMEPAD");
            Run("wait 60");
            Assert.Equal(1, data.m_ItemsInPossession[3].m_Number);
            Assert.Equal(2300, data.m_Money);
            Assert.Contains("2300 Karma", Screen());

            // Back to the services, then out of the shop.
            Pad("CANCEL");
            Assert.Equal(ModeManager.Mode.ショップ選択画面, ModeManager.m_CurMode);
            Pad("CANCEL");
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.DoesNotContain("Purchase", Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AfterTheLastStackIsSoldOrWithNothingToSellAPickDoesNothingAndMoneyStopsAtTheCap()
        {
            GameData data = StartTrialGame();
            data.m_Money = int.MaxValue - 100;
            OpenShop();

            // The potion, last in the list: sold, the money held at its largest; a pick on its empty place.
            Pad("DOWN", "DECISION_GAMEPAD", "RIGHT", "RIGHT", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Assert.Equal(int.MaxValue, data.m_Money);
            Pad("DECISION_GAMEPAD");
            Assert.Empty(Engine.Errors);

            // Nothing sellable left: the sell menu opens, a pick does nothing.
            data.m_ItemsInPossession[1].Init();
            data.m_ItemsInPossession[3].Init();
            Pad("CANCEL", "DOWN", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Assert.Equal(ModeManager.Mode.売却画面, ModeManager.m_CurMode);
            Assert.DoesNotContain("Sell", Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SellingWornArmourFoundElsewhereTakesItOffAndLeavesItOnSale()
        {
            GameData data = StartTrialGame();
            ItemGetHelper.ItemGet(ItemName.ボロボロアーマー, 1, out _);
            data.m_CurProtector1 = data.m_ItemsInPossession[5];
            Merchant(new Merchandise { m_ItemName = ItemName.ボロボロアーマー, m_Flag = Flag.ボロボロアーマーを入手した });
            Run("Game/Interact", "wait 30");

            // Sell the armour (fourth in the list), then look at the goods.
            Pad("DOWN", "DECISION_GAMEPAD", "RIGHT", "RIGHT", "RIGHT", "DECISION_GAMEPAD", "DECISION_GAMEPAD", "CANCEL", "DECISION_GAMEPAD");
            Assert.Equal(ItemName.未登録, data.m_ItemsInPossession[5].m_ItemName);
            Assert.Null(data.m_CurProtector1);
            Assert.False(BitCalculator.FlagCheck(Flag.ボロボロアーマーを入手した));
            Assert.Contains("100000 Karma", Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void UpgradingTheHandgunsAttackToTheCapChargesItsCostThenRefusesTheCapAndAShortPurse()
        {
            GameData data = StartTrialGame();
            data.m_Money = 15500;
            var handgun = (GunItemVariableData)data.m_ItemsInPossession[0];
            handgun.m_AtkLv = 4;
            OpenShop();

            // Upgrade: the handgun; attack's fifth level costs 15000, fire rate's first 1000.
            Pad("DOWN", "DOWN", "DECISION_GAMEPAD");
            Assert.Equal(new[] { "15000 Karma", "1000 Karma" }, Screen().Where(t => t.EndsWith(" Karma")).Skip(1).Take(2));
            Pad("DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Run("wait 60");
            Assert.Equal(5, handgun.m_AtkLv);
            Assert.Equal(500, data.m_Money);
            Assert.Contains("500 Karma", Screen());

            // Attack again: at the cap. Fire rate: too dear.
            Pad("DECISION_GAMEPAD");
            Assert.Contains("It is already at the maximum level.", Screen());
            Pad("DOWN", "DECISION_GAMEPAD");
            Assert.Contains("You do not have enough Karma.", Screen());
            Assert.Equal((5, 0, 500), (handgun.m_AtkLv, handgun.m_SpdLv, data.m_Money));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RepairingTheUmbrellaChargesItsCostAndFillsItThenRefusesAFullOne()
        {
            GameData data = StartTrialGame();
            data.m_Money = 6000;
            var umbrella = (ConsumableItemVariableData)data.m_ItemsInPossession[2];
            umbrella.m_DurabilityValue = 20;
            OpenShop();

            // Repair: the umbrella, yes.
            Pad("DOWN", "DOWN", "DOWN", "DECISION_GAMEPAD");
            Assert.Contains("Cost : 5000 Karma", Screen());
            Pad("DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Run("wait 60");
            Assert.Equal(100, umbrella.m_DurabilityValue);
            Assert.Equal(1000, data.m_Money);
            Assert.Contains("1000 Karma", Screen());

            Pad("DECISION_GAMEPAD");
            Assert.Contains("Durability is already full.", Screen());
            Assert.Equal(1000, data.m_Money);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ShootingTheMerchantMakesHimTauntThenSettleBack()
        {
            GameData data = StartTrialGame();
            data.m_ShortcutKey[0] = data.m_ItemsInPossession[0];
            Animator anim = Merchant().GetComponent<Animator>();

            Run("hold UI/MOUSEPOS 960 540 mouse", "Game/Shortcut1 keyboard", "Game/Attack mouse");
            Assert.Equal(Animator.StringToHash("Provocation"), anim.GetCurrentAnimatorStateInfo(0).shortNameHash);
            Run("wait 60");
            Assert.Equal(Animator.StringToHash("Default"), anim.GetCurrentAnimatorStateInfo(0).shortNameHash);
            Assert.Empty(Engine.Errors);
        }
    }
}
