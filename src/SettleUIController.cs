/*
 * Plays the end-of-match settlement screen with DOTween. Awake builds two paused sequences that
 * can be replayed. The enter sequence slides the transition panel from its start x to 0, then on
 * to the mirrored x while fading it out. The exit sequence slides the main panel out and fades it.
 * Show resets the panels, replays the enter sequence and, when it completes, reveals the main
 * panel and the winner's pointer. Hide replays the exit sequence.
 */
using UnityEngine;
using DG.Tweening;

public class SettleUIController : MonoBehaviour
{
    public Transform playerPointerRoot;
    public RectTransform transition, main;
    public CanvasGroup transitionCanvas, mainCanvas;

    DG.Tweening.Sequence m_EnterAnim, m_ExitAnim;

    float m_TransitionXStart;

    public Animator m_Animator;
    static readonly int m_AnimTriggerHash = Animator.StringToHash("trigger");
    
    void Awake()
    {
        // Recorded once; its negation is the mirrored end position for both slides.
        m_TransitionXStart = transition.anchoredPosition.x;

        m_EnterAnim = DOTween.Sequence();
        // Kept alive after completion so Restart can replay the same sequence.
        m_EnterAnim.SetAutoKill(false);
        m_EnterAnim.Append(transition.DOAnchorPosX(0, 1f)
            .SetEase(Ease.OutCirc));
        m_EnterAnim.Append(transition.DOAnchorPosX(-m_TransitionXStart, 1f)
            .SetEase(Ease.InCirc));
        // Join runs the fade at the same time as the second slide.
        m_EnterAnim.Join(transitionCanvas.DOFade(0, 1f).SetEase(Ease.InExpo));
        m_EnterAnim.Pause();

        m_ExitAnim = DOTween.Sequence();
        m_ExitAnim.SetAutoKill(false);
        m_ExitAnim.Append(main.DOAnchorPosX(-m_TransitionXStart, 1f)
            .SetEase(Ease.InCirc));
        m_ExitAnim.Join(mainCanvas.DOFade(0, 1f).SetEase(Ease.InExpo));
        m_ExitAnim.Pause();

        HideWithoutAnim();
    }

    public void InitValues()
    {
        // Hides every pointer and puts both panels back at their start positions and alphas before
        // replaying.
        for (int i = 0; i < playerPointerRoot.childCount; i++)
        {
            playerPointerRoot.GetChild(i).gameObject.SetActive(false);
        }
        transition.anchoredPosition = new Vector2(m_TransitionXStart, transition.anchoredPosition.y);
        main.anchoredPosition = Vector2.zero;
        transitionCanvas.alpha = 1f;
        mainCanvas.alpha = 0f;
    }
    
    /// <summary>
    /// 在对局结束时调用
    /// </summary>
    /// <param name="winPlayer">胜利玩家</param>
    public void Show(int winPlayer)
    {
        InitValues();

        // Rewinds and plays from the start; -1 leaves the delay unchanged.
        m_EnterAnim.Restart(true, -1f);
        // The handler is replaced on each call, so only the latest winner is shown.
        m_EnterAnim.onComplete = () =>
        {
            mainCanvas.alpha = 1f;
            m_Animator.SetTrigger("win");

            // winPlayer is used as a child index, so playerPointerRoot needs a child for each
            // player index.
            var child = playerPointerRoot.GetChild(winPlayer).gameObject;
            child.SetActive(true);
            child.GetComponentInChildren<Animator>().SetTrigger(m_AnimTriggerHash);
        };
    }

    /// <summary>
    /// 再次开始时调用
    /// </summary>
    public void Hide()
    {
        m_ExitAnim.Restart(true, -1f);
    }

    /// <summary>
    /// 代码会调用此初始化.
    /// </summary>
    public void HideWithoutAnim()
    {
        // Hides both canvases instantly; Awake calls this so nothing shows before the first Show.
        transitionCanvas.alpha = 0f;
        mainCanvas.alpha = 0f;
    }
}
