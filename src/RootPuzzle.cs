/*
 * Runs a tile-rotation path puzzle as a Gimmick. In the selection state a panel is highlighted by
 * mouse hover or gamepad grid moves, and Decision enters the rotation state. There, one Execute
 * turns that panel's mesh -90 degrees and shifts its m_Passable entries one side clockwise. After
 * each turn RootSearch spreads out from m_StartId through neighbours whose facing sides are both
 * open; reaching m_GoalId with its up side open sets m_Flag, runs m_Events and makes Execute
 * return true. m_PanelArray holds the visuals and m_Panels the links, both read at m_Index.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// ギミックのルートパズル
	/// 
	/// パネルを回転させてスタートからゴールまでの経路を繋げる
	/// 列数と行数は5行5列にすると良い
	/// 
	/// Panel配列         ：隣接しているパネルの配列番号とそのパネルを通過出来るかを設定
	/// パネルオブジェクト：パネルのメッシュレンダラーを格納する(Panel配列と同じ順番)
	/// 列数, 行数        ：パネルを横に五つ並べるなら列数に5を設定
	/// イベント          ：パズルを解いた時に処理するイベント
	/// オーディオソース  ：パネルを回転させる時に鳴らす音をクリップに設定しておく
	/// </summary>
	public class RootPuzzle : Gimmick
	{

		/// <summary>
		/// パネル配列
		/// </summary>
		[Header("パネル配列")]
		[SerializeReference]
		public Panel[] m_Panels;


		/// <summary>
		/// StartとGoallのパネルの配列番
		/// </summary>
		const int m_StartId = 20;
		/// <summary>
		/// RootSearch needs the start open downward and the goal open upward, and these ids do not
		/// follow m_Col or m_Row. With 5 columns in the row-major order used by Down and Up, 20
		/// starts the last row and 4 ends the first.
		/// </summary>
		const int m_GoalId = 4;

		[Header("パネルオブジェクト")]
		[SerializeField] MeshRenderer[] m_PanelArray;
		
		/// <summary>
		/// Current panel, used as the index into both m_PanelArray and m_Panels.
		/// </summary>
		int m_Index;            //配列の番号

		[Header("ルートパズルイベント用カメラ(Raycast用)")]
		[SerializeField] Camera m_Camera;

		[Header("レイヤーマスク")]
		[SerializeField] LayerMask m_LayerMask;

		/// <summary>
		/// Serialized, so the starting state comes from the scene.
		/// </summary>
		[Header("現在の状態")]
		[SerializeField] State m_CurState;

		[Header("イベント")]
		[SerializeField] FlagEventBase[] m_Events;

		[Header("オーディオソース(予めクリップにアタッチ)")]
		[SerializeField] AudioSource m_AudioSource;

		[Header("元のマテリアル")]
		[SerializeField] Material m_OriginalMaterial;
		[Header("選択のマテリアル")]
		[SerializeField] Material m_SelectedMaterial;

		/// <summary>
		/// Only the gamepad Down and Up moves read this.
		/// </summary>
		[Header("列数")]
		public int m_Col = 5;
		[Header("行数")]
		public int m_Row = 5;

		/// <summary>
		/// Set when RootSearch succeeds.
		/// </summary>
		Flag m_Flag = Flag.裁判所3Fルートパズルを解いた;



		/// <summary>
		/// パズルの状態を表す列挙型
		/// </summary>
		enum State
		{
			パネル選択,
			パネル回転
		}


		/// <summary>
		/// パネルの情報を格納するクラス
		/// </summary>
		[System.Serializable]
		public class Panel
		{
			/// <summary>
			/// Adjacency never changes; rotating a panel alters only m_Passable, whose entries
			/// follow the same up, right, down, left order.
			/// </summary>
			[Header("隣接パネルID配列(上→右→下→左)※隣接パネルが無い場合は-1")]
			public int[] m_AdjacentPanels = { -1, -1, -1, -1 };

			[Header("通行可能か?(デフォルト：上→右→下→左)")]
			public bool[] m_Passable = new bool[(int)ZaldaLia.Method.方向.最大];


			/// <summary>
			/// 繋がっているかを判定して、パネルのIDを格納したリストを作成しtrueを返す関数
			/// </summary>
			/// <param name="list">格納先のリスト</param>
			/// <returns>判定結果</returns>
			public bool Check(out List<int> list)
			{
				//初期化
				list = new List<int>();

				//隣接パネルの配列番分ループさせる
				for (int i = 0; i < (int)ZaldaLia.Method.方向.最大; i++)
				{
					//もし隣接パネルがあり、通過出来たら
					if (m_AdjacentPanels[i] != -1 && m_Passable[i])
					{
						//隣接しているパネルの配列番号を格納
						list.Add(m_AdjacentPanels[i]);
					}
				}

				//もしリストの数が0より多かったら
				if (list.Count > default(int))
				{
					// default(int) is 0, so any open side that has a neighbour makes this true,
					// and the list holds those neighbour ids in up, right, down, left order.
					return true;        //繋がっているのを判定してtrueを返す
				}

				//繋がっていなかったらfalseを返す
				return false;
			}


			/// <summary>
			/// 繋がっているかを判定する関数
			/// </summary>
			/// <param name="index">パネルのID</param>
			/// <returns></returns>
			public bool Check(int index)
			{
				//隣接パネルを全て調べる
				for (int i = 0; i < (int)ZaldaLia.Method.方向.最大; i++)
				{
					//もし指定したindexが存在したら
					if (m_AdjacentPanels[i] == index)
					{
						//もし通過出来たら
						if (m_Passable[i])
						{
							// Matching by id means this reports whether the side facing the asking
							// panel is open; RootSearch uses it to require both touching sides to
							// be open.
							return true;
						}
					}
				}
				return false;
			}


			/// <summary>
			/// 開始地点及びゴール地点が正しい状態か判定する関数
			/// </summary>
			/// <param name="index">指定番場所</param>
			/// <returns></returns>
			public bool CheckStartOrGoal(int index)
			{
				//もし判定したい場所が通過が出来たら
				if (m_Passable[index])
				{
					// Reads one side by its direction index and ignores m_AdjacentPanels.
					return true;
				}

				return false;
			}
		}


		/// <summary>
		/// 初期化関数
		/// </summary>
		public override void Init()
		{
			//もしゲームパッド操作だったら
			if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
			{
				//初期化
				m_Index = default(int);

				//パネルをハイライトさせる
				SetHighlight(m_Index, m_SelectedMaterial);
			}
		}


		/// <summary>
		/// 処理をする仮想関数
		/// </summary>
		public override bool Execute()
		{
			switch (m_CurState)
			{
				// The hover highlight is updated before the click is read, so the clicked panel is
				// normally already m_Index.
				case State.パネル選択:
					//もしマウス操作だったら
					if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
					{
						//ハイライトの設定
						SetHighlightByMouse();

						//処理終了
						return SelectByMouse();
					}
					//そうでなかったら
					else
					{
						//処理終了
						return SelectByGamepad();
					}

				// The rotation state lasts one call: PanelRotation turns the panel once and then
				// returns to selection unless the puzzle is solved.
				case State.パネル回転:
					return PanelRotation();        //パネルを回転と繋がっているか判定
			}


			//処理終了
			return false;
		}


		/// <summary>
		/// マウスのハイライトを設定する関数
		/// </summary>
		void SetHighlightByMouse()
		{
			//Rayを飛ばす
			Ray ray = m_Camera.ScreenPointToRay(InputManager.instance.m_InputAction.RootPuzzle.MousePos.ReadValue<Vector2>());
			//もしRayが何かに当たったら
			if (Physics.Raycast(ray, out var hit, 5, m_LayerMask))
			{
				//パネル数分ループ
				for (int i = 0; i < m_PanelArray.Length; i++)
				{
					//取得したオブジェクトがループ中のオブジェクトだったら
					if (hit.transform == m_PanelArray[i].transform)
					{
						//マウスがパネルに当たっているなら元のマテリアルに戻す
						SetHighlight(m_Index, m_OriginalMaterial);

						//配列番号を変更
						m_Index = i;

						//ハイライトを変更
						SetHighlight(m_Index, m_SelectedMaterial);
						// Stops at the first match; if the ray hits nothing in m_PanelArray, the
						// previous highlight stays.
						return;
					}
				}
			}
		}


		/// <summary>
		/// マウス操作の選択処理関数を行う関数
		/// </summary>
		/// <returns></returns>
		bool SelectByMouse()
		{
			//もし決定入力が行われたら
			if (InputManager.instance.m_InputAction.RootPuzzle.Decision.WasPressedThisFrame())
			{
				//Rayを飛ばす
				Ray ray = m_Camera.ScreenPointToRay(InputManager.instance.m_InputAction.RootPuzzle.MousePos.ReadValue<Vector2>());
				//もしRayが何かに当たったら
				if (Physics.Raycast(ray, out var hit, 5, m_LayerMask))
				{
					//現在ハイライトが付いているオブジェクトが選択されたかを判定
					//もしハイライトが付いているパネルと当たったパネルが同じだったら
					if (hit.transform == m_PanelArray[m_Index].transform)
					{
						// A click on any panel other than m_Index, or one blocked by the layer
						// mask or the 5-unit limit, does nothing.
						m_CurState = State.パネル回転;      //パネルを回転状態にする
					}
				}
			}

			//もしキャンセル入力が行われたら
			if (InputManager.instance.m_InputAction.RootPuzzle.Cancel.WasPressedThisFrame())
			{
				//全てのハイライトを削除
				for (int i = 0; i < m_PanelArray.Length; i++)
				{
					SetHighlight(i, m_OriginalMaterial);
				}
				
				// Cancel is read after Decision, so pressing both in one frame still clears every
				// highlight and returns true.
				return true;
			}
			return false;
		}


		/// <summary>
		/// ゲームパッド操作の選択処理関数を行う関数
		/// </summary>
		/// <returns></returns>
		bool SelectByGamepad()
		{
			//もし右入力が行われたら
			if (InputManager.instance.m_InputAction.RootPuzzle.Gamepad_Right.WasPressedThisFrame())
			{
				//ハイライト解除
				SetHighlight(m_Index, m_OriginalMaterial);

				//今のインデックスのオブジェクトを一つ升目移動する
				if (m_Index != m_PanelArray.Length - 1)
				{
					m_Index++;
				}

				//ハイライト表示
				else
				{
					// Right at the last panel wraps to index 0, crossing rows.
					m_Index = 0;
				}

				//ハイライトを変更
				SetHighlight(m_Index, m_SelectedMaterial);
			}
			//もし左入力が行われたら
			if (InputManager.instance.m_InputAction.RootPuzzle.Gamepad_Left.WasPressedThisFrame())
			{
				//ハイライト解除
				SetHighlight(m_Index, m_OriginalMaterial);

				//今のインデックスのオブジェクトを一つ升目移動する
				if (m_Index != default(int))
				{
					m_Index--;
				}

				//ハイライト表示
				else
				{
					// Left at 0 wraps to the last panel, while Down and Up below wrap within a
					// column. With 25 panels and 5 columns, Down from 22 gives 27, which is
					// reduced to 27 % 5 = 2; Up from 2 gives -3, which is raised to 25 - 3 = 22.
					m_Index = m_PanelArray.Length - 1;
				}

				//ハイライトを変更
				SetHighlight(m_Index, m_SelectedMaterial);
			}
			//もし下入力が行われたら
			if (InputManager.instance.m_InputAction.RootPuzzle.Gamepad_Down.WasPressedThisFrame())
			{
				//ハイライト解除
				SetHighlight(m_Index, m_OriginalMaterial);

				//インデックスに列数分足す
				m_Index = m_Index + m_Col;

				//もし足したインデックスが配列の最大数を超えたら
				if (m_Index > m_PanelArray.Length - 1)
				{
					//列数で割った余りにして同じ列の先頭に戻る
					m_Index = m_Index % m_Col;
				}

				//ハイライト表示
				SetHighlight(m_Index, m_SelectedMaterial);
			}
			//もし上入力が行われたら
			if (InputManager.instance.m_InputAction.RootPuzzle.Gamepad_UP.WasPressedThisFrame())
			{
				//ハイライト解除
				SetHighlight(m_Index, m_OriginalMaterial);

				//インデックスから列数分引く
				m_Index = m_Index - m_Col;

				//もし引いた値がインデックスの最小値を超えたら
				if (m_Index < default(int))
				{
					//配列の数を足して同じ列の末尾に戻る
					m_Index = m_PanelArray.Length + m_Index;
				}

				//ハイライト表示
				SetHighlight(m_Index, m_SelectedMaterial);
			}


			//もし決定入力が行われたら
			if (InputManager.instance.m_InputAction.RootPuzzle.Decision.WasPressedThisFrame())
			{
				// Decision is read after the four moves, so a move and Decision in the same frame
				// rotate the panel just moved to.
				m_CurState = State.パネル回転;      //パネルを回転状態にする
			}

			//もしキャンセル入力が行われたら
			if (InputManager.instance.m_InputAction.RootPuzzle.Cancel.WasPressedThisFrame())
			{
				//全てのハイライトを削除
				for (int i = 0; i < m_PanelArray.Length; i++)
				{
					SetHighlight(i, m_OriginalMaterial);
				}
				return true;
			}
			return false;
		}


		/// <summary>
		/// ハイライトを設定する関数
		/// </summary>
		/// <param name="index">設定したいオブジェクトのインデックス</param>
		/// <param name="material">設定したいマテリアル</param>
		void SetHighlight(int index, Material material)
		{
			m_PanelArray[index].material = material;
		}


		/// <summary>
		/// パネルの回転に関する処理を行う関数
		/// </summary>
		/// <returns></returns>
		bool PanelRotation()
		{
			//オーディオソースのクリップを再生させます
			m_AudioSource.PlayOneShot(m_AudioSource.clip);

			//処理対象
			//見た目を-90度回転させる
			m_PanelArray[m_Index].transform.rotation *= Quaternion.Euler(0, 0, -90);
			

			//パネルの配列情報
			//パネルの配列の値を一度保存
			bool[] buff = new bool[m_Panels[m_Index].m_Passable.Length];
			// The copy is needed because the four assignments below overwrite entries they also
			// read. Each side takes the value of the side counterclockwise from it, so a panel
			// open only up and right becomes open only right and down.
			for (int i = 0; i < buff.Length; i++)
			{
				buff[i] = m_Panels[m_Index].m_Passable[i];
			}
			//値を回転させる
			m_Panels[m_Index].m_Passable[(int)ZaldaLia.Method.方向.上] = buff[(int)ZaldaLia.Method.方向.左];
			m_Panels[m_Index].m_Passable[(int)ZaldaLia.Method.方向.右] = buff[(int)ZaldaLia.Method.方向.上];
			m_Panels[m_Index].m_Passable[(int)ZaldaLia.Method.方向.下] = buff[(int)ZaldaLia.Method.方向.右];
			m_Panels[m_Index].m_Passable[(int)ZaldaLia.Method.方向.左] = buff[(int)ZaldaLia.Method.方向.下];

			//経路探索をしてゴールに着いたら
			if (RootSearch())
			{
				//全てのハイライトを削除
				for (int i = 0; i < m_PanelArray.Length; i++)
				{
					SetHighlight(i, m_OriginalMaterial);
				}
				
				BitCalculator.FlagChange(m_Flag);		//フラグをオンにする

				//イベントを発生させる
				for (int i = 0; i < m_Events.Length; i++)
				{
					m_Events[i].Execute();
				}
				return true;
			}

			//パネル選択状態にする
			m_CurState = State.パネル選択;
			// An unsolved turn returns to selection with the highlight still on the same panel.
			return false;
		}


		/// <summary>
		/// パネルのルート探索を行う関数
		/// </summary>
		/// <returns>true：IDが4のパネルを通過できた(ゴールに到達した)｜false：ゴールに到達できなかった</returns>
		bool RootSearch()
		{
			//スタート地点とゴール地点をチェック
			//スタート地点が通過不可なら
			if (!(m_Panels[m_StartId].CheckStartOrGoal((int)ZaldaLia.Method.方向.下)))
			{
				//終了
				return false;
			}


			//ルート探索用のリスト
			//リストを生成
			List<int> startRoute = new List<int>
			{
				//スタート地点を追加
				m_StartId
			};


			//繰り返す
			int idCount = 0;        //配列番が進む度に検索していないIDを検索する
			// Breadth-first search in which startRoute serves as both visited set and queue;
			// idCount marks where the unprocessed ids begin, so each pass scans only ids added by
			// the previous one.
			int preRouteCount;      //ひとつ前のリストの数
			// The loop ends once a pass adds no id, meaning no further panel is reachable.
			do
			{
				//変更前のリストの配列数を保存する
				preRouteCount = startRoute.Count;
				for (int i = idCount; i < startRoute.Count; i++)
				{
					int currentRoute = startRoute[i];

					//パネル配列から繋がっているパネルを検索
					//もし繋がっているパネルが存在したら
					if (m_Panels[currentRoute].Check(out List<int> connectPanel))
					{
						//繋がっているパネルの配列分ループさせる
						for (int j = 0; j < connectPanel.Count; j++)
						{
							int nextConnectPanel = connectPanel[j];

							//既にリストに格納されていたら
							if (startRoute.Contains(nextConnectPanel))
							{
								// Panels already reached, including the start, are skipped, which
								// keeps the search finite.
								continue;   //何もしない
							}

							//パネル配列から繋がっているパネルを検索
							//繋がっているパネルが通過出来ない状況だったら
							if (!(m_Panels[nextConnectPanel].Check(currentRoute)))
							{
								// A link counts only if the neighbour's side facing back toward
								// currentRoute is open too.
								continue;
							}

							//ゴールが見つかったら
							if (nextConnectPanel == m_GoalId && m_Panels[m_GoalId].CheckStartOrGoal((int)ZaldaLia.Method.方向.上))
							{
								// The goal is tested the first time it is reached. If its up side
								// is closed, it is added as an ordinary panel, and the Contains
								// check then skips it, so the search finishes false.
								return true;   //trueを返し、ゴールを取得したことを示す
							}
							//次の配列を格納
							startRoute.Add(nextConnectPanel);
						}
					}
				}

				//繰り返し確認
				idCount = startRoute.Count;	//検索していないIDを検索
			}
			//リストの数が変わらなくなったら終了
			while (startRoute.Count != preRouteCount);

			
			return false;   //falseを返し、ルートが無いことを示す
		}
	}
}
