/*
 * Builds the boot scene's managers with the GameTest helpers, steps frames with Engine.Step and
 * reads the shown text back from the "Message" and "Guide" text objects, for item messages, the
 * item explainer and the control guide.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 4: item names and messages from the text managers, as the boot scene holds them.</summary>
    public class TextTests : GameTest
    {
        /// <summary>
        /// The message text object Managers creates for the message manager.
        /// </summary>
        static TextMeshProUGUI Message() => GameObject.Find("Message").GetComponent<TextMeshProUGUI>();

        [Fact]
        public void AnItemGotMessageNamesTheItemAndAPressedMessageWaitsForTheButton()
        {
            Engine.Build(Managers);
            Engine.Step(2);

            GameMessageManager.instance.Display(ItemName.ハンドガン, "#ffcc00");
            Engine.Step(1);
            Assert.Equal("<color=#ffcc00>Handgun</color> obtained.", Message().text);
            // The item message switches itself off within 300 frames, with no input.
            Engine.Step(300);
            Assert.False(Message().enabled);

            GameMessageManager.instance.Display(GameMessage.施錠, false);
            // A message shown with false is still up after the same 300 frames; only the decision
            // tap ends it.
            Engine.Step(300);
            Assert.Equal("It is locked.", Message().text);
            Press("UI/DECISION_GAMEPAD");
            Assert.False(Message().enabled);
        }

        [Fact]
        public void AnItemExplainerTakingOverInTheGameSceneReadsTheItemTextsInTheCurrentLanguage()
        {
            Engine.Build(Managers);
            GManager.instance.m_SettingData.m_Language = Language.英語;
            GManager.instance.m_GameData.m_CurScene = SceneName.ゲームシーン;

            // One copy of the item texts per Language value, but only the English slot says
            // "Pistol", so getting "Pistol" back proves the English file was read.
            TextAsset[] texts = Enumerable.Repeat(Text("ItemExplanation.txt"), Enum.GetValues(typeof(Language)).Length).ToArray();
            texts[(int)Language.英語] = new TextAsset(texts[0].text.Replace("Handgun\r\n", "Pistol\r\n"));
            Engine.Build(() => Add<ItemExplainer>("ItemExplainer", ("m_TextAssets", texts)));
            Engine.Step(1);

            // The explainer taking over leaves exactly one active ItemExplainer.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ItemExplainer>(false));
            Assert.Equal("Pistol", ItemExplainer.instance.GetItemName(ItemName.ハンドガン));
        }

        [Fact]
        public void AGuideWokenBeforeTheGameManagerShowsItsLinesOnceTheGameManagerIsUp()
        {
            // A new launch: no game manager yet.
            GManager.instance = null;
            OperationGuideManager guide = null;
            Engine.Build(() =>
            {
                guide = Guide();
                // Off until Display turns it on, as Erase leaves it.
                guide.enabled = false;
                // Built after the guide, so the guide wakes while GManager.instance is still null.
                Start.BootScene.BuildManagers();
            });
            Engine.Step(2);

            Assert.True(guide.Initialized);
            guide.Display(OperationGuide.オープニング);
            Assert.Equal("[Left Click] Skip", GameObject.Find("Guide").GetComponent<TextMeshProUGUI>().text);
            Assert.Empty(Engine.Errors);
        }
    }
}
