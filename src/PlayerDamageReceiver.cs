/*
 * Applies all damage to the player. Damage applies a one-second hit cooldown, then runs the guard
 * check, protector reduction and weakness doubling, a bleed chance, and the damage effect. It ends
 * with either the heartbeat sound or the game-over coroutine. Update runs only while a cooldown,
 * poison or bleed is pending. Poison and bleed each remove 1 HP every 5 seconds, but never drop HP
 * below 1, and bleeding clears itself after 60 seconds. The component disables itself once nothing
 * is pending, and Damage, a successful bleed roll and poison contact each re-enable it. Particle
 * collisions tagged Poison, Virus or Damage trigger poison, weakness or tick damage.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{
    // プレイヤーのダメージを受ける
    [System.Serializable]
    public class PlayerDamageReceiver : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so damage sources can reach the player receiver.
        /// </summary>
        public static PlayerDamageReceiver instance;

        // 挙動時間経過格納用
        static float m_TimeCounter_PoisonDamage = 0;
        // 毒による挙動時間
        const int m_DamageTime = 5;
        /// <summary>
        /// The bleed tick counter belongs to this instance, while the poison and stop-bleeding
        /// counters are static. OnEnable resets only the poison counter, so poison ticks restart
        /// each time the component is re-enabled, but bleed ticks do not.
        /// </summary>
        float m_TimeCounter_BleedDamage = 0;
        /// <summary>
        /// Bleeding stops by itself after 60 seconds; a new bleed starts the count again.
        /// </summary>
        static float m_TimeCounter_Hemostasis = 0;
        /// <summary>
        /// Seconds of bleeding before it stops by itself. The count resets only when a bleed begins
        /// from a non-bleeding state.
        /// </summary>
        const int m_HemostasisTime = 60;
        /// <summary>
        /// Seconds of remaining hit immunity. Damage sets it to 1, and Update counts it down.
        /// </summary>
        public float m_CoolTime;

        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("鼓動音再生用オーディオソース")]
        [SerializeField] AudioSource m_AudioSource = default;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////

        // パーティクルを格納するリスト
        List<EnemyWeaponObject_DamageParticle> m_DamageParticleList = new List<EnemyWeaponObject_DamageParticle>();

        void Awake()
        {
            // インスタンス登録
            instance = this;
        }

        /// <summary>
        /// Starts the heartbeat straight away if HP is already low when the scene loads.
        /// </summary>
        void Start()
        {
            PlayHeartBeatsSE();
        }

        // コンポーネントが有効になったとき
        void OnEnable()
        {
            // 記録リセット
            m_TimeCounter_PoisonDamage = 0;
        }

        /// <summary>
        /// After the disable check, the rest of this Update still runs, so a final cooldown
        /// decrement or tick can happen in the same frame.
        /// </summary>
        void Update()
        {
            // クールタイムが経過していて、かつ　毒状態と出血状態でないなら
            if(m_CoolTime <= 0 && !GManager.instance.m_GameData.m_Poison && !GManager.instance.m_GameData.m_Bleed)
            {
                // コンポーネント無効化
                enabled = false;
            }

            // クールタイム経過中なら
            if(m_CoolTime > 0)
            {
                // カウント
                m_CoolTime -= Time.deltaTime;
            }

            // 毒になったとき
            if (GManager.instance.m_GameData.m_Poison)
            {
                // カウント
                m_TimeCounter_PoisonDamage += Time.deltaTime;

                // 時間が来たら
                if(m_TimeCounter_PoisonDamage >= m_DamageTime)
                {
                    // HPが1より多ければ
                    // 1 ダメージ受ける
                    if (GManager.instance.m_GameData.m_CurHp > 1)
                    {
                        // The tick is skipped at 1 HP, so poison alone cannot kill the player.
                        GManager.instance.m_GameData.m_CurHp -= 1;
                    }

                    // カウンタリセット
                    m_TimeCounter_PoisonDamage = 0;
                }
            }
            // 出血したとき
            if (GManager.instance.m_GameData.m_Bleed)
            {
                // カウント
                m_TimeCounter_BleedDamage += Time.deltaTime;

                // 時間が来たら
                if (m_TimeCounter_BleedDamage >= m_DamageTime)
                {
                    // HPが1より多ければ
                    // 1 ダメージ受ける
                    if (GManager.instance.m_GameData.m_CurHp > 1)
                    {
                        // Bleed ticks use the same floor, and this counter runs independently of
                        // the poison counter.
                        GManager.instance.m_GameData.m_CurHp -= 1;
                    }

                    // カウンタリセット
                    m_TimeCounter_BleedDamage = 0;
                }

                // カウント
                m_TimeCounter_Hemostasis += Time.deltaTime;

                // 時間が来たら
                if (m_TimeCounter_Hemostasis >= m_HemostasisTime)
                {
                    // カウンタリセット
                    m_TimeCounter_Hemostasis = 0;
                    // 出血演出を解除
                    PostProcessManager.instance.Bleed(false);

                    // 出血を解除
                    GManager.instance.m_GameData.m_Bleed = false;
                }
            }
        }

        // ダメージを受ける
        public void Damage(float damageBaseAmount)
        {
            // クールタイム経過中なら
            if(m_CoolTime > 0)
            {
                // ダメージを受けない
                return;
            }

            // クールタイムを設定
            m_CoolTime = 1;
            // コンポーネント有効化
            enabled = true;

            // 受けるダメージ量を取得
            int damageAmount = DamageAmountCalculate(damageBaseAmount);
            // 0の場合はダメージを受けない
            if (damageAmount == 0)
            {
                // A hit reduced to 0 still consumes the one-second cooldown set above.
                return;
            }

            // ダメージを受ける
            GManager.instance.m_GameData.m_CurHp -= damageAmount;
            // 出血イベント発生処理
            BleedEvent();
            // ダメージ演出
            PlayerDamageEffect.instance.StartDamageCoroutine();

            // 生存していたら
            if (GManager.instance.m_GameData.m_CurHp > 0)
            {
                // 心音開始
                PlayHeartBeatsSE();
            }
            // 死んでいたら
            else
            {
                // 再生中なら
                if(m_AudioSource.isPlaying)
                {
                    // 心音停止
                    m_AudioSource.Stop();
                }
                // ゲームオーバー演出
                PlayerGameOver.instance.StartCoroutine(PlayerGameOver.instance.GameOver());
            }
        }

        // 計算したダメージ量を返す
        static int DamageAmountCalculate(float damage)
        {
            // ダメージが無効化されているか
            if (DamageNullified(damage))
            {
                // 無効化されていれば
                // 0を返す
                return 0;
            }

            // ダメージ軽減
            damage = DamageReduction(damage);

            // ダメージ加算
            damage = DamageWeighting(damage);

            // 現在のダメージをintにしつつ返す
            return (int)damage;
        }

        // ダメージを無効化
        static bool DamageNullified(float damage)
        {
            // 防御/回避状態なら
            if (PlayerManager.instance.Guard)
            {
                // 近接武器を消耗
                if (GManager.instance.m_GameData.m_CurWeapon.Wastage((int)damage))
                {
                    // 防御/回避状態を解除
                    PlayerManager.instance.Guard = false;

                    // Reached when the weapon's Wastage returns true. Guarding is then switched
                    // off, so the next hit is not blocked.
                    SoundManager.instance.PlaySE(SE.近接武器破壊);

                    // Shown together with the sound above, only when Wastage returned true.
                    GameMessageManager.instance.Display(GameMessage.近接武器破壊, true);
                }
                // The guard returns true whether or not the weapon broke, so any guarded hit does
                // no HP damage.
                SoundManager.instance.PlaySE(SE.防御する);

                // プロパティ表示
                WeaponPropertyDisplay.instance.MeleePropDisp();

                // 無効化できていれば
                // trueを返す
                return true;
            }
            // 無効化できていなければ
            // falseを返す
            return false;
        }

        // ダメージを減らす
        static float DamageReduction(float damage)
        {
            // 装備1に防具があったら
            if (GManager.instance.m_GameData.m_CurProtector1 != null)
            {
                // 防具の耐久値を確認
                if(GManager.instance.m_GameData.m_CurProtector1.GetDurabilityValue() > 0)
                {
                    // 防具に応じてダメージを軽減
                    damage *= ItemInformation.GetProtectorDamageReductionRatio(GManager.instance.m_GameData.m_CurProtector1.m_ItemName);

                    // 防具を消耗させる
                    if (GManager.instance.m_GameData.m_CurProtector1.Wastage((int)(damage / 2)))
                    {
                        // Protector wear is half of the already reduced damage. For base damage 20
                        // and a ratio of 0.5, damage becomes 10 and wear is 5.
                        SoundManager.instance.PlaySE(SE.防具破壊);

                        GameMessageManager.instance.Display(GameMessage.防具破壊, true);
                    }
                }
            }
            // Damage passes through unchanged when no protector is equipped or its durability is
            // 0.
            return damage;
        }

        // ダメージを強化
        static float DamageWeighting(float damage)
        {
            // 弱体化しているなら
            if (GManager.instance.m_GameData.m_Weaken)
            {
                // Applied after protector reduction, so in the example above 10 becomes 20 before
                // the int cast.
                damage *= 2;
            }
            return damage;
        }

        // 出血の確率を加算
        void BleedEvent()
        {
            // 初期値設定
            var initial = 0.1f;

            // 装備が設定されていれば
            if (GManager.instance.m_GameData.m_CurProtector1 != null)
            {
                // 出血補正を加算
                initial *= ItemInformation.GetProtectorBleedRatio(GManager.instance.m_GameData.m_CurProtector1.m_ItemName);
            }

            // 指定の確率を超えたら
            if (Random.Range(0f, 1f) <= initial)
            {
                // 出血
                if (!GManager.instance.m_GameData.m_Bleed) m_TimeCounter_Hemostasis = 0;
                // With no protector, the chance is 10%; a protector ratio of 0.5 makes it 5%. A
                // bleed rolled while already bleeding leaves the 60-second count running.
                GManager.instance.m_GameData.m_Bleed = true;
                // Switches the player's movement to walking while bleeding.
                PlayerMove.Walk();
                PostProcessManager.instance.Bleed(true);

                // コンポーネント有効化
                enabled = true;
            }
        }

        // SE再生開始
        public void PlayHeartBeatsSE()
        {
            // 残りHPの割合を見て25%以下であり、かつ　再生中でないなら
            if (GManager.instance.m_GameData.m_CurHp / GManager.instance.m_GameData.m_CurMaxHp <= 0.25f && !m_AudioSource.isPlaying)
            {
                // 再生
                m_AudioSource.Play();
            }
        }

        // SE再生停止
        public void StopHeartBeatsSE()
        {
            // 残りHPの割合を見て25%を超えており、かつ　再生中なら
            if (GManager.instance.m_GameData.m_CurHp / GManager.instance.m_GameData.m_CurMaxHp > 0.25f && m_AudioSource.isPlaying)
            {
                // 停止
                m_AudioSource.Stop();
            }
        }

        // パーティクルが衝突したイベント
        void OnParticleCollision(GameObject other)
        {
            // 毒汚染区域に入ったら
            if (other.CompareTag("Poison"))
            {
                // 防具を装備していなければ
                if (GManager.instance.m_GameData.m_CurProtector2 == null)
                {
                    // 毒
                    GManager.instance.m_GameData.m_Poison = true;
                    // Needs the component enabled so Update can apply the 5-second ticks.
                    PostProcessManager.instance.Poison(true);

                    // コンポーネント有効化
                    enabled = true;
                }
            }
            // ウイルス汚染区域に入ったら
            else if (other.CompareTag("Virus"))
            {
                // 防具を装備していなければ
                if (GManager.instance.m_GameData.m_CurProtector2 == null)
                {
                    // 弱体化
                    GManager.instance.m_GameData.m_Weaken = true;
                    // Weakness has no timer here, so the component is not enabled. Weakness only
                    // doubles later hits.
                    PostProcessManager.instance.Weaken(true);
                }
            }
            // ダメージ発生区域に入ったら（火・吹雪など）
            else if (other.CompareTag("Damage"))
            {
                // 格納したパーティクルを調べる
                for (int i = 0; i < m_DamageParticleList.Count; ++i)
                {
                    // 格納リストに入っているものと同じだったら
                    if (m_DamageParticleList[i].Check(other))
                    {
                        // ダメージを受ける
                        Damage(m_DamageParticleList[i].DamageAmount);
                        // A cached particle source is matched through Check, so TryGetComponent
                        // runs only for new sources. Repeated hits are still limited by the
                        // one-second cooldown.
                        return;
                    }
                }

                // 違う場合は
                if (other.TryGetComponent(out EnemyWeaponObject_DamageParticle damageParticle))
                {
                    // ダメージを受ける
                    Damage(damageParticle.DamageAmount);
                    // 格納
                    m_DamageParticleList.Add(damageParticle);
                }
            }
        }
    }
}
