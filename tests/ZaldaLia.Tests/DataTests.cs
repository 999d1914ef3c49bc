/*
 * Checks saving and loading end to end. A boot through GManager creates the settings and common
 * data files, and a second boot after Engine.Reset reads back what was saved. A settings file left
 * at the data root is moved into its folder and read. A game saved to a slot comes back with its
 * item subclasses, its shared references and its label in the slot list.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Jobs 1 and 2: boot makes and reads the data files; saves keep their items.</summary>
    public class DataTests : GameTest
    {
        static GManager Boot()
        {
            // The manager is captured inside the build callback, so each call returns the instance
            // made by that boot.
            GManager gm = null;
            Engine.Build(() => gm = Add<GManager>("GManager"));
            return gm;
        }

        [Fact]
        public void BootMakesTheDataFilesAndTheNextBootReadsThemBack()
        {
            GManager first = Boot();
            Assert.True(File.Exists(Path.Combine(DataPath, "SettingData", ".settingdata.bytes")));
            Assert.True(File.Exists(Path.Combine(DataPath, "CommonData", ".commondata.bytes")));

            first.m_SettingData.m_Language = Language.英語;
            first.m_CommonData.m_ClearCount = 3;
            DataManager.Save(DataManager.Data.設定データ);
            DataManager.Save(DataManager.Data.コモンデータ);
            Engine.Reset();

            GManager second = Boot();
            // A different object with the same values proves the values came from the files, not
            // from the old manager.
            Assert.NotSame(first, second);
            Assert.Equal(Language.英語, second.m_SettingData.m_Language);
            Assert.Equal(3, second.m_CommonData.m_ClearCount);
        }

        [Fact]
        public void SettingsLeftByAnOlderTrialAtTheDataRootAreMovedAndRead()
        {
            Boot().m_SettingData.m_Language = Language.韓国語;
            DataManager.Save(DataManager.Data.設定データ);
            Engine.Reset();
            // Moving the saved file from SettingData up to the data root recreates the older
            // layout; the next boot must read it and leave no copy at the root.
            File.Move(Path.Combine(DataPath, "SettingData", ".settingdata.bytes"), Path.Combine(DataPath, ".settingdata.bytes"));

            Assert.Equal(Language.韓国語, Boot().m_SettingData.m_Language);
            Assert.False(File.Exists(Path.Combine(DataPath, ".settingdata.bytes")));
        }

        [Fact]
        public void ASavedGameLoadsBackWithItsItemKindsAndTheSlotListShowsItsLabel()
        {
            GManager gm = Boot();
            gm.NewGameForTrial();
            GameData data = gm.m_GameData;
            var gun = (GunItemVariableData)data.m_ItemsInPossession[0];
            gun.m_AtkLv = 2;
            gun.m_CurCap = 4;
            ((ConsumableItemVariableData)data.m_ItemsInPossession[2]).m_DurabilityValue = 40;
            data.m_ShortcutKey[0] = gun;
            data.m_Text = "SaveSlot3 / test";
            DataManager.Save(DataManager.Data.ゲームデータ, 3);

            // NewGame replaces m_GameData, so the checks below can only pass through Load of slot
            // 3.
            gm.NewGame();
            Assert.True(DataManager.Load(DataManager.Data.ゲームデータ, 3));

            GameData loaded = gm.m_GameData;
            var loadedGun = Assert.IsType<GunItemVariableData>(loaded.m_ItemsInPossession[0]);
            Assert.Equal((2, 4), (loadedGun.m_AtkLv, loadedGun.m_CurCap));
            Assert.Equal(ItemName.ハンドガンの弾, Assert.IsType<ItemVariableData>(loaded.m_ItemsInPossession[1]).m_ItemName);
            Assert.Equal(40, Assert.IsType<ConsumableItemVariableData>(loaded.m_ItemsInPossession[2]).m_DurabilityValue);
            // Same, not Equal: the shortcut must point at the loaded list's gun object, so shared
            // references survive the round trip.
            Assert.Same(loadedGun, loaded.m_ShortcutKey[0]);
            Assert.Equal(data.m_ID, loaded.m_ID);

            string[] slots = DataManager.GetSaveDataStrArray();
            // The list has ten slots; a slot never saved reads NoData, and loading it returns
            // false.
            Assert.Equal(10, slots.Length);
            Assert.Equal("SaveSlot3 / test", slots[3]);
            Assert.All(new[] { 0, 1, 2, 4, 5, 6, 7, 8, 9 }, i => Assert.Equal("NoData", slots[i]));
            Assert.False(DataManager.Load(DataManager.Data.ゲームデータ, 4));
        }
    }
}
