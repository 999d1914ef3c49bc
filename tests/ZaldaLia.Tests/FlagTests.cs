using System.Linq;
using UnityEngine;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 24: flags and the scene objects that follow them.</summary>
    public class FlagTests : GameTest
    {
        static void Scene(System.Action build)
        {
            Engine.Build(() =>
            {
                if (GManager.instance == null) Managers();
                build();
            });
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(2);
        }

        [Fact]
        public void SceneStartShowsTheStateTheSavedFlagsLeft()
        {
            GameObject key = null;
            Collider shutter = null;
            Scene(() => { });
            BitCalculator.FlagChange(Flag.駅改札を開けるボタンを押した);
            BitCalculator.FlagChange(Flag.交番1F備品保管室の鍵を入手した);

            Scene(() =>
            {
                key = new GameObject("Key");
                shutter = Ui<Collider>("Shutter");
                Add<FlagEvent_ObjectSet>("KeyTaken", ("m_Flag", Flag.交番1F備品保管室の鍵を入手した), ("m_Obj", key), ("m_Type", 1));
                Add<FlagEvent_Collider>("ShutterOpen", ("m_Flag", Flag.駅改札を開けるボタンを押した), ("m_Collider", shutter), ("m_Mode", 1));
            });

            Assert.False(key.activeSelf);
            Assert.False(shutter.enabled);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TimeCountArmedByAFlagChangeFiresItsEventsOnceItsSecondsHavePassed()
        {
            GameObject smoke = null;
            FlagChange alarm = null;
            Scene(() =>
            {
                smoke = new GameObject("Smoke");
                smoke.SetActive(false);
                var show = Add<FlagEvent_ObjectSet>("Show", ("m_Flag", Flag.駅前にて敵と初めて会敵した), ("m_Obj", smoke));
                var timer = Add<FlagEvent_TimeCount>("Timer", ("m_TargetTime", 2), ("m_Events", new FlagEventBase[] { show }));
                timer.enabled = false;
                alarm = Add<FlagChange>("Alarm", ("m_TargetFlag", Flag.駅前にて敵と初めて会敵した), ("m_Events", new FlagEventBase[] { timer }));
            });
            Engine.Step(150);
            Assert.False(smoke.activeSelf);

            alarm.Execute();
            Engine.Step(90);
            Assert.False(smoke.activeSelf);
            Engine.Step(20);
            Assert.True(smoke.activeSelf);
            Assert.True(BitCalculator.FlagCheck(Flag.駅前にて敵と初めて会敵した));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RandomSettingPicksOneFlagOnceAndKeepsItOnLaterScenes()
        {
            Flag[] places = { Flag.交番1F備品保管室の鍵が北側宿直室に設置された, Flag.交番1F備品保管室の鍵が南側宿直室に設置された };
            Scene(() => Add<RandomFlagSetting>("KeyPlace", ("m_FlagArray", places)));
            Flag chosen = places.Single(BitCalculator.FlagCheck);

            for (int i = 0; i < 5; i++) Scene(() => Add<RandomFlagSetting>("KeyPlace", ("m_FlagArray", places)));

            Assert.Equal(chosen, places.Single(BitCalculator.FlagCheck));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ConsumingTheLastOfAnItemEmptiesItsSlot()
        {
            FlagChange use = null;
            Scene(() =>
            {
                var consume = Add<FlagEvent_ItemConsume>("UseFuses", ("m_ItemName", ItemName.ハンドガンの弾), ("m_Num", 2));
                use = Add<FlagChange>("Use", ("m_TargetFlag", Flag.駅改札を開けるボタンを押した), ("m_Events", new FlagEventBase[] { consume }));
            });
            GManager.instance.m_GameData.m_ItemsInPossession[0] = new ItemVariableData(ItemName.ハンドガンの弾, 2);

            use.Execute();

            Assert.Equal(ItemName.未登録, GManager.instance.m_GameData.m_ItemsInPossession[0].m_ItemName);
            Assert.Empty(Engine.Errors);
        }
    }
}
