/*
 * Holds the count picked in the quantity menus and writes it to m_Text after every change.
 * Decrease never goes below 1.
 */
using UnityEngine;
using TMPro;

namespace ZaldaLia
{
	/// <summary>
	/// アイテムボックス交換補助.
	/// </summary>
	[System.Serializable]
	public class ItemBoxTradeHelper
	{
		[Header("数量表示用テキスト")]
		[SerializeField]
		private TextMeshProUGUI m_Text;


		[HideInInspector]
		public int Number { get; private set; }


		public void Initialize()
		{
			Number = 1;

			m_Text.text = string.Format( "{0}", Number );
		}

		public void Decrease( int num )
		{
			Number = Number - num;
			if( Number < 1 )
			{
				Number = 1;
			}

			m_Text.text = string.Format( "{0}", Number );
		}

		public void Increase( int num, int max )
		{
			Number = Number + num;
			// The cap is applied last, so a max of 0 sets Number to 0 even though Decrease keeps
			// it at 1 or more.
			if( Number > max )
			{
				Number = max;
			}

			m_Text.text = string.Format( "{0}", Number );
		}
	}
}
