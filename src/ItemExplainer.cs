/*
 * Loads the item descriptions for the current language and returns them by the ItemName enum
 * value. Awake keeps one instance that survives scene loads. In the opening or game scene a newer
 * copy replaces the old one and reloads the text; anywhere else the newer copy is destroyed.
 */
using UnityEngine;
using TMPro;

namespace ZaldaLia
{
	/// <summary>
	/// 説明文クラス.
	/// </summary>
	[System.Serializable]
	public class ItemExplainer : MonoBehaviour
	{
		public static ItemExplainer instance;

		[Header("テキストアセット配列(アイテム説明文)")]
		[SerializeField]
		private TextAsset[] m_TextAssets;
		private string[] m_StrArray;


		// 何らかの値を初期化
		private void Awake()
		{
			if( instance == null )
			{
				instance = this;

				DontDestroyOnLoad( gameObject );  // ヒエラルキービュー上で親にあたるゲームオブジェクトが存在するなら、親にあたるゲームオブジェクトをDontDestroyOnLoadにした時点で、親子設定に従っている全てのものは子になるので同じように防護される

				Init();
			}
			else
			{
				// オープニングスクリーンにて、テキストアセットを切り替えられるようにする
				if( ( GManager.instance.m_GameData.m_CurScene == SceneName.オープニング ) || ( GManager.instance.m_GameData.m_CurScene == SceneName.ゲームシーン ) ) InstanceUpdate();
				else Destroy( gameObject );
			}
		}

		private void Init()
		{
			// The language enum value selects the TextAsset, and the split yields one entry per
			// item in ItemName order.
			m_StrArray = TextManager.GetStrArray( m_TextAssets[ ( int )GManager.instance.m_SettingData.m_Language ], "---<Split>---\r\n" );

			// 自身がオープニングスクリーン以降も利用される場合は、以降も参照できるようにテキストアセットを保留
			// その他は不要なのでnullにしておく
			if( ( GManager.instance.m_GameData.m_CurScene != SceneName.オープニング ) && ( GManager.instance.m_GameData.m_CurScene != SceneName.ゲームシーン ) ) m_TextAssets = null;
		}

		// インスタンス更新
		private void InstanceUpdate()
		{
			// Destroys the old holder before taking over, so the text is reloaded with the current
			// language.
			Destroy( instance.gameObject );
			instance = this;

			DontDestroyOnLoad( gameObject );
			Init();
		}

		public void Display( TextMeshProUGUI text, ItemName itemName, bool joinMultipleLines )
		{
			if( text.enabled == false )
			{
				text.enabled = true;
			}

			if( joinMultipleLines == false )
			{
				// Keeps the entry's line breaks as written.
				text.text = m_StrArray[ ( int )itemName ];
				return;
			}

			// Joins the lines by removing every CRLF.
			string str = m_StrArray[ ( int )itemName ].Replace( "\r\n", "" );
			text.text = str;
		}

		public void Erase( TextMeshProUGUI text )
		{
			text.text = null;
			text.enabled = false;
		}

		public string GetItemName( ItemName itemName )
		{
			// The first non-empty line of an entry is used as the item's name.
			return m_StrArray[ ( int )itemName ].Split( "\r\n", System.StringSplitOptions.RemoveEmptyEntries )[ 0 ];
		}
	}
}
