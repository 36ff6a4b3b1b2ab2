/*
 * Base for popup panels. Each panel has a dimming mask Image on its own object and a child named
 * "PanelSlot" that holds the content. Enter fades the mask in and scales the slot up; Close
 * reverses both, and only then runs OnClose and deactivates. Init must run first, because it
 * caches the mask and the slot.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelBase : MonoBehaviour
{
    protected Image panelMask;
    protected GameObject panelSlot;

    public virtual void Init()
    {
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        panelMask = GetComponent<Image>();
        panelSlot = transform.Find("PanelSlot").gameObject;
    }

    public virtual void Enter()
    {
        gameObject.SetActive(true);
        OnEnter();
        // As last sibling, the panel draws above the other panels under the same parent.
        transform.SetAsLastSibling();

        panelMask.color = new Color(0, 0, 0, 0);
        panelMask.DOFade(0.75F, 0.5F).Play();

        panelSlot.transform.localScale = Vector3.zero;
        panelSlot.transform.DOScale(Vector3.one, 0.5F).SetEase(Ease.OutBack).Play();
    }

    public virtual void Close()
    {
        panelMask.DOFade(0F, 0.5F).Play();
        panelSlot.transform.DOScale(Vector3.zero, 0.5F).SetEase(Ease.InBack).Play().OnComplete(() =>
        {
            // Runs only when the 0.5 second scale-out ends, so the panel stays visible until then.
            OnClose();
            gameObject.SetActive(false);
        });
    }

    public virtual void Pause()
    {
        panelMask.DOFade(0F, 0.5F).Play();
    }

    public virtual void Resume()
    {
        panelMask.DOFade(0.75F, 0.5F).Play();
    }

    protected virtual void OnEnter()
    {
    }

    protected virtual void OnClose()
    {
    }

    public void ExitButton()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerUIPanel.Instance.ExitPanel();
    }
}
