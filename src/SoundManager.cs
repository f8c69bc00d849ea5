/*
 * Persistent one-shot audio player. The first instance becomes the static InstanceSoundManager and
 * survives scene loads, and later copies destroy themselves. SoundPlay plays any clip through the
 * sibling AudioSource, and the quit clip plays when the application quits.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    public static SoundManager InstanceSoundManager;
    AudioSource m_audioSource;

    public AudioClip quit;


    void Awake()
    {

        // 检查是否已经有一个 SoundManager 实例存在
        if (InstanceSoundManager != null && InstanceSoundManager != this)
        {
            Destroy(gameObject); // 如果已有实例，则销毁当前对象
            return; // 确保不再继续执行其他代码
        }

        // 如果没有实例，则将当前对象设置为唯一实例
        InstanceSoundManager = this;

        // 跨场景保留当前对象
        DontDestroyOnLoad(gameObject);

        m_audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        m_audioSource = GetComponent<AudioSource>();
    }
    void Update()
    {
    }

    public void OnApplicationQuit()
    {
        m_audioSource.PlayOneShot(quit);
    }

    public void SoundPlay(AudioClip sound)
    {
        m_audioSource.PlayOneShot(sound);
    }
}
