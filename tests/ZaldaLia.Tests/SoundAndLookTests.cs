/*
 * Both tests build managers into a scene with Engine.Build, set the setting and game data, step
 * the engine, then read private fields through SerializedFields to check what each manager
 * applied. The first test checks one scene's BGM and SE volumes, mixer weights, fog, white dot,
 * lighting keyword and sky rotation. The second builds a second scene, with its own sound and
 * lighting managers, on top of a first one. It checks that the later managers replace the earlier
 * scene's BGM, reverb weights and lighting keyword.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 28: BGM and SE at the volumes of the settings, reverb per scene, lighting, sky, fog and white dots.</summary>
    public class SoundAndLookTests : GameTest
    {
        [Fact]
        public void SceneStartsWithTheSettingsVolumesItsReverbAndItsLook()
        {
            // Shader keywords are global in Unity, so both are cleared first; otherwise a keyword
            // left by an earlier test could satisfy the LIGHTON check below.
            Shader.DisableKeyword("LIGHTON");
            Shader.DisableKeyword("LIGHTOFF");
            AudioSource drip = null;
            GameObject fog = null;
            Image dot = null;
            // The rotation starts at 10 with m_Speed 5, and the check for 15 expects it to have
            // advanced by 5 over the 50 steps.
            Material sky = new Material((Shader)null);
            sky.SetFloat("_Rotation", 10f);
            Engine.Build(() =>
            {
                Managers();
                drip = Ui<AudioSource>("Drip");
                // The drip's volume is later expected to be m_SeVolume (0.3), not the BGM volume,
                // so the "SE" tag is how this source is marked as a sound effect.
                drip.tag = "SE";
                fog = Add<VolumeFogController>("VolumeFog").gameObject;
                dot = Ui<Image>("WhiteDot");
                dot.gameObject.AddComponent<WhiteDotManager>();
                // The dot starts disabled so that the later enabled check shows something turned
                // it on during the steps.
                dot.enabled = false;
                Add<LightingManager>("LightingManager", ("m_DirectionalLight", Ui<Light>("Sun")));
                Add<SkyboxController>("Sky", ("m_Skybox", sky), ("m_Speed", 5f));
            });
            // The clip is set after Build but before any step, so the manager has a BGM to play
            // when it starts; isPlaying is checked below.
            SerializedFields.Set(SoundManager.instance, "m_Bgm", new AudioClip());
            GManager.instance.m_SettingData.m_BgmVolume = 0.5f;
            GManager.instance.m_SettingData.m_SeVolume = 0.3f;
            // With fog off in the settings, the fog object is expected to end up inactive.
            GManager.instance.m_SettingData.m_VolumeFog = false;
            // The scene is set before stepping; its mixer weights are checked below as {0, 0, 1}.
            GManager.instance.m_GameData.m_CurScene = SceneName.ホテル1F;
            Engine.Step(50);

            AudioSource bgm = (AudioSource)SerializedFields.Get(SoundManager.instance, "m_AudioSource_Bgm");
            Assert.True(bgm.isPlaying);
            Assert.Equal(0.5f, bgm.volume, 3);
            Assert.Equal(0.3f, drip.volume, 3);
            AudioMixer mixer = (AudioMixer)SerializedFields.Get(SoundManager.instance, "m_AudioMixer");
            Assert.Equal(new float[] { 0, 0, 1 }, (float[])SerializedFields.Get(mixer, "m_Weights"));
            Assert.False(fog.activeSelf);
            Assert.True(dot.enabled);
            Assert.True(Shader.IsKeywordEnabled("LIGHTON"));
            Assert.Equal(15f, sky.GetFloat("_Rotation"), 1);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void NextSceneBringsItsOwnBgmReverbAndLighting()
        {
            Shader.DisableKeyword("LIGHTON");
            Shader.DisableKeyword("LIGHTOFF");
            Engine.Build(() =>
            {
                Managers();
                Add<LightingManager>("LightingManager", ("m_DirectionalLight", Ui<Light>("Sun")));
            });
            // Two steps let the first scene's managers start before the next scene is built over
            // them.
            Engine.Step(2);

            // The next scene: its own sound manager with its BGM, and no sun.
            AudioClip hotelBgm = new AudioClip();
            GManager.instance.m_GameData.m_CurScene = SceneName.駅_通常世界;
            Engine.Build(() =>
            {
                // The new SoundManager brings its own clip and BGM source; Assert.Same below shows
                // SoundManager.instance now points at it.
                Add<SoundManager>("SoundManager", ("m_Bgm", hotelBgm), ("m_AudioSource_Bgm", Ui<AudioSource>("Bgm")));
                // Unlike the first scene's manager, this one gets no directional light, and
                // LIGHTOFF is expected.
                Add<LightingManager>("LightingManager");
            });
            Engine.Step(2);

            AudioSource bgm = (AudioSource)SerializedFields.Get(SoundManager.instance, "m_AudioSource_Bgm");
            Assert.Same(hotelBgm, bgm.clip);
            Assert.Equal(0.5f, bgm.pitch, 3);
            AudioMixer mixer = (AudioMixer)SerializedFields.Get(SoundManager.instance, "m_AudioMixer");
            Assert.Equal(new float[] { 0, 1, 0 }, (float[])SerializedFields.Get(mixer, "m_Weights"));
            Assert.True(Shader.IsKeywordEnabled("LIGHTOFF"));
            // LIGHTON is checked off as well, so any LIGHTON left by the first scene's lit manager
            // must have been cleared, not just LIGHTOFF added.
            Assert.False(Shader.IsKeywordEnabled("LIGHTON"));
            Assert.Empty(Engine.Errors);
        }
    }
}
