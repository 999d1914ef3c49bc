/*
 * Chooses one Data entry as the active password: the first entry whose flag is already on, or else
 * a random entry whose flag it then turns on. That entry's material goes onto every clue renderer.
 * Get runs the same selection again before returning the flagged entry's password, so it also
 * works before Start. It returns null only if no entry's flag reads as on.
 */
using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// 入力するパスワードをランダムに取得できるスクリプト
	/// </summary>
	public class PasswordRandomSetting : MonoBehaviour
	{
		[Header("データ配列")]
		public Data[] m_DataArray;

		[Header("手掛かり用")]
		[SerializeField] MeshRenderer[] m_MeshRendererArray;


		/// <summary>
		/// 初期化用のStart
		/// </summary>
		void Start()
		{
			Init();
		}


		/// <summary>
		/// 初期化関数
		/// </summary>
		void Init()
		{
			for (int i = 0; i < m_DataArray.Length; i++)
			{
				//もしフラグがオンだったら
				if (BitCalculator.FlagCheck(m_DataArray[i].m_Flag))
				{
					//マテリアルを設定する
					for (int j = 0; j < m_MeshRendererArray.Length; j++)
					{
						m_MeshRendererArray[j].material = m_DataArray[i].m_Mat;
					}
					return;
				}
			}

			//もしフラグがオフだったら
			int index = Random.Range(0, m_DataArray.Length);	//ランダムでフラグを決める
			// Once set, this flag makes every later Init keep the same entry.
			BitCalculator.FlagChange(m_DataArray[index].m_Flag);

			//マテリアルを設定する
			for (int j = 0; j < m_MeshRendererArray.Length; j++)
			{
				m_MeshRendererArray[j].material = m_DataArray[index].m_Mat;
			}
		}


		/// <summary>
		/// パスワードを取得する関数
		/// </summary>
		/// <returns>パスワード</returns>
		public string Get()
		{
			//初期化関数を呼ぶ
			Init();

			//フラグ分ループさせる
			for (int i = 0; i < m_DataArray.Length; i++)
			{
				//もしフラグがオンだったら
				if (BitCalculator.FlagCheck(m_DataArray[i].m_Flag))
				{
					//パスワードを返す
					return m_DataArray[i].m_Password;
				}
			}

			//エラー
			return null;
		}

		/// <summary>
		/// パスワード取得用データクラス
		/// </summary>
		[System.Serializable]
		public class Data
		{
			[Header("フラグ")]
			public Flag m_Flag;

			[Header("パスワード")]
			public string m_Password;

			[Header("マテリアル")]
			public Material m_Mat;
		}
	}
}
