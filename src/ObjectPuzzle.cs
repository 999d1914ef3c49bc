/*
 * Runs a piece-placing puzzle as a two-state machine driven through Init and Execute. In the
 * selection state a piece is picked either by a mouse raycast or by stepping through m_Fragments
 * with the gamepad. In the move-rotate state that piece follows the cursor or stick and turns
 * about its own Y axis. Pressing Decision there checks every Fragment against its target local x,
 * z and Y angle; a full match sets m_Flag and makes Execute return true. Start reads the same
 * flag, so a solved puzzle loads with every piece snapped to its target, and otherwise the pieces
 * start with random Y rotations.
 */
using UnityEngine;

namespace ZaldaLia
{
	public class ObjectPuzzle : Gimmick
	{
		/// <summary>
		/// Selection, highlighting and checking all index straight into this array, so each entry
		/// needs its Transform and MeshRenderer assigned.
		/// </summary>
		[Header("パズルピース")]
		public Fragment[] m_Fragments;
		/// <summary>
		/// Index of the piece that is highlighted or being moved. Selection, movement, rotation and
		/// highlight removal all share it, so it must stay within m_Fragments.
		/// </summary>
		int m_Index;
		
		[Header("イベントカメラ(レイキャストに使用する)")]
		[SerializeField] Camera m_Camera;

		/// <summary>
		/// Starts at the first enum member, ピース選択, and Init does not reset it.
		/// </summary>
		State m_CurState;

		[Header("元のマテリアル")]
		[SerializeField] Material m_OriginalMaterial;
		[Header("選択マテリアル")]
		[SerializeField] Material m_SelectedMaterial;

		/// <summary>
		/// Degrees per second of unscaled time, applied in SetPieceRotation.
		/// </summary>
		const int m_RotationSpeed = 100;

		[Header("オーディオクリップ(ピースをはめる音)")]
		[SerializeField] AudioClip m_AudioClip;

		/// <summary>
		/// Added once per frame for each unit of stick deflection, with no deltaTime factor, so the
		/// distance covered per second depends on frame rate: full deflection at 60 frames gives
		/// 0.06 local units per second.
		/// </summary>
		const float m_MoveSpeed = 0.001f;
		/// <summary>
		/// Half-width of the square in local x and z that gamepad movement keeps a piece inside;
		/// mouse movement is not clamped by it.
		/// </summary>
		const float m_MoveRange = 0.5f;

		/// <summary>
		/// Start reads this to choose the initial layout, and CheckAction sets it when the puzzle
		/// is solved.
		/// </summary>
		Flag m_Flag = Flag.裁判所2F裁判官室のギミックボックスのパズルを解いた;


		/// <summary>
		/// フラグ状態を取得しビット演算で求めた状態にする関数
		/// </summary>
		void Start()
		{
			//もし取得できなかったら
			if (!BitCalculator.FlagCheck(m_Flag))
			{
				//最初は回転をランダムにする
				for (int i = 0; i < m_Fragments.Length; i++)
				{
					// Adds a whole-degree turn from 0 to 359 to the piece's current local
					// rotation.
					m_Fragments[i].SetRandomRotation();
				}

				return;
			}

			//位置、回転を固定する
			for (int i = 0; i < m_Fragments.Length; i++)
			{
				// SetCorrect applies the full target position, including y, with no rotation, so
				// every piece then also passes CorrectCheck.
				m_Fragments[i].SetCorrect();
			}
		}


		/// <summary>
		/// 初期化をする仮想関数
		/// </summary>
		public override void Init()
		{
			// Gamepad play starts on the first piece with it highlighted; with the mouse, nothing
			// is highlighted until a piece is clicked.
			m_Index = 0;

			//もしゲームパッド操作だったら
			if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
			{
				m_Fragments[m_Index].SetMaterial(m_SelectedMaterial);
			}
			
			OperationGuideManager.instance.Display(OperationGuide.パズル操作説明_選択);
		}


		/// <summary>
		/// 処理をする仮想関数
		/// </summary>
		/// <returns></returns>
		public override bool Execute()
		{
			// Input is read with WasPressedThisFrame and IsPressed, so each call acts on its own
			// frame. The result is true only on Cancel in the selection state or on a solved
			// check.
			switch (m_CurState)
			{
				case State.ピース選択:
					//もしマウス入力だったら
					if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
					{
						SelectByMouse();
					}
					//そうでなければ
					else
					{
						SelectByGamepad();
					}
					return Exit();

				case State.ピース移動回転:
					// A Cancel here switches the state back, but the rest of this case still runs
					// in the same frame, so the piece can move and turn once more before selection
					// resumes.
					ReturnToSelectMode();

					//もしマウス入力だったら
					if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
					{
						SetPiecePosition();
					}
					//そうでなければゲームパッド入力だったら
					else
					{
						SetPiecePositionByGamepad();
					}
					// Holding Right or Left turns the piece by unscaledDeltaTime × 100 degrees per
					// frame, e.g. 1.6 degrees on a 0.016 s frame. Unscaled time ignores
					// Time.timeScale, multiplying on the right turns about the piece's own Y axis,
					// and holding both keys cancels out. These are the same actions that step
					// between pieces in the selection state.
					SetPieceRotation();

					return CheckAction();
			}


			return false;
		}


