/*
 * Plays a frame-by-frame animation by swapping sprites on either a UI Image or a SpriteRenderer,
 * and restarts it after a pause when loop is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//序列动画
public class SequenceAni : MonoBehaviour
{
    public bool loop;
    public float interval;
    public float loopInterval;
    public Sprite[] sprite;
    public Image image;
    public SpriteRenderer spriteRenderer;
    public SequenceAniType sequenceAniType;

    /// <summary>
    /// Starts a fresh run from the first frame each time the component is enabled.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(Ani());
    }

    private IEnumerator Ani()
    {
        switch (sequenceAniType)
        {
            case SequenceAniType.Image:
                // Clears the sprite first, then shows each frame for interval seconds; only the
                // field matching sequenceAniType needs to be assigned.
                image.sprite = null;
                for (int i = 0; i < sprite.Length; i++)
                {
                    image.sprite = sprite[i];
                    yield return new WaitForSeconds(interval);
                }
                break;
            case SequenceAniType.Sprite:
                spriteRenderer.sprite = null;
                for (int i = 0; i < sprite.Length; i++)
                {
                    spriteRenderer.sprite = sprite[i];
                    yield return new WaitForSeconds(interval);
                }
                break;
        }

        if (loop)
        {
            yield return new WaitForSeconds(loopInterval);

            // Loops by starting a new coroutine instead of repeating in place, so the last frame
            // stays visible during loopInterval.
            StartCoroutine(Ani());
        }
    }
}
