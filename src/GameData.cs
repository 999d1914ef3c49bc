/*
 * Holds the serializable state of one playthrough: slot bookkeeping, player status, inventory and
 * storage, equipment, and per-scene or per-map flag arrays, all of which DataManager writes to and
 * reads from slot files as JSON. The parameterless constructor sizes every array from the
 * SceneName, Flag and Map enums but leaves the Data2D entries null. The copy constructor makes a
 * deep copy and re-links equipment and shortcut references to the copied inventory items. Init
 * resets progress while keeping selected acquisition flags. GetID and SetID draw an ID that no
 * existing slot file already uses, reading those files through DataManager.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = System.Random;

namespace ZaldaLia
{
    [Serializable]
    public class GameData
    {
        #region 管理用
        // 基本情報
        public int m_ID;                                    // ID
        /// <summary>
        /// This is the string DataManager.GetSaveDataStrArray returns for the slot.
        /// </summary>
        public string m_Text;                               // 表示用テキスト
        /// <summary>
        /// DataManager.PartialSaveAtClear can set this directly inside a slot file without loading
        /// it into GManager.
        /// </summary>
        public bool m_Cleared;                              // クリアしたか
        [Header("難易度")]                          public Difficulty m_Difficulty = Difficulty.ノーマル; // 難易度
        [Header("ロード時に初めからゲームを開始するか?")]
        public bool m_LoadNewGame;　　                  // ロード時に初めからゲームを開始するか?
        [Header("引き継ぎプレイか?")]              public bool m_ClearData;                            // 引き継ぎプレイか?

        // ゲーム情報
        [Header("コンティニュー回数")]              public int m_ContinueCount;                         // コンティニュー回数
        [Header("プレイ時間(秒)")]                  public float m_PlayTime_Sec;                        // プレイ時間(秒)
        [Header("プレイ時間(分)")]                  public int m_PlayTime_Min;                          // プレイ時間(分)
        [Header("プレイ時間(時)")]                  public int m_PlayTime_Hour;                         // プレイ時間(時)
        [Header("セーブ回数")]                      public int m_SaveCount;                             // セーブ回数
        #endregion

        #region プレイヤー情報
        [Header("現在最大HP")]                      public float m_CurMaxHp = 100f;                     // 現在最大HP
        [Header("現在HP")]                          public float m_CurHp = 100f;                        // 現在HP

        /// <summary>
        /// A const is not an instance field, so it is never written to the saved JSON.
        /// </summary>
        public const int m_MaxHP = 1000;             // HPの上限値

        [Header("毒状態")]                          public bool m_Poison;                               // 毒状態
        [Header("出血状態")]                        public bool m_Bleed;                                // 出血状態
        [Header("脆弱化状態")]                      public bool m_Weaken;                               // 脆弱化状態

        [Header("所持金")]                          public int m_Money;                                 // 所持金

        [Header("現在のシーン")]                    public SceneName m_CurScene;                        // 現在のシーン
        [Header("初期位置番号")]                    public int m_CurPosNum;                             // 初期位置番号

        /// <summary>
        /// Holds one Data2D per SceneName value. The constructor leaves each entry null.
        /// </summary>
        public Data2D[] m_ItemAcquisitionDataList;                                                      // アイテム取得フラグ(タイプ(シーン毎の2次元ビットフラグ))

        /// <summary>
        /// Sized in the constructor from the number of Flag names.
        /// </summary>
        [Header("ビットフラグ配列")]                public int[] m_BitFlagArray;                        // ビットフラグ配列

        /// <summary>
        /// Counts the usable inventory slots. The constructor always allocates m_ItemsInPossession
        /// at m_MaxAvailableItemSlot, so raising this count needs no array resize.
        /// </summary>
        [Header("所持可能スロット数")]              public int m_AvailableItemSlotNum = 9;              // 所持可能スロット数
        const int m_InitialAvailableItemSlot = 9;                                                       // 所持可能スロットの初期数
        public const int m_MaxAvailableItemSlot = 15;                                                   // 所持可能スロットの上限数

        /// <summary>
        /// [SerializeReference] lets elements such as GunItemVariableData and
        /// ConsumableItemVariableData be serialized with their own runtime type rather than as
        /// plain ItemVariableData.
        /// </summary>
        [Header("所持中アイテム")]                  [SerializeReference] public ItemVariableData[] m_ItemsInPossession;  // 所持中アイテム
        [Header("保管中アイテム")]                  [SerializeReference] public ItemVariableData[] m_ItemsInStorage;     // 保管中アイテム
        /// <summary>
        /// Sets the storage array length, and is also used as the ammo quantity in InitForTrial.
        /// </summary>
        const int m_MaxItemInStorage = 50;                                                              // 保管スロットの上限数

        #region クイックアイテム
        /// <summary>
        /// Entries are matched by reference against m_ItemsInPossession in the copy constructor, so
        /// a shortcut that points elsewhere becomes null in a copy.
        /// </summary>
        [Header("ショートカットキー")]              [SerializeReference] public ItemVariableData[] m_ShortcutKey = new ItemVariableData[4];        // ショートカットキー
        #endregion

        #region 装備品
        /// <summary>
        /// The three equipment fields are re-linked by reference to inventory entries in the copy
        /// constructor, like the shortcuts.
        /// </summary>
        [Header("装備中の武器")]                    [SerializeReference] public ItemVariableData m_CurWeapon;       // 装備中の武器
        [Header("装備中の防具")]                    [SerializeReference] public ItemVariableData m_CurProtector1;   // 装備中の防具
        [Header("装備中の防具(ガスマスク)")]        [SerializeReference] public ItemVariableData m_CurProtector2;   // 装備中の防具(ガスマスク)
        #endregion
        #endregion

        #region 敵発見情報
        public Data2D[] m_EnemyDestroy;                                                                 // エネミー発見のベクトルの起点がシーンに配置されているか(タイプ(シーン1次元ビットフラグ))
        #endregion

        #region マップ攻略情報
        public Data2D[] m_MapFlagArray;                                                                 // マップ画像(タイプ(マップ番号2次元ビットフラグ))
        #endregion

        #region 爆発物情報
        public Data2D[] m_ExplosionObjsFlagArray;                                                       // 爆発物情報(タイプ(シーン1次元ビットフラグ))
        #endregion

        /// <summary>
        /// Wraps an int array so that an array of arrays can go through Unity serialization, which
        /// does not handle jagged arrays directly.
        /// </summary>
        [Serializable]
        public class Data2D
        {
            [Header("データ配列")] public int[] m_DataArray;

            public Data2D(int n)
            {
                m_DataArray = new int[n];
            }

            /// <summary>
            /// Always allocates a new array sized to originalArray, discarding whatever m_DataArray
            /// held before. It copies element by element, so later changes to either array do not
            /// affect the other.
            /// </summary>
            public void Copy(int[] originalArray)
            {
                m_DataArray = new int[originalArray.Length];

                for (int i = 0; i < m_DataArray.Length; i++)
                {
                    m_DataArray[i] = originalArray[i];
                }
            }
        }

        public GameData()
        {
            // Scene count drives three arrays. For example, 12 SceneName names give 12 null Data2D
            // entries in each of them.
            int n = Enum.GetNames(typeof(SceneName)).Length;              // シーンの数

            m_ItemAcquisitionDataList = new Data2D[n];
            // One int is allotted per 31 flags, plus one after integer division. For example, 40
            // flags give 40 / 31 + 1 = 2 ints.
            m_BitFlagArray = new int[Enum.GetNames(typeof(Flag)).Length / 31 + 1];

            // Overrides the field initializer with the constant, so both always start at the same
            // value.
            m_AvailableItemSlotNum = m_InitialAvailableItemSlot;
            // Every slot is filled with an empty ItemVariableData rather than left null, which the
            // copy constructor's type checks and reference matching then see as real entries.
            m_ItemsInPossession = new ItemVariableData[m_MaxAvailableItemSlot];
            for (int i = 0; i < m_ItemsInPossession.Length; i++)
            {
                m_ItemsInPossession[i] = new ItemVariableData();
            }

            m_ItemsInStorage = new ItemVariableData[m_MaxItemInStorage];
            for (int i = 0; i < m_ItemsInStorage.Length; i++)
            {
                m_ItemsInStorage[i] = new ItemVariableData();
            }

            m_EnemyDestroy = new Data2D[n];

            // Sized by the Map enum rather than by scene, unlike the other Data2D arrays.
            m_MapFlagArray = new Data2D[Enum.GetNames(typeof(Map)).Length];
            m_ExplosionObjsFlagArray = new Data2D[n];
        }

        // 体験版用
        public void InitForTrial()
        {
            BitCalculator.FlagChange(Flag.駅事務室にて懐中電灯を入手した);

            m_ItemsInPossession[0] = new GunItemVariableData(ItemName.ハンドガン, 1);
            m_ItemsInPossession[1] = new ItemVariableData(ItemName.ハンドガンの弾, m_MaxItemInStorage);
            m_ItemsInPossession[2] = new ConsumableItemVariableData(ItemName.傘, 1);
            m_ItemsInPossession[3] = new ItemVariableData(ItemName.手榴弾, 3);
            m_ItemsInPossession[4] = new ItemVariableData(ItemName.グリーンポーション, 1);
        }

        /// <summary>
        /// Makes a deep copy: arrays and items are reallocated so that changes to the copy leave
        /// original untouched. original must have all its arrays non-null, since their lengths are
        /// read without checks.
        /// </summary>
        public GameData(GameData original)
        {
            m_ID = original.m_ID;
            m_Cleared = original.m_Cleared;
            m_Difficulty = original.m_Difficulty;
            m_LoadNewGame = original.m_LoadNewGame;
            m_ClearData = original.m_ClearData;

            m_ContinueCount = original.m_ContinueCount;
            m_PlayTime_Sec = original.m_PlayTime_Sec;
            m_PlayTime_Min = original.m_PlayTime_Min;
            m_PlayTime_Hour = original.m_PlayTime_Hour;
            m_SaveCount = original.m_SaveCount;

            m_CurMaxHp = original.m_CurMaxHp;
            m_CurHp = original.m_CurHp;

            m_Poison = original.m_Poison;
            m_Bleed = original.m_Bleed;
            m_Weaken = original.m_Weaken;

            m_Money = original.m_Money;
            m_CurScene = original.m_CurScene;
            m_CurPosNum = original.m_CurPosNum;

            m_ItemAcquisitionDataList = new Data2D[original.m_ItemAcquisitionDataList.Length];
            for (int i = 0; i < original.m_ItemAcquisitionDataList.Length; i++)
            {
                // Entries that are null, have a null array or have an empty array stay null in the
                // copy. The three Data2D loops further down skip only null entries and keep empty
                // arrays.
                if (original.m_ItemAcquisitionDataList[i] != null && original.m_ItemAcquisitionDataList[i].m_DataArray != null && original.m_ItemAcquisitionDataList[i].m_DataArray.Length != 0)
                {
                    m_ItemAcquisitionDataList[i] = new Data2D(original.m_ItemAcquisitionDataList[i].m_DataArray.Length);

                    for (int j = 0; j < m_ItemAcquisitionDataList[i].m_DataArray.Length; j++)
                    {
                        m_ItemAcquisitionDataList[i].m_DataArray[j] = original.m_ItemAcquisitionDataList[i].m_DataArray[j];
                    }
                }
            }

            m_BitFlagArray = new int[original.m_BitFlagArray.Length];
            for (int i = 0; i < m_BitFlagArray.Length; i++)
            {
                m_BitFlagArray[i] = original.m_BitFlagArray[i];
            }

            m_AvailableItemSlotNum = original.m_AvailableItemSlotNum;
            m_ItemsInPossession = new ItemVariableData[original.m_ItemsInPossession.Length];
            for (int i = 0; i < m_ItemsInPossession.Length; i++)
            {
                // Picks the copy constructor by runtime type, testing GunItemVariableData first,
                // then ConsumableItemVariableData. Anything matching neither goes through the base
                // ItemVariableData copy.
                if (original.m_ItemsInPossession[i] is GunItemVariableData)
                {
                    m_ItemsInPossession[i] = new GunItemVariableData((GunItemVariableData)original.m_ItemsInPossession[i]);
                }
                else if (original.m_ItemsInPossession[i] is ConsumableItemVariableData)
                {
                    m_ItemsInPossession[i] = new ConsumableItemVariableData((ConsumableItemVariableData)original.m_ItemsInPossession[i]);
                }
                else
                {
                    m_ItemsInPossession[i] = new ItemVariableData(original.m_ItemsInPossession[i]);
                }
            }

            m_ItemsInStorage = new ItemVariableData[original.m_ItemsInStorage.Length];
            for (int i = 0; i < m_ItemsInStorage.Length; i++)
            {
                if (original.m_ItemsInStorage[i] is GunItemVariableData)
                {
                    m_ItemsInStorage[i] = new GunItemVariableData((GunItemVariableData)original.m_ItemsInStorage[i]);
                }
                else if (original.m_ItemsInStorage[i] is ConsumableItemVariableData)
                {
                    m_ItemsInStorage[i] = new ConsumableItemVariableData((ConsumableItemVariableData)original.m_ItemsInStorage[i]);
                }
                else
                {
                    m_ItemsInStorage[i] = new ItemVariableData(original.m_ItemsInStorage[i]);
                }
            }

            // b1 to b3 record which equipment field has been matched, so each takes the first
            // inventory index holding the same reference.
            bool b1 = false;
            bool b2 = false;
            bool b3 = false;

            for (int i = 0; i < original.m_ItemsInPossession.Length; i++)
            {
                // Uses reference equality and searches only the possession array. Equipment that
                // is not one of those objects stays null in the copy.
                if (!b1 && original.m_ItemsInPossession[i] == original.m_CurWeapon)
                {
                    m_CurWeapon = m_ItemsInPossession[i];
                    b1 = true;
                }

                if (!b2 && original.m_ItemsInPossession[i] == original.m_CurProtector1)
                {
                    m_CurProtector1 = m_ItemsInPossession[i];
                    b2 = true;
                }

                if (!b3 && original.m_ItemsInPossession[i] == original.m_CurProtector2)
                {
                    m_CurProtector2 = m_ItemsInPossession[i];
                    b3 = true;
                }

                // Stops scanning once all three equipment fields have been matched.
                if (b1 && b2 && b3) break;
            }

            // Each shortcut points to the copied item at the same inventory index as its original,
            // keeping shortcuts and inventory as shared objects. Unmatched shortcuts stay null.
            m_ShortcutKey = new ItemVariableData[original.m_ShortcutKey.Length];
            for (int i = 0; i < m_ShortcutKey.Length; i++)
            {
                for (int j = 0; j < original.m_ItemsInPossession.Length; j++)
                {
                    if (original.m_ShortcutKey[i] == original.m_ItemsInPossession[j])
                    {
                        m_ShortcutKey[i] = m_ItemsInPossession[j];
                        break;
                    }
                }
            }

            m_EnemyDestroy = new Data2D[original.m_EnemyDestroy.Length];
            for (int i = 0; i < m_EnemyDestroy.Length; i++)
            {
                if (original.m_EnemyDestroy[i] != null && original.m_EnemyDestroy[i].m_DataArray != null)
                {
                    m_EnemyDestroy[i] = new Data2D(original.m_EnemyDestroy[i].m_DataArray.Length);
                    m_EnemyDestroy[i].Copy(original.m_EnemyDestroy[i].m_DataArray);
                }
            }

            m_MapFlagArray = new Data2D[original.m_MapFlagArray.Length];
            for (int i = 0; i < m_MapFlagArray.Length; i++)
            {
                if (original.m_MapFlagArray[i] != null && original.m_MapFlagArray[i].m_DataArray != null)
                {
                    m_MapFlagArray[i] = new Data2D(original.m_MapFlagArray[i].m_DataArray.Length);
                    m_MapFlagArray[i].Copy(original.m_MapFlagArray[i].m_DataArray);
                }
            }

            m_ExplosionObjsFlagArray = new Data2D[original.m_ExplosionObjsFlagArray.Length];
            for (int i = 0; i < m_ExplosionObjsFlagArray.Length; i++)
            {
                if (original.m_ExplosionObjsFlagArray[i] != null && original.m_ExplosionObjsFlagArray[i].m_DataArray != null)
                {
                    m_ExplosionObjsFlagArray[i] = new Data2D(original.m_ExplosionObjsFlagArray[i].m_DataArray.Length);
                    m_ExplosionObjsFlagArray[i].Copy(original.m_ExplosionObjsFlagArray[i].m_DataArray);
                }
            }
        }

        /// <summary>
        /// Resets progress for this run and assigns a new ID, which reads every slot file through
        /// DataManager. Difficulty, money, items, slot count, equipment, m_ClearData,
        /// m_BitFlagArray storage and m_MapFlagArray are not changed here.
        /// </summary>
        public void Init()
        {
            // 初期化
            m_ID = GetID();
            m_Cleared = false;
            m_LoadNewGame = false;

            m_ContinueCount = 0;
            m_PlayTime_Sec = 0;
            m_PlayTime_Min = 0;
            m_PlayTime_Hour = 0;

            m_SaveCount = 0;

            // HP is restored to the current maximum, not to the 100 default.
            m_CurHp = m_CurMaxHp;

            m_Poison = false;
            m_Weaken = false;
            m_Bleed = false;

            m_CurScene = SceneName.駅_通常世界;
            m_CurPosNum = 0;

            // Replaced with a new array whose entries are all null, discarding the per-scene
            // acquisition data rather than zeroing it.
            m_ItemAcquisitionDataList = new Data2D[Enum.GetValues(typeof(SceneName)).Length];

            Flag[] flags = (Flag[])Enum.GetValues(typeof(Flag));

            // Flags named in the switch hit continue and are kept. Every other Flag value reaches
            // FlagUndo below.
            for (int i = 0; i < flags.Length; i++)
            {
                switch (flags[i])
                {
                    case Flag.駅トイレにて傘を入手した:
                        continue;
                    case Flag.交番1F備品保管室にてハンドガンを入手した:
                        continue;
                    case Flag.法律事務所1の6F所長室にてサバイバルナイフを入手した:
                        continue;
                    case Flag.検察庁3F証拠品保管室にてサブマシンガンを入手した:
                        continue;
                    case Flag.警察署1F武器保管室にてショットガンを入手した:
                        continue;
                    case Flag.刑務所管理棟2F武器保管室にてライフルを入手した:
                        continue;
                    case Flag.刑務所管理棟所長室にて刀剣を入手した:
                        continue;
                    case Flag.裁判所B1Fエレベーター前にてマグナムを入手した:
                        continue;
                    case Flag.市街地の公衆トイレにて鉄パイプを入手した:
                        continue;
                    case Flag.バックパック1を入手した:
                        continue;
                    case Flag.バックパック2を入手した:
                        continue;
                    case Flag.バックパック3を入手した:
                        continue;
                    case Flag.ボロボロアーマーを入手した:
                        continue;
                    case Flag.普通のアーマーを入手した:
                        continue;
                    case Flag.ピカピカアーマーを入手した:
                        continue;
                    case Flag.ガスマスクを入手した:
                        continue;
                }

                BitCalculator.FlagUndo(flags[i]);
            }

            // The enemy and explosion arrays are zeroed in place, keeping their lengths.
            for (int i = 0; i < m_EnemyDestroy.Length; i++)
            {
                // Entries that are still null, as in a freshly constructed GameData, are skipped.
                if (m_EnemyDestroy[i] == null) continue;
                for (int j = 0; j < m_EnemyDestroy[i].m_DataArray.Length; j++)
                {
                    m_EnemyDestroy[i].m_DataArray[j] = 0;
                }
            }

            for (int i = 0; i < m_ExplosionObjsFlagArray.Length; i++)
            {
                if (m_ExplosionObjsFlagArray[i] == null) continue;
                for (int j = 0; j < m_ExplosionObjsFlagArray[i].m_DataArray.Length; j++)
                {
                    m_ExplosionObjsFlagArray[i].m_DataArray[j] = 0;
                }
            }
        }

        /// <summary>
        /// Draws random IDs until one differs from every ID in the existing slot files. count
        /// tallies the stored IDs that differ from n, and the loop exits only when that tally
        /// equals their total. With no slot files, the first draw is accepted.
        /// </summary>
        private int GetID()
        {
            var idArray = DataManager.GetIdArray();

            Random r = new Random();
            int n;
            int count;

            do
            {
                // Random.Next excludes the upper bound, so Int32.MaxValue itself is never drawn.
                n = r.Next(Int32.MinValue, Int32.MaxValue);

                count = 0;

                for (int i = 0; i < idArray.Length; i++)
                {
                    if (n != idArray[i].m_Id)
                    {
                        count++;
                    }
                }
            } while (count != idArray.Length);

            return n;
        }

        /// <summary>
        /// Gives this object a fresh unused ID without resetting any other field, unlike Init.
        /// </summary>
        public void SetID()
        {
            m_ID = GetID();
        }
    }
}
