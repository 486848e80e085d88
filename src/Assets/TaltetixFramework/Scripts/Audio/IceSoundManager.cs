/*
 * Groups sounds into named channels, each backed by one IceAudio on a child named
 * "[AudioPlayer:<channel>]", and forwards per-channel calls to that player. Players are cached in
 * audioPlayers and are created for every non-empty entry in channels whenever the component is
 * enabled; children whose channel no longer appears in the list are destroyed. Channel volumes
 * live in the volumes dictionary until they are applied to a player. The first Update after
 * enabling prunes cache entries whose player was destroyed elsewhere, applies each player's pause
 * or resume state, then disables the component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Unity3d中引擎支持的声音格式:
/// 使用WAVE文件格式的未压缩（Uncompress）的PCM编码，44.1khz 16位立体声， 推荐<--双击可查看详细文件类型信息
/// Ogg Vorbis : -q 6 -s 4
/// mp3压缩的未锁定的CBR
/// Ogg Vorbis文件格式（顺便一提vorbis编码仅是一种与水、高通过高压损类似的有损压缩，减少mp3体积的常用方法，但此这种编程方法在通信中对音质的损失比较严重）
/// 有关声音的格式素材请参考[TaltetixFramework\Tools\Sound\TranscodeTips.txt]
/// 
/// @介绍: IceSoundManager将声音按逻辑分成分成N类,如背景 背景音效, 对白, 音效... 
/// 使用方法: soundManager.Play("背景","IM_BAR_music_01");
/// 
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof (AudioListener))]
[AddComponentMenu("NorvaDex/Audio/IceSoundManager")]
public class IceSoundManager : MonoBehaviour
{

    // Constants
    private const string PATTERN_START = "[AudioPlayer:";
    /// <summary>
    /// ClearUnusePlayers reads the channel back out of child names that start with PATTERN_START,
    /// and GetAudioPlayer finds children by the full pattern.
    /// </summary>
    private const string PATTERN_NAME = "[AudioPlayer:{0}]";
    // Cache
    private readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
    /// <summary>
    /// Maps channel name to player; an entry can hold null when GetAudioPlayer was called without
    /// autoCreate for a channel that has no child.
    /// </summary>
    private readonly Dictionary<string, IceAudio> audioPlayers = new Dictionary<string, IceAudio>();
    /// <summary>
    /// Edited in the inspector; because of ExecuteInEditMode, OnEnable builds the players while
    /// editing too.
    /// </summary>
    public List<String> channels = new List<String>();//支持声音播放频道(可简单理解成: 背景，对白， 音效 ....)
    // Use this for initialization
    void Awake ()
    {
        enabled = true;
    }

    void OnEnable()
    {
        // Runs on each enable, so turning the component back on after Update disables it rebuilds
        // the players and runs Update once more.
        InitAudioPlayers();
    }
	// Update is called once per frame
	void Update ()
    {
        // Names whose cached player compares null are collected and removed after the loop,
        // because a Dictionary cannot be changed while it is being enumerated.
        List<String> channelNames = new List<String>();
        IceAudio player = null;

        foreach(KeyValuePair<string,IceAudio> pair in audioPlayers)
        {
            player = pair.Value;
            if(player == null)
            {
                //防止其它地方直接销毁播放器，而由SoundManager维护的情况
                channelNames.Add(pair.Key);
                continue;
            }
            if(player._SoundOff)
            {
                player.PauseAll();                
            }
            else
            {
                // Resumes with the stored channel volume, or 1 when SetChannelVolume has never
                // been called for that channel.
                player.ResumeAll(GetChannelVolume(pair.Key));
            }
        }
        if(channelNames.Count >0)
        {                
            foreach(string name in channelNames)
            {
                audioPlayers.Remove(name);
            }
        }         
        //停用脚本
        this.enabled = false;
	}

    #region public function
    /// <summary>
    /// 初始化播放器,把SoundManager管理的播放器放在缓存中方便查询，
    /// 这个函数在编辑时也会调用，因此也可以初始化编辑器界面;
    /// 1、用来初始化预设通道下面的播放器，如果没有就再创建;
    /// 2、销毁掉没用的音效.
    /// </summary>
    public void InitAudioPlayers()
    {        
        IceAudio player = null;
        // Stale children are pruned first, then each listed channel gets a cached, found or newly
        // created player; empty names are skipped, and duplicate names reuse the first entry.
        this.ClearUnusePlayers();
        foreach (string name in channels)
        {
            if (String.IsNullOrEmpty(name))
            { continue;}//忽略未命名的播放器
            audioPlayers.TryGetValue(name, out player);
            if (player == null) //没有找到，则再创建
            {
                audioPlayers[name] = GetAudioPlayer(name,true);
            }
        }
    }
    /// <summary>
    /// 清除不用的播放器
    /// </summary>
    public void ClearUnusePlayers()
    {
        string _name = null;
        string _channel=null;
        int _len = 0;
        foreach (IceAudio audioPlayer in transform.GetComponentsInChildren<IceAudio>())
        {
            _name = audioPlayer.name;
            if (_name.StartsWith(PATTERN_START))
            {
                _len = _name.Length;
                // Strips the prefix and the closing bracket: "[AudioPlayer:BGM]" has length 17, so
                // Substring(13, 3) yields "BGM".
                _channel = _name.Substring(13, _len - 14);//格式:[AudioPlayer:背景], 13 = length("[AudioPlayer:")
                if (!channels.Contains(_channel))
                {
                    audioPlayers.Remove(_channel);
                    // Destroy is deferred and meant for play mode, so edit mode removes the object
                    // at once with DestroyImmediate.
                    if (Application.isPlaying) Destroy(audioPlayer.gameObject);
                    else DestroyImmediate(audioPlayer.gameObject);
                }
            }
        }
    }

    public virtual void Remove(string channel, string name)
    {
        // Each wrapper from here on looks the player up without autoCreate, so an empty or unknown
        // channel skips the forwarded call.
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null) audioPlayer.Remove(name);
    }
    /// <summary>
    /// 1、停音效; 在哪个频道找到这个音效.
    /// 关于音效名字，因为可能效用到不同的音效池中，因此请确保音效名称不重复,也没有什么太大限制,音效名unity允许重复的
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="name"></param>
    public virtual void Stop(string channel, string name)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null) audioPlayer.Stop(name);
    }
    /// <summary>
    /// 1、暂停音效播放; 在哪个频道找到这个音效.
    /// 关于音效名字，因为可能效用到不同的音效池中，因此请确保音效名称不重复,也没有什么太大限制,音效名unity允许重复的
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="name"></param>
    public virtual void Pause(string channel, string name)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null) audioPlayer.Pause(name);
    }
    public virtual void Mute(string channel, string name, bool value)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null) audioPlayer.Mute(name,value);
    }
    /// <summary>
    /// 停当前音效池的所有声音
    /// </summary>
    public virtual void StopAll(string channel)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null) audioPlayer.StopAll();
    }
    /// <summary>
    /// 暂停当前音效池的所有声音
    /// </summary>
    public virtual void PauseAll(string channel)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null) audioPlayer.PauseAll();
    }
    /// <summary>
    /// 暂静音当前音效池的所有声音,请不要调用这个,而调用PauseAll
    /// </summary>
    public virtual void MuteAll(string channel, bool value =true)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null) audioPlayer.MuteAll(value);
    }
    /// <summary>
    /// 恢复当前音效池的所有声音
    /// </summary>
    public virtual void ResumeAll(string channel,float volume=-1)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        // The volume reaches IceAudio.ResumeAll unchanged and is used for every sound that is
        // auto-played.
        if (audioPlayer != null) audioPlayer.ResumeAll(volume);
    }
    /// <summary>
    /// 清空当前音效池的所有声音
    /// </summary>
    public virtual void ClearAll(string channel)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null) audioPlayer.ClearAll();
    }
    /// <summary>
    /// 用ICE声音引擎播放声音效果.(为何要设置频道，比如对白声音也是动画的一部分，把他们区分开来可让声音更精细的设置)
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="name"></param>
    /// <param name="loop"></param>
    /// <param name="volume"></param>
    /// <param name="pitch"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    public virtual AudioSource Play(string channel, string name, bool loop = false, float volume=-1, float pitch=1, AudioRolloffMode mode = AudioRolloffMode.Logarithmic)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null)
        {
            // Returns null when the channel has no player, or when its player has sound off.
            return audioPlayer.Play(name, loop, volume, pitch,mode);           
        }
        return null;
    }
    /// <summary>
    /// 设置某个声音的大小
    /// </summary>
    /// <param name="name">声音的名字</param>
    /// <param name="volume">音量大小</param>
    public void SetVolume(string channel, string name, float volume)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null)
        {
            // Negative volumes are raised to 0 here; values above 1 pass through unchanged.
            if(volume<0) volume = 0;
            audioPlayer.SetVolume(name, volume);
        }
    }
    /// <summary>
    /// 得到某个声音的大小
    /// </summary>
    /// <param name="name">声音名字</param>
    /// <returns>返回默认是1</returns>
    public float GetVolume(string name,string channel = null,float defaultVolume = 1)
    {
        // The argument order is name before channel, unlike SetVolume; a missing player gives
        // defaultVolume, but a missing sound in an existing player gives 0 from
        // IceAudio.GetVolume.
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null)
        {
            return audioPlayer.GetVolume(name);
        }
        return defaultVolume;
    }
   
    /// <summary>
    /// 设置某个频道的音量
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="volume"></param>
    public void SetChannelVolume(string channel,float volume)
    {
        // Stores the clamped value even when no player exists, so that Update and GetChannelVolume
        // can use it later; when a player exists, every source under it is set at once, so 1.4
        // becomes 1.
        volumes[channel] = Mathf.Clamp01(volume);
        IceAudio player = GetAudioPlayer(channel);
        if (player != null)
        {
            player.SetVolumeAll(volumes[channel]);
        }
    }
    public float GetChannelVolume(string channel,float defaultVolume = 1)
    {
        if (volumes.ContainsKey(channel))
        {
            return volumes[channel];
        }
        return defaultVolume;
    }
    public bool GetChannelSoundOff(string channel,bool defaultValue = false)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null)
            return audioPlayer._SoundOff;
        return defaultValue;
    }

    public void SetChannelSoundOff(string channel, bool value)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null)
            audioPlayer.SoundOff = value;
    }
    /// <summary>
    /// 得到某个声音的AudioSource
    /// </summary>
    /// <param name="name">声音名字</param>
    /// <param name="channel">频道</param>
    /// <returns>声音组件</returns>
    public AudioSource GetAudioSource(string name, string channel)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null)
        {
            return audioPlayer.GetAudioSource(name);
        }
        return null;
    }
    /// <summary>
    /// 获取某个频道自动播放的声音列表
    /// </summary>
    /// <param name="channel"></param>
    /// <returns></returns>
    public List<string> GetChannelAutoPlayList(string channel)
    {
        IceAudio audioPlayer = GetAudioPlayer(channel);
        if (audioPlayer != null)
        {
            // Returns the player's own list, so changes the caller makes affect later ResumeAll
            // calls.
            return audioPlayer.autoPlayList;
        }
        return null;
    }
    /// <summary>
    /// 获取当前在场景中的音效池
    /// </summary>
    /// <param name="channel">频道</param>
    /// <param name="autoCreate">是否自动创建</param>
    /// <returns></returns>
    public IceAudio GetAudioPlayer(string channel,bool autoCreate = false)
    {
        if (string.IsNullOrEmpty(channel))
        {
            return null;
        }
        IceAudio audioPlayer;
        string gameObjName = string.Format(PATTERN_NAME, channel);
        audioPlayers.TryGetValue(channel, out audioPlayer);
        // On a cache miss, looks for an existing child by name, creates one only when autoCreate
        // is set, and caches whatever was found, null included.
        if (audioPlayer == null)
        {
            Transform aPlayer = transform.Find(gameObjName);
            if (aPlayer == null)
            {
                if (autoCreate)
                {
                    GameObject go = new GameObject(gameObjName);
                    go.SetActive(true);
                    go.transform.parent = transform;//sound must add the current parent
                    audioPlayer = go.AddComponent<IceAudio>();
                }
            }
            else
            {
                audioPlayer = aPlayer.GetComponent<IceAudio>();
            }
            audioPlayers[channel] = audioPlayer;
        }
        return audioPlayer;
    }
    #endregion
}
