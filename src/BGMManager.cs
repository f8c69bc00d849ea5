/*
 * Keeps the first BGMManager as the static instance and destroys any later copy. Start loops the
 * assigned clip on the sibling AudioSource unless that source is already playing.
 * StopBackgroundMusic halts it.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour
{
    public AudioClip backgroundMusic;
    private AudioSource audioSource;

    private static BGMManager instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject); // 销毁新的实例，保持只有一个音乐实例
        }
    }

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        if (!audioSource.isPlaying)
        {
            audioSource.clip = backgroundMusic;
            audioSource.loop = true;
            audioSource.Play();
        }
    }

    // 停止背景音乐
    public void StopBackgroundMusic()
    {
        audioSource.Stop();
    }
}
