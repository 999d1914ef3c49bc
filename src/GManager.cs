/*
 * Keeps one persistent manager that holds the setting, common and game data for other code to
 * reach through the static instance. The first instance to wake survives scene loads, runs the
 * trial setup and loads or creates the saved data, and any later copy destroys itself. NewGame and
 * NewGameForTrial replace the game data with a fresh record.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class GManager : MonoBehaviour
    {
        public static GManager instance;

        [Header("設定データ")]
        public SettingData m_SettingData;
        [Header("コモンデータ")]
        public CommonData m_CommonData;
        [Header("ゲームデータ")]
        public GameData m_GameData;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                //Trial版の動作
                FileManagerForTrial.Init();

                // Only the first instance gets here, after instance is set and the trial setup has
                // run, so loading happens once and not again in each later scene.
                SetUp();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        //セットアップ
        private void SetUp()
        {
            //コモンデータのロード
            if (DataManager.Load(DataManager.Data.コモンデータ) == false)
            {
                // When loading fails, a default record replaces the field and is written back at
                // once; common data is handled before setting data.
                m_CommonData = new CommonData();
                DataManager.Save(DataManager.Data.コモンデータ);
            }
            //設定データのロード
            if (DataManager.Load(DataManager.Data.設定データ) == false)
            {
                m_SettingData = new SettingData();
                DataManager.Save(DataManager.Data.設定データ);
            }
            //コンティニューイベント初期化
            ContinueEvent.Init();
        }
        //ゲームデータ初期化(最初から始める)
        public void NewGame()
        {
            m_GameData = new GameData();
            m_GameData.SetID();
        }
        //ゲームデータ初期化(Trial版)
        public void NewGameForTrial()
        {
            m_GameData = new GameData();
            m_GameData.SetID();
            m_GameData.InitForTrial();
        }

    }
}
