/*
 * Plays named audio clips, each on its own child GameObject named "Audio:<name>" that holds one
 * AudioSource. Per-sound calls find their source by that child name, and the *All calls walk the
 * child AudioSources. Clips come from the inspector list or from Resources under AUDIO_ROOT, and
 * are cached in AUDIO_MAP by name. On its first Update the component fills the cache from
 * audioClips, then either pauses everything or starts a random pick from autoPlayList depending on
 * _SoundOff, and disables itself. The SoundOff setter repeats that pause-or-resume choice whenever
 * it is assigned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// 声音播放组件（已被SoundManager组件替代）
/// 1、主要用于背景音乐，背景音效，按钮，点击等声音播放控制
/// </summary>
[ExecuteInEditMode]    
[AddComponentMenu("NorvaDex/Audio/IceAudio")]
public class IceAudio : MonoBehaviour
{
    /// <summary>
    /// Child names and resource paths are built from these patterns, so every lookup by sound name
    /// depends on PATTERN_NAME matching what _play and GetAudioSource create.
    /// </summary>
    private const string DEFAULT_ROOT = "Audio";
    private const string PATTERN_NAME = "Audio:{0}";
    private const string PATTERN_PATH = "{0}/{1}";
    #region 字段 和 属性
    public List<String> autoPlayList;//需要自动播放的列表
    /// <summary>
    /// Resources path prefix: with the default root, a sound "click" loads from "Audio/click".
    /// </summary>
    public string AUDIO_ROOT = DEFAULT_ROOT;//声音资源存放的根目录
    public List<AudioClip> audioClips;//初始化列表
    /// <summary>
    /// 为了尽快查找到AudioClip的映射关系，使用AUDIO_MAP字典
    /// </summary>
    private readonly Dictionary<string, AudioClip> AUDIO_MAP = new Dictionary<string, AudioClip>();
    /// <summary>
    /// How many entries of autoPlayList ResumeAll starts; a value above the list length plays the
    /// whole list, and zero or less plays none.
    /// </summary>
    public int autoPlayNum = 1;//自动播放的个数
    
	//本地标识是否关闭音效
	public bool _SoundOff = true;//判定是否关闭音效
    #endregion
    #region  unity function
    private void Awake()
    {
        enabled = true;
    }
    void Update()
    {
        // Copies inspector-assigned clips into the cache keyed by clip name; a name already
        // present keeps its earlier clip.
        if (audioClips != null && audioClips.Count>0)
        {
            foreach (AudioClip _clip in audioClips)
            {
                string clipName =_clip.name;
                if (!AUDIO_MAP.ContainsKey(clipName))
                {
                    AUDIO_MAP.Add(clipName, _clip);
                }
            }
        }

        //sound stop or play
        if (_SoundOff)
        {
            PauseAll();//DO NOT SET SoundOff FIELD!!! DANGER!
        }
        else
        {
            ResumeAll(LocalDB.musicVolume);//DO NOT SET SoundOff FIELD!!! DANGER!
        }
        // Update does its work once; the component stays disabled until something enables it
        // again.
        this.enabled = false;//停用脚本
    }
    #endregion

    #region public function
    /// <summary>
    /// 预加载某些声音文件
    /// </summary>
    /// <param name="names">要预加载的声音名字</param>
    public virtual void Init(params string[] names)
    {
        // Loads each name that is not yet cached from Resources as an AudioClip, renames the clip
        // to the requested name so _play later names its child after it, and caches it; a missing
        // resource throws, leaving the names before it already cached.
        AudioClip clip = null;
        string path = null;
        foreach (String _name in names)
        {
            this.AUDIO_MAP.TryGetValue(_name,out clip);
            if (clip != null) continue;
            path = string.Format(PATTERN_PATH, AUDIO_ROOT, _name);
            clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
            if (clip == null)
                throw new Exception(string.Format("The AudioClip {0} doesn't exist in the path {1}!", _name,path));
            clip.name = _name;
            AUDIO_MAP.Add(_name, clip);
        }
    }

    public virtual void Remove(string name)
    {
        // Stops and destroys the child object for the sound, then drops the cached clip, so a
        // later Play loads it again from Resources.
        Transform t = transform.Find(string.Format(PATTERN_NAME, name));
        if (t != null)
        {
            AudioSource audioSource = t.GetComponent<AudioSource>();
            if (audioSource != null)
                if (audioSource.isPlaying) audioSource.Stop();                
            Destroy(t.gameObject);
        }
        if (AUDIO_MAP.ContainsKey(name))
        {
            AUDIO_MAP.Remove(name);
        }
    }

    /// <summary>
    /// 停止某个音效的播放
    /// </summary>
    /// <param name="name">声音名字</param>
    public virtual void Stop(string name)
    {
        Transform t = transform.Find(string.Format(PATTERN_NAME, name));//这里不采用动态加载声音,也就是此音效应先用IceAudio.Play(声音),否则无起作用
        if (t != null)
        {
            AudioSource audioSource = t.GetComponent<AudioSource>();
            if (audioSource != null) audioSource.Stop();
        }
    }
    public virtual void Pause(string name)
    {
        Transform t = transform.Find(string.Format(PATTERN_NAME, name));//这里不采用动态加载声音,也就是此音效应先用IceAudio.Play(声音),否则无起作用
        if (t != null)
        {
            AudioSource audioSource = t.GetComponent<AudioSource>();
            if (audioSource != null) audioSource.Pause();
        }
    }
    public virtual void Mute(string name, bool value)
    {
        Transform t = transform.Find(string.Format(PATTERN_NAME, name));//这里不采用动态加载声音,也就是此音效应先用IceAudio.Play(声音),否则无起作用
        if (t != null)
        {
            AudioSource audioSource = t.GetComponent<AudioSource>();
            if (audioSource != null) audioSource.mute = value;
        }
    }
    /// <summary>
    /// 停止所有已经加载的声音
    /// </summary>
    public virtual void StopAll()
    {
        // Sources are gathered fresh on each call, so this covers every child made by _play or
        // GetAudioSource, plus any AudioSource on this object itself.
        AudioSource[] sources = gameObject.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource source in sources)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// 暂停所有已经加载的声音
    /// </summary>
    public virtual void PauseAll()
    {
        AudioSource[] sources = gameObject.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource source in sources)
        {
            source.Pause();
        }
    }
    public virtual void MuteAll(bool value = true)
    {
        AudioSource[] sources = gameObject.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource source in sources)
        {
            source.mute = value;
        }
    }
    /// <summary>
    /// 恢复全部声音播放
    /// </summary>
    public virtual void ResumeAll(float volume = 1)
    {
        // Does nothing when autoPlayList is null or empty; otherwise it works on a copy so the
        // removals below leave the inspector list intact.
        if(autoPlayList == null || autoPlayList.Count <1)
            return;
        List<string> playList = autoPlayList.GetRange(0, autoPlayList.Count);
        //如果指定的量超过列表数量，那么将全部播放
        int remaining = autoPlayNum;
        int index = 0;
        // Draws without repeats: with autoPlayList [a,b,c] and autoPlayNum 2, two distinct random
        // names are played looping at the given volume, and the one left over is passed to Pause
        // below.
        while(remaining-- > 0 && playList.Count > 0)
        {
            index = UnityEngine.Random.Range(0, playList.Count);
            // Play returns early while _SoundOff is set, and leaves a source that is already
            // playing as it is.
            Play(playList[index], true, volume, 1, AudioRolloffMode.Logarithmic);
            playList.RemoveAt(index);//防止随机到相同的为0的index
        }
        
        //除了要自动播放的列表中的声音文件外，其它的都暂停
        if (playList.Count > 0)
        {
            foreach (string restName in playList)
            {
                Pause(restName);
            }            
        }
    }

    /// <summary>
    /// 清空全部已经加载的声音
    /// </summary>
    public virtual void ClearAll()
    {
        // The child AudioSource objects remain after this, so a later Play finds them and restarts
        // them with their existing clip, without reloading.
        StopAll();
        this.AUDIO_MAP.Clear();
    }

    /// <summary>
    /// 播放某个声音文件
    /// </summary>
    /// <param name="name">要播放的声音名字</param>
    /// <param name="loop">是否循环播放</param>
    /// <param name="volume">声音播放大小</param>
    /// <param name="pitch">声音的强度</param>
    /// <param name="mode">声音的衰减模式</param>
    /// <returns></returns>
    public virtual AudioSource Play(string name, bool loop = false, float volume=1, float pitch=1, AudioRolloffMode mode =AudioRolloffMode.Logarithmic)
    {
        // While sound is off nothing is started and null is returned, so callers must handle a
        // null source.
        if (_SoundOff)
        {
            return null;
        }
        AudioSource existingSource = null;
        // Reuse path: an existing child for this name is restarted with the new settings, unless
        // it is already playing, in which case it is returned unchanged and the arguments are
        // ignored.
        Transform curTrans = transform.Find(string.Format(PATTERN_NAME, name));
        if (curTrans!= null)
        {
            existingSource = curTrans.GetComponent<AudioSource>();
            if (existingSource != null)
            {
                if (existingSource.isPlaying) return existingSource;//防止重复播放                     
                _playSrc(existingSource, loop, volume, pitch, mode);                
                return existingSource;
            }
        }
        // Otherwise the clip is loaded on demand; Init throws if no resource exists under
        // AUDIO_ROOT for this name.
        if (!AUDIO_MAP.ContainsKey(name))
            Init(name);
        AudioClip clip;
        AUDIO_MAP.TryGetValue(name, out clip);
        return _play(clip, loop, volume, pitch,mode);
    }
    #endregion
    #region private function
    /// <summary>
    /// 播放某个声音文件，禁止在外部调用
    /// </summary>
    /// <param name="clip">要播放的声音文件</param>
    /// <param name="loop">是否循环播放</param>
    /// <param name="volume">声音播放大小</param>
    /// <param name="pitch">声音的强度</param>
    /// <param name="mode">声音的衰减模式</param>
    /// <returns></returns>
    private AudioSource _play(AudioClip clip, bool loop = false, float volume = 1, float pitch = 1, AudioRolloffMode mode = AudioRolloffMode.Logarithmic)
    {
        // Creates a child named after the clip and placed at this object's position, so later name
        // lookups find it.
        if (clip == null) return null;
        string name =clip.name;
        GameObject go = new GameObject(string.Format(PATTERN_NAME, name));
        go.SetActive(true);

        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;

        go.transform.position = this.transform.position;
        go.transform.parent = this.transform;
        // Non-looping sounds go through PlayOneShot with only the volume, so the pitch and rolloff
        // arguments are not applied to them.
        if (loop)
        {
        	_playSrc(source, loop, volume, pitch,mode);
        }
        else
        {
            source.PlayOneShot(clip, volume);
        }
        return source;
    }
    private static void _playSrc(AudioSource src, bool loop, float volume,float pitch, AudioRolloffMode mode)
    {
        src.volume = volume;
        src.pitch = pitch;
        src.loop = loop;
        src.rolloffMode = mode;
        src.playOnAwake = false;
        src.Play();
    }
    #endregion
    #region Get and set functions
    /// <summary>
    /// 暂时不要动
    /// </summary>
    public bool SoundOff
    {
        get
        {
            return _SoundOff;
        }
        set
        {
            // Unlike writing _SoundOff directly, the setter applies the change at once: true
            // pauses all children, and false restarts the auto-play pick at LocalDB.musicVolume.
            _SoundOff = value;
            if (value)
            {
                PauseAll();
            }
            else
            {
                ResumeAll(LocalDB.musicVolume);
            }
        }
    }

    /// <summary>
    /// 设置某个声音的大小
    /// </summary>
    /// <param name="name">声音的名字</param>
    /// <param name="volume">音量大小</param>
    public void SetVolume(string name, float volume)
    {
        AudioSource audioSource = GetAudioSource(name);
        if (audioSource != null)
        {
            audioSource.volume = volume;
        }
    }

    /// <summary>
    /// 得到某个声音的大小
    /// </summary>
    /// <param name="name">声音名字</param>
    /// <returns>返回默认是0</returns>
    public float GetVolume(string name)
    {
        AudioSource audioSource = GetAudioSource(name);
        if (audioSource != null)
        {
            return audioSource.volume;
        }
        return 0;
    }

    /// <summary>
    /// 设置所有声音的大小
    /// </summary>
    /// <param name="value">音量大小</param>
    public virtual void SetVolumeAll(float value)
    {
        AudioSource[] sources = gameObject.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource source in sources)
        {
            source.volume = value;
        }
    }
    /// <summary>
    /// 得到某个声音的AudioSource
    /// </summary>
    /// <param name="name">声音名字</param>
    /// <returns>声音组件</returns>
    public AudioSource GetAudioSource(string name,bool autoCreate = false)
    {
        // With autoCreate, a missing source gets a new child named for the sound, with its clip
        // taken from Init; unlike _play, that source is not started and is not moved to this
        // object's position.
        Transform t = transform.Find(string.Format(PATTERN_NAME, name));//这里不采用动态加载声音,也就是此音效必须已经加载了有效.
        AudioSource audioSource = null;
        if (t != null) audioSource = t.GetComponent<AudioSource>();
        if (audioSource == null && autoCreate)
        {
            GameObject go = new GameObject(string.Format(PATTERN_NAME, name));
            go.SetActive(true);
            go.transform.parent = this.transform;
            audioSource = go.AddComponent<AudioSource>();
            Init(name);
            // Init either caches the clip or throws, so this indexer always finds the name.
            audioSource.clip = AUDIO_MAP[name];
        }
        return audioSource;
    }
    /// <summary>
    /// 获取当前音效池中所有的音效对应的AudioSource 
    /// </summary>
    /// <returns></returns>
    public AudioSource[] GetAllAudioSources()
    {
        return transform.GetComponentsInChildren<AudioSource>();
    }
    #endregion
}
