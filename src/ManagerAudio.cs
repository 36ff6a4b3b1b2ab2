using UnityEngine;

/// <summary>
/// 音效和音乐. Sounds play at the sound volume; music loops at the music volume and follows it.
/// </summary>
public class ManagerAudio : ManagerBase<ManagerAudio>
{
    /// <summary>
    /// Clips in the order of SoundName and MusicName.
    /// </summary>
    public AudioClip[] soundClip;
    public AudioClip[] musicClip;

    private AudioSource soundSource;
    private AudioSource musicSource;

    protected override void Awake()
    {
        base.Awake();
        soundSource = gameObject.AddComponent<AudioSource>();
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
    }

    private void Update()
    {
        if (musicSource.clip != null && musicSource.volume != ManagerData.Instance.GetMusicVolume())
            musicSource.volume = ManagerData.Instance.GetMusicVolume();
    }

    public void PlaySound(SoundName soundName)
    {
        soundSource.PlayOneShot(soundClip[(int)soundName], ManagerData.Instance.GetSoundVolume());
    }

    public void PlayMusic(MusicName musicName)
    {
        musicSource.clip = musicClip[(int)musicName];
        musicSource.volume = ManagerData.Instance.GetMusicVolume();
        musicSource.Play();
    }
}
