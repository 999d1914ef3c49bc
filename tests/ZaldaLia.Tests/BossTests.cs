using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static ZaldaLia.GameEventController;

namespace ZaldaLia.Tests
{
    /// <summary>Job 32: each boss through its phases to its end, hurt through its own damage receiver.</summary>
    public class BossTests : EnemyAreaTest
    {
        /// <summary>An event of the scene's list that counts its runs.</summary>
        class Ran : GameEvent
        {
            public int Count;
            public override IEnumerator Execute() { Count++; yield return null; }
        }

        /// <summary>A scene event controller with one counted event (call inside Engine.Build).</summary>
        static GameEventController Event(string name, out Ran ran)
        {
            ran = new Ran();
            return Add<GameEventController>(name, ("m_GameEventList", new List<GameEvent> { ran }), ("m_RequiredFlags", new Flag[0]), ("m_RejectedFlags", new Flag[0]));
        }

        /// <summary>The managers the scene's events use (call inside Engine.Build).</summary>
        static void EventManagers()
        {
            Add<GuideMarkDisplayManager>("GuideMark", ("m_Image_GuideMark", Ui<Image>("Mark")), ("m_Image_ItemIcon", Ui<Image>("Icon")),
                ("m_Text_ItemNum", Ui<TextMeshProUGUI>("Num")), ("m_GuideTargets", new GuideActionBase[0]));
            Add<MovieManager>("MovieManager", ("m_VideoPlayer", Ui<VideoPlayer>("Video")), ("m_RawImageObj", new GameObject("Screen")), ("m_Text", Ui<TextMeshProUGUI>("Subtitle")));
        }

        static Transform Point(string name, Vector3 pos)
        {
            var t = new GameObject(name).transform;
            t.position = pos;
            return t;
        }

        /// <summary>The boss body placed in the area, its serialized fields set; it wakes when the area has loaded.</summary>
        static C Boss<C, R>(string name, EnemyName enemy, Flag dead, Vector3 pos, params (string field, object value)[] fields)
            where C : EnemyControllerDerive_Boss where R : EnemyDamageReceiverAbstract
        {
            C boss = Body<C, R>(name);
            boss.m_EnemyName = enemy;
            boss.m_DeadFlag = dead;
            boss.transform.position = pos;
            foreach (var (field, value) in fields) SerializedFields.Set(boss, field, value);
            return boss;
        }

        static void Hit(EnemyControllerAbstract boss, int damage) => boss.m_DamageReceiver.ThrowDamage(damage);

        [Theory]
        [InlineData(10000, 5000, 5000)]
        [InlineData(10000, 10000)]
        [InlineData(20000)]
        public void TheExecutionerDiesFromAnyPhaseAndItsDefeatEventRuns(params int[] hits)
        {
            Executioner boss = null;
            Ran defeat = null;
            BuildArea(() =>
            {
                EventManagers();
                boss = Boss<Executioner, EnemyDamageReceiverDerive_Boss>("Executioner", EnemyName.執行者, Flag.執行者を倒した, new Vector3(0f, 0f, 12f),
                    ("m_RelayPointArray", new[] { Point("Relay1", new Vector3(5f, 0f, 10f)), Point("Relay2", new Vector3(-5f, 0f, 10f)) }),
                    ("m_WeaponArray", new EnemyWeaponObject_Collider[0]),
                    ("m_Controller", Event("Defeat", out defeat)));
                SerializedFields.Set(boss, "m_WeaponArray", new[] { Weapon(boss.gameObject, EnemyWeaponName.大剣) });
                boss.gameObject.SetActive(true);
            }, SceneName.刑務所地下処刑場);
            foreach (int damage in hits)
            {
                Assert.True(boss.gameObject.activeSelf);
                Hit(boss, damage);
                Engine.Step(30);
            }
            Assert.False(boss.gameObject.activeSelf);
            Assert.Equal(1, defeat.Count);
            Assert.True(BitCalculator.FlagCheck(Flag.執行者を倒した));
            Assert.True(BitCalculator.FlagCheck(Achievement.正義の終わり));
            Assert.Empty(Engine.Errors);
        }
    }
}
