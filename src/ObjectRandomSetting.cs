using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;

namespace ZaldaLia
{
	/// <summary>
	/// オブジェクトの位置をフラグ状態にしてくれるコンポーネント
	/// </summary>
	public class ObjectRandomSetting : MonoBehaviour
	{
		[Header("対象")]
		[SerializeField] Transform m_TargetObj;
		
		[Header("データ配列")]
		public Data[] m_DataArray;


		/// <summary>
		/// Startでフラグ状態にしてくれる関数
		/// </summary>
		void Start()
		{
			//アタッチしてあるパレントコンストレインを受け取る
			ParentConstraint pc = m_TargetObj.GetComponent<ParentConstraint>();

			//変数初期化
			int index = 0;
			//もしフラグの取得が出来たら
			if (FlagCheck(out index))
			{
				// A saved choice is reused so the object stays in the same spot across loads.
				SetWeight(pc, index);
			}
			else
			{
				// Nothing chosen yet: pick one entry at random and save it, so this random choice
				// happens only once per save.
				FlagRandomSetting(out index);
				SetWeight(pc, index);
			}
		}


		/// <summary>
		/// データ配列の長さ分ループさせてフラグ状態を取得する関数
		/// </summary>
		/// <param name="dataArrayIndex"></param>
		bool FlagCheck(out int dataArrayIndex)
		{
			for (int i = 0; i < m_DataArray.Length; i++)
			{
				//フラグを取得して今の状態を判定する
				if (BitCalculator.FlagCheck(m_DataArray[i].m_Flag))
				{
					//どのフラグだったか取得
					dataArrayIndex = i;
					// The first flag found wins; if several are set, later entries are ignored.
					return true;		//取得したのでOK
				}
			}

			// -1 matches no source, so passing it to SetWeight would zero every weight.
			dataArrayIndex = -1;
			return false;	//取得出来なかったのでNG
		}


		/// <summary>
		/// ランダムでフラグ状態を決める関数
		/// </summary>
		/// <param name="dataArrayIndex"></param>
		void FlagRandomSetting(out int dataArrayIndex)
		{
			// Integer Random.Range excludes the max, so every entry can be chosen; an empty array
			// would throw when indexing.
			dataArrayIndex = Random.Range(0, m_DataArray.Length);
			BitCalculator.FlagChange(m_DataArray[dataArrayIndex].m_Flag);
		}


		/// <summary>
		/// フラグ状態をもとに配置するオブジェクトの重みを設定する関数
		/// </summary>
		/// <param name="pc"></param>
		/// <param name="targetIndex"></param>
		void SetWeight(ParentConstraint pc, int targetIndex)
		{
			//ソースを格納するリストを作成
			List<ConstraintSource> sources = new List<ConstraintSource>();
			//リストに格納
			pc.GetSources(sources);

			//リスト分ループさせる
			for (int i = 0; i < sources.Count; i++)
			{
				//リストから取り出す
				ConstraintSource source = sources[i];

				//対象かどうかを判定
				//NG
				if (targetIndex != i)
				{
					//ウェイトを0にする
					source.weight = 0;
				}
				//OK
				else
				{
					//ウェイトを1にする
					source.weight = 1;
				}

				//変更したソースをリストに格納
				sources[i] = source;
			}

			//リストに反映させる
			pc.SetSources(sources);
		}

		/// <summary>
		/// データのクラス
		/// </summary>
		[System.Serializable]
		public class Data
		{
			[Header("フラグ")]
			public Flag m_Flag;
		}
	}
}
