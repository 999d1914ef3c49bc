/*
 * Tracks which fog images on the map the player has uncovered and records them as bit flags in the
 * saved game data. Each frame, Update picks the floor entry from the player's height and maps the
 * player's 3D x/z position into the 2D map space using the two corner pairs. It then finds the
 * nearest fog image to that point and sets that image's flag for the floor's map. Init waits for
 * the MapMenuController and PlayerManager singletons and makes sure a flag array exists for every
 * listed map. The component disables itself when every fog flag on every listed map is set, either
 * at startup or later in Update.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    public class MapWarFog : MonoBehaviour
    {
        public static MapWarFog instance;

        /// <summary>
        /// One entry per floor, in the order GetPlayerStairNumber scans them; each entry's Map
        /// value indexes m_MapFlagArray in the game data.
        /// </summary>
        [Header("データ配列")] [SerializeField] private Data[] m_DataArray;
        /// <summary>
        /// Entry of m_DataArray for the player's current floor; it is refreshed at the start of
        /// every Update and read by FlagUpdate.
        /// </summary>
        private int m_Index;

        /// <summary>
        /// Only the x and z of the two 3D corners are used; the player's position is expressed as a
        /// 0 to 1 fraction of the box between them.
        /// </summary>
        [Header("3D空間左下")] public Vector3 m_3D_LowerLeft;
        [Header("3D空間右上")] public Vector3 m_3D_UpperRight;
        /// <summary>
        /// The 2D corners are the matching points in the fog images' local coordinate space, and
        /// the 3D fractions are lerped between them.
        /// </summary>
        [Header("2D空間左下")] public Vector2 m_2D_LowerLeft;
        [Header("2D空間右上")] public Vector2 m_2D_UpperRight;

        private void Awake()
        {
            instance = this;
            StartCoroutine(Init());
        }

        private void Update()
        {
            // プレイヤー座標のマップ番号を取得
            m_Index = GetPlayerStairNumber();

            // プレイヤー座標を2Dに変換する
            Calc3dRatio(out var x3dRatio, out var z3dRatio);
            Vector2 pos = Calc2dPosition(x3dRatio, z3dRatio);

            // 最も近い画像を取得し，その画像のフラグ更新
            // 全てのフラグが立っていたら自身をオフにする
            if (GetImageIndex(pos, out var index))
            {
                // Only a newly set flag can complete the set, so the full scan over every map runs
                // only on frames that changed a flag.
                if (FlagUpdate(index))
                {
                    if (AllFlagCheck())
                    {
                        enabled = false;
                    }
                }
            }
        }

        private IEnumerator Init()
        {
            // MapMenuControllerのインスタンスが初期化するまで待つ
            while (MapMenuController.instance == null)
            {
                yield return null;
            }

            // PlayerManagerのインスタンスが初期化するまで待つ
            while (PlayerManager.instance == null)
            {
                yield return null;
            }

            // フラグ設定を無効化したか
            if (MapMenuController.instance.m_Disabled)
            {
                // When MapMenuController reports flag setting as disabled, the coroutine stops
                // before ArrayInit and leaves enabled as it was.
                yield break;
            }

            // 配列を初期化
            ArrayInit();

            // 全てのフラグが立っているか
            if (AllFlagCheck())
            {
                // 立っていたら自身をオフに
                enabled = false;
            }
            else
            {
                // 立っていなかったらオンを維持
                enabled = true;
            }
        }

        /// <summary>
        /// 配列を初期化
        /// </summary>
        private void ArrayInit()
        {
            // Creates a new flag container, sized from the fog image count, for each listed map
            // whose saved data is missing or empty. Maps that already have flags keep them as
            // loaded.
            for (int i = 0; i < m_DataArray.Length; i++)
            {
                // データが存在するか？
                if (!Check(i))
                {
                    GManager.instance.m_GameData.m_MapFlagArray[(int)m_DataArray[i].m_Map]
                        = new GameData.Data2D(MapMenuController.instance.m_FogArray.Length);
                }
            }
        }

        /// <summary>
        /// 配列が初期化済みか？
        /// </summary>
        private bool Check(int i)
        {
            // A missing container, a null inner array and a zero-length inner array are all
            // treated as not initialised.
            if (GManager.instance.m_GameData.m_MapFlagArray[(int)m_DataArray[i].m_Map] == null)
            {
                return false;
            }

            if (GManager.instance.m_GameData.m_MapFlagArray[(int)m_DataArray[i].m_Map].m_DataArray == null)
            {
                return false;
            }

            if (GManager.instance.m_GameData.m_MapFlagArray[(int)m_DataArray[i].m_Map].m_DataArray.Length == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// プレイヤー現在マップを取得
        /// </summary>
        public int GetPlayerStairNumber()
        {
            // Returns the largest index from the last entry down to 1 whose m_AxisY is below the
            // player's y, or 0 if none is. Example with thresholds 0, 10, 20: y=15 gives 1, y=25
            // gives 2, y=5 gives 0.
            for (int i = m_DataArray.Length - 1; i > 0; i--)
            {
                if (PlayerManager.instance.transform.position.y > m_DataArray[i].m_AxisY)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// 現在の3D位置の比率を求める
        /// </summary>
        /// <param name="x3dRatio"> x座標比率 </param>
        /// <param name="z3dRatio"> z座標比率 </param>
        private void Calc3dRatio(out float x3dRatio, out float z3dRatio)
        {
            // 比率の計算
            x3dRatio = (PlayerManager.instance.transform.position.x - m_3D_LowerLeft.x)
                       / (m_3D_UpperRight.x - m_3D_LowerLeft.x);
            // Example: with corners at x=0 and x=100 and the player at x=25, the ratio is 0.25. A
            // player outside the box gets a ratio below 0 or above 1.
            z3dRatio = (PlayerManager.instance.transform.position.z - m_3D_LowerLeft.z)
                       / (m_3D_UpperRight.z - m_3D_LowerLeft.z);
        }

        /// <summary>
        /// 比率から2D座標を求める
        /// </summary>
        /// <param name="x3dRatio"> 3D座標x比率 </param>
        /// <param name="z3dRatio"> 3D座標z比率 </param>
        /// <returns> 2D空間の座標 </returns>
        private Vector2 Calc2dPosition(float x3dRatio, float z3dRatio)
        {
            // 2次元座標の計算
            float x2d = Mathf.Lerp(m_2D_LowerLeft.x, m_2D_UpperRight.x, x3dRatio);
            // Mathf.Lerp clamps t to 0..1, so a player outside the 3D box lands on the edge of the
            // 2D rectangle; the 3D z drives the 2D y. Example: 2D x from -400 to 400 with a ratio
            // of 0.25 gives -200.
            float y2d = Mathf.Lerp(m_2D_LowerLeft.y, m_2D_UpperRight.y, z3dRatio);

            return new Vector2(x2d, y2d);
        }

        /// <summary>
        /// 最も近い画像のインデックスを取得
        /// </summary>
        /// <param name="pos"> プレイヤーの座標(2D) </param>
        /// <param name="index"> フォグイメージの番号 </param>
        /// <returns> 画像を取得できたか </returns>
        private bool GetImageIndex(Vector2 pos, out int index)
        {
            // 取得に失敗したときの値
            index = -1;

            // 距離取得初期値
            const float initValue = 10000.0f;
            // The distances are squared, so 10000 lets only fog images within 100 units of the
            // point be chosen. If none is that close, index stays -1 and the method returns false.
            float minDistance = initValue;

            for (int i = 0; i < MapMenuController.instance.m_FogArray.Length; i++)
            {
                // 画像のマップ座標を取得
                Vector2 pos_2 = MapMenuController.instance.m_FogArray[i].transform.localPosition;

                // 距離を取得
                float distance = Vector2.SqrMagnitude(pos - pos_2);

                // 最も近いか
                if (distance < minDistance)
                {
                    // The strict less-than keeps the lower index when two images are equally
                    // close.
                    minDistance = distance;
                    index = i;
                }
            }

            // 画像を取得できたか
            if (index != -1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// フラグ更新
        /// </summary>
        /// <param name="fogIndex"> フォグイメージの番号 </param>
        /// <returns> フラグを更新できたか </returns>
        private bool FlagUpdate(int fogIndex)
        {
            // フラグ操作用に変数を用意
            int curIndex = BitCalculator.GetIndex(fogIndex);
            // GetIndex and GetBit turn the fog number into an element of the map's flag array and
            // a bit within that element.
            int bit = BitCalculator.GetBit(fogIndex);

            // フラグ変更
            if (!BitCalculator.Check(GManager.instance.m_GameData.m_MapFlagArray[(int)m_DataArray[m_Index].m_Map]
                    .m_DataArray[curIndex], bit))
            {
                // Change runs only when Check reports the bit as unset, and only then does the
                // method return true; an image that is already uncovered returns false.
                BitCalculator.Change(
                    ref GManager.instance.m_GameData.m_MapFlagArray[(int)m_DataArray[m_Index].m_Map].m_DataArray[
                        curIndex], bit);

                return true;
            }

            return false;
        }

        /// <summary>
        /// 全てのフラグが立っているか
        /// </summary>
        private bool AllFlagCheck()
        {
            for (int i = 0; i < m_DataArray.Length; i++)
            {
                // Every fog index is checked for every m_DataArray entry, and the first unset flag
                // ends the scan with false. A true result needs every bit set on every listed map.
                for (int j = 0; j < MapMenuController.instance.m_FogArray.Length; j++)
                {
                    // フラグ操作用に変数を用意
                    int curIndex = BitCalculator.GetIndex(j);
                    int bit = BitCalculator.GetBit(j);

                    // フラグが立っていなかったら終了
                    if (!BitCalculator.Check(GManager.instance.m_GameData.m_MapFlagArray[(int)m_DataArray[i].m_Map]
                            .m_DataArray[curIndex], bit))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// プレイヤーの座標と角度を取得
        /// </summary>
        public void GetPlayerPosAndRot(out Vector2 pos, out float angleY)
        {
            // 2D座標を取得
            Calc3dRatio(out var x3dRatio, out var z3dRatio);
            // Public accessor that uses the same 3D-to-2D mapping as Update and adds the player's
            // yaw in degrees, taken from the euler angles.
            pos = Calc2dPosition(x3dRatio, z3dRatio);

            // 角度を取得
            angleY = PlayerManager.instance.transform.rotation.eulerAngles.y;
        }

        [System.Serializable]
        public class Data
        {
            [Header("マップ")] public Map m_Map;
            /// <summary>
            /// Height threshold compared with the player's y in GetPlayerStairNumber; that method
            /// never reads the value of the first entry.
            /// </summary>
            [Header("高度(Y軸)")] public int m_AxisY;
        }
    }
}
