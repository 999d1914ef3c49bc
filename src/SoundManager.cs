/*
 * Keeps one sound manager alive across scene loads: the first instance persists, and each later
 * one from a newly loaded scene passes its BGM clip to it and destroys itself. On start-up and on
 * each such hand-over, Init plays the BGM at a pitch chosen for the current scene and switches the
 * mixer to that scene's reverb. ApplySetting waits for GManager, then applies the saved BGM and SE
 * volumes. Sound effects go to the first idle source in a fixed pool, and AudioMixerHandler maps a
 * SoundFX value to fixed weights over three snapshots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace ZaldaLia
{
    /// <summary>
    ///　サウンドマネージャークラス
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// インスタンス保持用静的変数
        /// </summary>
        public static SoundManager instance;

        [Header("BGM用オーディオソース")]
        [SerializeField] AudioSource m_AudioSource_Bgm;

        /// <summary>
        /// Scene-specific clip; a later instance copies its value onto the surviving instance in
        /// Awake.
        /// </summary>
        [Header("BGM")]
        [SerializeField] AudioClip m_Bgm;

        /// <summary>
        /// Fixed pool for PlaySE; when every source is busy, the requested sound is dropped.
        /// </summary>
        [Header("SE用オーディオソース")]
        [SerializeField] AudioSource[] m_AudioSources_Se;

        [Header("オーディオミキサー")]
        [SerializeField] AudioMixer m_AudioMixer;

        /// <summary>
        /// Matched by position to the weight arrays in AudioMixerHandler: the first entry serves
        /// デフォルト and any other value, the second リバーブ弱 and the third リバーブ強, so three entries are
        /// expected.
        /// </summary>
        [Header("スナップショット")]
        [SerializeField] AudioMixerSnapshot[] m_SnapShots;

        /// <summary>
        /// PlaySE indexes this by the SE enum's integer value, so entries must follow the enum's
        /// order.
        /// </summary>
        [Header("SE配列")]
        public AudioClip[] m_SeArray = new AudioClip[0];

        // Awakeメソッド
        private void Awake()
        {
            // The first instance keeps itself and survives scene loads; it returns before the
            // hand-over code below.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(this.gameObject);
                return;
            }

            // Only the clip moves over; this object's own sources, mixer and snapshots are
            // destroyed with it.
            if (instance.m_Bgm != m_Bgm)
            {
                instance.m_Bgm = m_Bgm;
            }
            // Restarts the surviving instance's BGM with the new clip, at the pitch and reverb of
            // the current scene.
            instance.Init();
            // Started on the surviving instance so the coroutine is not stopped when this object
            // is destroyed just after.
            instance.StartCoroutine(ApplySetting());
            Destroy(this.gameObject);
        }

        // Startメソッド
        private void Start()
        {
            // StartCoroutine runs ApplySetting up to its first yield immediately, so if GManager
            // already exists the volumes are set before Init runs.
            StartCoroutine(ApplySetting());
            Init();
        }

        // 設定適用
        private IEnumerator ApplySetting()
        {
            while (GManager.instance == null)
            {
                yield return null;
            }
            // The saved setting scales the source's current volume rather than replacing it; e.g.
            // a setting of 0.5 with a source volume of 0.8 gives 0.4.
            SetBgmVolume(GManager.instance.m_SettingData.m_BgmVolume * m_AudioSource_Bgm.volume);
            SetSeVolume(GManager.instance.m_SettingData.m_SeVolume);
        }

        /// <summary>
        /// サウンドマネージャー初期化メソッド
        /// </summary>
        private void Init()
        {
            // Requires GManager.instance to exist, since both the pitch and the sound effect are
            // looked up from its current scene.
            SetBgm();
            SoundFX sf = GetSoundFX();
            AudioMixerHandler(sf);
        }

        // BGM設定
        void SetBgm()
        {
            m_AudioSource_Bgm.clip = m_Bgm;
            // With a null clip nothing plays, and the pitch is left as it was.
            if (m_AudioSource_Bgm.clip != null)
            {
                m_AudioSource_Bgm.Play();
                float pitch = GetBgmPitch();
                m_AudioSource_Bgm.pitch = pitch;
            }
        }

        //音量調節
        public void SetBgmVolume(float volume)
        {
            m_AudioSource_Bgm.volume = volume;
        }

        // BGMピッチを取得(シーン別)
        private float GetBgmPitch()
        {
            // Scenes without a case fall back to 0.2.
            switch (GManager.instance.m_GameData.m_CurScene)
            {
                case SceneName.タイトル画面:
                    return 1;

                case SceneName.駅_通常世界:
                    return 0.5f;

                case SceneName.駅_異界:
                    return 0.2f;

                case SceneName.市街地:
                    return 0.2f;

                case SceneName.交番:
                    return 0.2f;

                case SceneName.コンビニ1:
                    return 0.2f;

                case SceneName.コンビニ2:
                    return 0.2f;

                case SceneName.コンビニ3:
                    return 0.2f;

                case SceneName.法律事務所1:
                    return 0.2f;

                case SceneName.法律事務所2:
                    return 0.1f;

                case SceneName.法律事務所3:
                    return 0.1f;

                case SceneName.法律事務所4:
                    return 0.2f;

                case SceneName.ホテル1F:
                    return 0.2f;

                case SceneName.ホテル最上階:
                    return 0.2f;

                case SceneName.弁護士会館前広場:
                    return 0.2f;

                case SceneName.警察署地下1階:
                    return 0.2f;

                case SceneName.警察署1階:
                    return 0.2f;

                case SceneName.警察署2階:
                    return 0.2f;

                case SceneName.検察庁1階:
                    return 0.2f;

                case SceneName.検察庁3階:
                    return 0.2f;

                case SceneName.検察庁7階:
                    return 0.2f;

                case SceneName.林道:
                    return 0.1f;

                case SceneName.刑務所前広場:
                    return 0.1f;

                case SceneName.刑務所管理棟:
                    return 0.3f;

                case SceneName.刑務所管理棟コア:
                    return 0.3f;

                case SceneName.刑務所入浴棟:
                    return 0.3f;

                case SceneName.刑務所収容棟:
                    return 0.3f;

                case SceneName.刑務所教育棟:
                    return 0.3f;

                case SceneName.刑務所体育館:
                    return 0.3f;

                case SceneName.刑務所炊事棟:
                    return 0.3f;

                case SceneName.刑務所洗濯棟:
                    return 0.3f;

                case SceneName.刑務所メイン通路:
                    return 0.3f;

                case SceneName.刑務所医療棟:
                    return 0.3f;

                case SceneName.刑務所運動場:
                    return 0.3f;

                case SceneName.刑務所刑場:
                    return 0.3f;

                case SceneName.刑務所静穏室:
                    return 0.3f;

                case SceneName.刑務所監視塔:
                    return 0.3f;

                case SceneName.刑務所作業場:
                    return 0.3f;

                case SceneName.刑務所地下処刑場:
                    return 1;

                case SceneName.裁判所地下1階:
                    return 1;

                case SceneName.裁判所1階:
                    return 0.3f;

                case SceneName.裁判所2階:
                    return 0.3f;
                
                case SceneName.裁判所3階:
                    return 0.3f;

                case SceneName.裁判所大法廷_崩壊前:
                    return 1;

                case SceneName.裁判所大法廷_崩壊後:
                    return 1;

                case SceneName.弁護士会館1階:
                    return 0.2f;

                case SceneName.弁護士会館2階:
                    return 0.2f;

                case SceneName.弁護士会館6階:
                    return 0.2f;

                case SceneName.弁護士会館7階:
                    return 0.2f;

                case SceneName.弁護士会館屋上_崩壊前:
                    return 0.2f;

                case SceneName.弁護士会館屋上_崩壊後:
                    return 1;

                default:
                    return 0.2f;
            }
        }

        // BGM変更
        public void ChangeBgm(AudioClip bgm, float pitch)
        {
            // Stored in m_Bgm, so the next Init replays this clip; the pitch here is taken as
            // given rather than from the scene table, and null stops playback instead.
            m_Bgm = bgm;
            if (m_Bgm != null)
            {
                m_AudioSource_Bgm.clip = m_Bgm;
                m_AudioSource_Bgm.pitch = pitch;
                m_AudioSource_Bgm.Play();
            }
            else
            {
                m_AudioSource_Bgm.Stop();
            }
        }

        // Seの音量を設定
        public void SetSeVolume(float volume)
        {
            // SEタグがついているオブジェクトを配列で取得
            GameObject[] seObject = GameObject.FindGameObjectsWithTag("SE");
            // Searches the loaded scenes on each call for active objects tagged SE; each must
            // carry an AudioSource, and its volume is replaced, not scaled.
            AudioSource[] audio = new AudioSource[seObject.Length];

            // 配列の長さまで処理を繰り返し
            for (int i = 0; i < audio.Length; i++)
            {
                audio[i] = seObject[i].GetComponent<AudioSource>(); // AudioSourceコンポーネント取得
                audio[i].volume = volume; // Seの音量を設定      
            }
        }

        // SE再生
        public void PlaySE(SE seName)
        {
            // SE.NONE plays nothing.
            if (seName == SE.NONE) return;

            for (int i = 0; i < m_AudioSources_Se.Length; i++)
            {
                if (m_AudioSources_Se[i].isPlaying == false)
                {
                    // PlayOneShot leaves the source's own clip unchanged; the source reports
                    // isPlaying while the one-shot sounds, so the next call moves on to another
                    // source.
                    m_AudioSources_Se[i].PlayOneShot(m_SeArray[(int)seName]); // 再生
                    return;
                }
            }
        }

        /// <summary>
        /// Same first-idle-source search, for a clip passed in directly and without the SE.NONE
        /// check.
        /// </summary>
        public void PlaySE(AudioClip se)
        {
            for(int i = 0; i < m_AudioSources_Se.Length; i++)
            {
                if(m_AudioSources_Se[i].isPlaying == false)
                {
                    m_AudioSources_Se[i].PlayOneShot(se);
                    return;
                }
            }
        }

        // シーンごとの音響効果を取得
        private SoundFX GetSoundFX()
        {
            // Scenes without a case, including オープニング, get デフォルト.
            switch (GManager.instance.m_GameData.m_CurScene)
            {
                case SceneName.タイトル画面:
                    return SoundFX.デフォルト;

                case SceneName.駅_通常世界:
                    return SoundFX.リバーブ弱;

                case SceneName.駅_異界:
                    return SoundFX.リバーブ弱;

                case SceneName.市街地:
                    return SoundFX.デフォルト;

                case SceneName.交番:
                    return SoundFX.リバーブ弱;

                case SceneName.コンビニ1:
                    return SoundFX.リバーブ弱;

                case SceneName.コンビニ2:
                    return SoundFX.リバーブ弱;

                case SceneName.コンビニ3:
                    return SoundFX.リバーブ弱;

                case SceneName.法律事務所1:
                    return SoundFX.リバーブ弱;

                case SceneName.法律事務所2:
                    return SoundFX.リバーブ弱;

                case SceneName.法律事務所3:
                    return SoundFX.リバーブ弱;

                case SceneName.法律事務所4:
                    return SoundFX.リバーブ弱;

                case SceneName.ホテル1F:
                    return SoundFX.リバーブ強;

                case SceneName.ホテル最上階:
                    return SoundFX.リバーブ強;

                case SceneName.弁護士会館前広場:
                    return SoundFX.デフォルト;

                case SceneName.警察署地下1階:
                    return SoundFX.リバーブ強;

                case SceneName.警察署1階:
                    return SoundFX.リバーブ強;

                case SceneName.警察署2階:
                    return SoundFX.リバーブ弱;

                case SceneName.検察庁1階:
                    return SoundFX.リバーブ強;

                case SceneName.検察庁3階:
                    return SoundFX.リバーブ弱;

                case SceneName.検察庁7階:
                    return SoundFX.リバーブ弱;

                case SceneName.林道:
                    return SoundFX.デフォルト;

                case SceneName.刑務所前広場:
                    return SoundFX.デフォルト;

                case SceneName.刑務所管理棟:
                    return SoundFX.リバーブ強;

                case SceneName.刑務所管理棟コア:
                    return SoundFX.リバーブ弱;

                case SceneName.刑務所入浴棟:
                    return SoundFX.リバーブ強;

                case SceneName.刑務所収容棟:
                    return SoundFX.リバーブ強;

                case SceneName.刑務所教育棟:
                    return SoundFX.リバーブ弱;

                case SceneName.刑務所体育館:
                    return SoundFX.リバーブ強;

                case SceneName.刑務所炊事棟:
                    return SoundFX.リバーブ弱;

                case SceneName.刑務所洗濯棟:
                    return SoundFX.リバーブ弱;

                case SceneName.刑務所メイン通路:
                    return SoundFX.リバーブ強;

                case SceneName.刑務所医療棟:
                    return SoundFX.リバーブ弱;

                case SceneName.刑務所運動場:
                    return SoundFX.デフォルト;

                case SceneName.刑務所刑場:
                    return SoundFX.リバーブ強;

                case SceneName.刑務所静穏室:
                    return SoundFX.リバーブ強;

                case SceneName.刑務所監視塔:
                    return SoundFX.リバーブ弱;

                case SceneName.刑務所作業場:
                    return SoundFX.リバーブ強;
                    
                case SceneName.刑務所地下処刑場:
                    return SoundFX.リバーブ強;

                case SceneName.裁判所地下1階:
                    return SoundFX.リバーブ強;

                case SceneName.裁判所1階:
                    return SoundFX.リバーブ強;

                case SceneName.裁判所2階:
                    return SoundFX.リバーブ強;

                case SceneName.裁判所3階:
                    return SoundFX.リバーブ強;

                case SceneName.裁判所大法廷_崩壊前:
                    return SoundFX.リバーブ強;

                case SceneName.裁判所大法廷_崩壊後:
                    return SoundFX.リバーブ強;

                case SceneName.弁護士会館1階:
                    return SoundFX.リバーブ強;

                case SceneName.弁護士会館2階:
                    return SoundFX.リバーブ強;

                case SceneName.弁護士会館6階:
                    return SoundFX.リバーブ弱;

                case SceneName.弁護士会館7階:
                    return SoundFX.リバーブ強;

                case SceneName.弁護士会館屋上_崩壊前:
                    return SoundFX.デフォルト;

                case SceneName.弁護士会館屋上_崩壊後:
                    return SoundFX.デフォルト;

                default:
                    return SoundFX.デフォルト;
            }
        }

        public void AudioMixerHandler(SoundFX sfx)
        {
            if (sfx == SoundFX.リバーブ強)
            {
                // Each weight array gives full weight to one snapshot, and a transition time of 0
                // switches at once.
                m_AudioMixer.TransitionToSnapshots(m_SnapShots, new float[] { 0, 0, 1 }, 0);
            }
            else if (sfx == SoundFX.リバーブ弱)
            {
                m_AudioMixer.TransitionToSnapshots(m_SnapShots, new float[] { 0, 1, 0 }, 0);
            }
            else
            {
                // デフォルト and any other value select the first snapshot.
                m_AudioMixer.TransitionToSnapshots(m_SnapShots, new float[] { 1, 0, 0 }, 0);
            }
        }
    }
}