		/// <summary>
		/// マウスでピースを選択する関数
		/// </summary>
		void SelectByMouse()
		{
			//もし決定入力が行われたら
			if (InputManager.instance.m_InputAction.ObjectPuzzle.Decision.WasPressedThisFrame())
			{
				//ハイライト解除
				m_Fragments[m_Index].SetMaterial(m_OriginalMaterial);

				//Rayを飛ばす
				Ray ray = m_Camera.ScreenPointToRay(InputManager.instance.m_InputAction.ObjectPuzzle.Position.ReadValue<Vector2>());
				//もしRayが何かに当たったら
				if (Physics.Raycast(ray, out var hit, 5))
				{
					// The highlight was already removed above, so a click whose 5-unit ray misses
					// every piece leaves nothing highlighted, keeps the state, and leaves m_Index
					// at its old value.
					for (int i = 0; i < m_Fragments.Length; i++)
					{
						//もし当たったオブジェクトがあったら
						if (m_Fragments[i].SelectCheck(hit.transform))
						{
							//ハイライトを付ける
							m_Fragments[i].SetMaterial(m_SelectedMaterial);

							m_Index = i;                                              //配列番号を変える
							m_CurState = State.ピース移動回転;                        //状態を移動回転状態にする
							OperationGuideManager.instance.Display(OperationGuide.パズル操作説明_移動回転);
							break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Right and Left wrap around the array: with four pieces, Right from index 3 goes to 0 and
		/// Left from 0 goes to 3. Decision then takes the highlighted piece without any raycast.
		/// </summary>
		void SelectByGamepad()
		{
			//もし右ボタンが押されたら
			if (InputManager.instance.m_InputAction.ObjectPuzzle.Right.WasPressedThisFrame())
			{
				//ハイライト解除
				m_Fragments[m_Index].SetMaterial(m_OriginalMaterial);

				//今のインデックスのオブジェクトを一つ升目移動する
				m_Index++;

				//もしインデックスが配列の長さ分を超えたら
				if (m_Index > m_Fragments.Length - 1)
				{
					//配列の最初に戻る
					m_Index = 0;
				}

				//ハイライト表示
				m_Fragments[m_Index].SetMaterial(m_SelectedMaterial);
			}

			//もし左ボタンが押されたら
			if (InputManager.instance.m_InputAction.ObjectPuzzle.Left.WasPressedThisFrame())
			{
				//ハイライト解除
				m_Fragments[m_Index].SetMaterial(m_OriginalMaterial);

				//今のインデックスのオブジェクトを一つ升目移動する
				m_Index--;

				//もしインデックスが0以下だったら
				if (m_Index < 0)
				{
					//配列の最後に戻る
					m_Index = m_Fragments.Length - 1;
				}

				//ハイライト表示
				m_Fragments[m_Index].SetMaterial(m_SelectedMaterial);
			}
			
			//もし決定ボタンが押されたら
			if (InputManager.instance.m_InputAction.ObjectPuzzle.Decision.WasPressedThisFrame())
			{
				m_CurState = State.ピース移動回転;   //状態を移動回転状態にする
				OperationGuideManager.instance.Display(OperationGuide.パズル操作説明_移動回転);
			}
		}


		/// <summary>
		/// 終了条件を満たしているかを判定し、満たしていたらtrueを返す関数
		/// </summary>
		/// <returns></returns>
		bool Exit()
		{
			//もしキャンセル入力が行われたら
			if (InputManager.instance.m_InputAction.ObjectPuzzle.Cancel.WasPressedThisFrame())
			{
				//ハイライト解除
				m_Fragments[m_Index].SetMaterial(m_OriginalMaterial);
				// Only the current piece is cleared, which matches the single highlight the
				// selection code keeps.
				return true;
			}

			return false;
		}


		/// <summary>
		/// カーソルで指定したピースの位置を移動する関数
		/// </summary>
		void SetPiecePosition()
		{
			// Runs every frame of the move-rotate state with no button needed, so the piece tracks
			// wherever the 5-unit ray hits.
			Vector2 mousePos = InputManager.instance.m_InputAction.ObjectPuzzle.Position.ReadValue<Vector2>();       //マウスのスクリーン座標を受け取る
			Ray ray = m_Camera.ScreenPointToRay(mousePos);        //カメラからスクリーン平面へRayを飛ばす

			//もしRayが何かに当たったら
			if (Physics.Raycast(ray, out var hit, 5))
			{
				// Only the hit's world x and z are taken, so the piece keeps its height.
				m_Fragments[m_Index].m_Obj.position = new Vector3(hit.point.x, m_Fragments[m_Index].m_Obj.position.y, hit.point.z);
			}
		}


		/// <summary>
		/// ゲームパッドで指定したピースの位置を移動する関数
		/// </summary>
		void SetPiecePositionByGamepad()
		{
			// Stick x drives local x and stick y drives local z, and each axis is clamped on its
			// own: x at 0.4995 with full right stick becomes 0.5005 and is set to 0.5.
			Vector2 v = InputManager.instance.m_InputAction.ObjectPuzzle.Move.ReadValue<Vector2>();

			//x座標を受け取る
			float x = m_Fragments[m_Index].m_Obj.localPosition.x + v.x * m_MoveSpeed;
			//もしx座標が移動する上限を超えたら
			if (x < -m_MoveRange)
			{
				//x座標を移動する上限に設定
				x = -m_MoveRange;
			}
			//そうでなければxが右に移動するのを判定する
			else if (x > m_MoveRange)
			{
				//x座標を移動する上限に設定
				x = m_MoveRange;
			}

			//y座標は必ずそのままにする
			float y = m_Fragments[m_Index].m_Obj.localPosition.y;

			//z座標を計算する
			float z = m_Fragments[m_Index].m_Obj.localPosition.z + v.y * m_MoveSpeed;
			//もしz座標が移動する上限を超えたら
			if (z < -m_MoveRange)
			{
				//zに移動する上限を代入する
				z = -m_MoveRange;
			}
			//そうでない場合もしz座標が移動する上限を超えたら
			else if (z > m_MoveRange)
			{
				//zに移動する上限を代入する
				z = m_MoveRange;
			}

			//ローカル座標に設定
			m_Fragments[m_Index].m_Obj.localPosition = new Vector3(x, y, z);
		}


		/// <summary>
		/// キーボードで指定したピースの回転を行う関数
		/// </summary>
		void SetPieceRotation()
		{
			//もし時計回り転入力が行われたら
			if (InputManager.instance.m_InputAction.ObjectPuzzle.Right.IsPressed())
			{
				//Y軸回転させる
				m_Fragments[m_Index].m_Obj.rotation *= Quaternion.Euler(0, Time.unscaledDeltaTime * m_RotationSpeed, 0);
			}
			//もし反時計回り転入力が行われたら
			if (InputManager.instance.m_InputAction.ObjectPuzzle.Left.IsPressed())
			{
				//Y軸回転させる
				m_Fragments[m_Index].m_Obj.rotation *= Quaternion.Euler(0, -Time.unscaledDeltaTime * m_RotationSpeed, 0);
			}
		}


		/// <summary>
		/// アクションを行う関数
		/// </summary>
		/// <returns></returns>
		bool CheckAction()
		{
			//もし決定入力が行われたら
			if (InputManager.instance.m_InputAction.ObjectPuzzle.Decision.WasPressedThisFrame())
			{
				//ピースをはめる音を再生
				SoundManager.instance.PlaySE(m_AudioClip);

				//もしヒットしなかったら
				if (!CheckFragments())
				{
					//ハイライト解除
					m_Fragments[m_Index].SetMaterial(m_OriginalMaterial);

					// A wrong answer returns to selection with the piece unhighlighted; the
					// placing sound above plays for both outcomes.
					m_CurState = State.ピース選択;
					OperationGuideManager.instance.Display(OperationGuide.パズル操作説明_選択);
				}
				//そうでなければ
				else
				{
					// With the flag set, a later Start loads the solved layout.
					BitCalculator.FlagChange(m_Flag);		//フラグを変更
					return true;                            //trueを返す
				}
			}
			
			return false;                            //falseを返す
		}


		/// <summary>
		/// 全てのピースが正しい状態かを判定して、正しい状態だったらtrueを返す関数
		/// </summary>
		/// <returns></returns>
		bool CheckFragments()
		{
			// Stops at the first wrong piece; an empty array counts as solved.
			for (int i = 0; i < m_Fragments.Length; i++)
			{
				//もし指定したピースが正しい状態じゃなかったら
				if (!m_Fragments[i].CorrectCheck())
				{
					return false;       //終了
				}
			}

			//全てのピースが正しい状態だったらtrueを返す
			return true;
		}


		/// <summary>
		/// 選択状態に戻す関数
		/// </summary>
		void ReturnToSelectMode()
		{
			//もしキャンセル入力が行われたら
			if (InputManager.instance.m_InputAction.ObjectPuzzle.Cancel.WasPressedThisFrame())
			{
				//ハイライト解除
				m_Fragments[m_Index].SetMaterial(m_OriginalMaterial);

				m_CurState = State.ピース選択;
				OperationGuideManager.instance.Display(OperationGuide.パズル操作説明_選択);
			}
		}


		/// <summary>
		/// パズルピースのクラス
		/// </summary>
		[System.Serializable]
		public class Fragment
		{
			[Header("パズルピースオブジェクト")]
			public Transform m_Obj;

			/// <summary>
			/// The checks read only x and z of this target, while SetCorrect also applies y.
			/// </summary>
			[Header("正しい位置")]
			public Vector3 m_CorrectPos;

			[Header("メッシュレンダラー")]
			[SerializeField] MeshRenderer m_MeshRenderer;

			/// <summary>
			/// Open tolerance on both x and z: with a target x of 0.2, local x must lie strictly
			/// between 0.15 and 0.25.
			/// </summary>
			const float m_TolerancePos = 0.05f;
			/// <summary>
			/// Degrees of tolerance around a Y angle of 0; the target angle is 0 for every piece
			/// whatever m_CorrectPos is.
			/// </summary>
			const int m_ToleranceRot = 10;


			/// <summary>
			/// ランダムに回転する関数
			/// </summary>
			public void SetRandomRotation()
			{
				// The integer overload excludes the upper bound, so rot ranges from 0 to 359.
				int rot = Random.Range(0, 360);
				m_Obj.localRotation *= Quaternion.Euler(0, rot, 0);
			}


			/// <summary>
			/// 当たったオブジェクトが一致するか判定して、一致したらtrueを返す関数
			/// </summary>
			/// <param name="t"></param>
			/// <returns></returns>
			public bool SelectCheck(Transform t)
			{
				// Matches only when the hit's transform is m_Obj itself.
				if (t == m_Obj) return true;
				return false;
			}


			/// <summary>
			/// マテリアルを変更する
			/// </summary>
			/// <param name="mat"></param>
			public void SetMaterial(Material mat)
			{
				m_MeshRenderer.material = mat;
			}


			/// <summary>
			/// 完了しているかを判定し、完了していたらtrueを返す関数
			/// </summary>
			/// <returns></returns>
			public bool CorrectCheck()
			{
				//もしローカル座標と回転が一致したら
				if (CheckLocalPosX() && CheckLocalPosZ() && CheckLocalRotationY()) return true;
				return false;
			}


			/// <summary>
			/// ローカルポジションXを判定して、正解位置だったらtrueを返す関数
			/// </summary>
			/// <returns></returns>
			bool CheckLocalPosX()
			{
				//もし座標が正解位置の範囲内だったら
				if (m_Obj.localPosition.x > m_CorrectPos.x - m_TolerancePos && m_Obj.localPosition.x < m_CorrectPos.x + m_TolerancePos)
				{
					return true;        //trueを返す
				}
				return false;
			}


			/// <summary>
			/// ローカルポジションZを判定して、正解位置だったらtrueを返す関数
			/// </summary>
			/// <returns></returns>
			bool CheckLocalPosZ()
			{
				//もし座標が正解位置の範囲内だったら
				if (m_Obj.localPosition.z > m_CorrectPos.z - m_TolerancePos && m_Obj.localPosition.z < m_CorrectPos.z + m_TolerancePos)
				{
					return true;        //trueを返す
				}
				return false;
			}


			/// <summary>
			/// ローカルRotationYを判定して、正解位置だったらtrueを返す関数
			/// </summary>
			/// <returns></returns>
			bool CheckLocalRotationY()
			{
				//もしRotationYが350から360、0から10だったら
				if (m_Obj.localRotation.eulerAngles.y > 360 - m_ToleranceRot || m_Obj.localRotation.eulerAngles.y < m_ToleranceRot)
				{
					// eulerAngles.y lies in [0, 360), so this accepts angles above 350 or below
					// 10: 355 and 7 pass, while 10 fails. Only the Y angle is read.
					return true;
				}
				return false;
			}


			/// <summary>
			/// 各ローカル座標を固定する関数
			/// </summary>
			public void SetCorrect()
			{
				// The identity rotation has Y angle 0, which sits inside CheckLocalRotationY's
				// window.
				m_Obj.SetLocalPositionAndRotation(m_CorrectPos, Quaternion.identity);
			}
		}


		/// <summary>
		/// パズルの状態を示す列挙型
		/// </summary>
		enum State
		{
			ピース選択,
			ピース移動回転
		}
	}
}
