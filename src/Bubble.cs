/*
 * Loops a UI bubble forever: each pass resets it to opaque white low on screen, floats it upward
 * while fading it out, then restarts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Bubble : MonoBehaviour
{
	private Image image;
	
	private void Start()
	{
		image = GetComponent<Image>();
		StartCoroutine(BubbleAni());
	}

	private IEnumerator BubbleAni()
	{
		image.color = Color.white;
		transform.localPosition = new Vector3(Random.Range(-600, 600), Random.Range(-300, -250), 0);
		int targetY = Random.Range(0, 100);
		transform.localScale = Vector3.one * Random.Range(0.3f, 0.8f);
		// The duration is distance over a random speed, e.g. from y -280 to 50 at 30 units per
		// second gives 11 s.
		float    time       = Mathf.Abs(targetY - transform.localPosition.y) / Random.Range(20 , 50);
		transform.DOLocalMoveY(targetY           , time).Play();
		image.DOFade(0           , time / 2f).Play().SetDelay(time/2f);
		yield return new WaitForSeconds(time);
		StartCoroutine(BubbleAni());
	}
}
