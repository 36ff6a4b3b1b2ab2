/*
 * Swims a fish between random points on alternating sides forever, with isLeft carrying the
 * direction from one pass to the next.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class FishSwim : MonoBehaviour
{
	private bool isLeft;
	
	private void Start()
	{
		isLeft = Random.Range(-1f, 1f) > 0;
		StartCoroutine(SwimAni());
	}

	private IEnumerator SwimAni()
	{
		int   swimDistance = Random.Range(400   , 600);
		float posY         = Random.Range(-200 , 80);
		transform.localScale = new Vector3(isLeft ? 1 : -1, 1, 1);
		// The duration is distance over a random speed, e.g. 500 units at 50 per second takes 10
		// s.
		float time = Mathf.Abs(transform.localPosition.x - (isLeft ? -swimDistance : swimDistance)) / Random.Range(50 , 100);
		transform.DOLocalMove(new Vector3(isLeft ? -swimDistance : swimDistance , posY , 0), time).Play();
		yield return new WaitForSeconds(time);
		isLeft = !isLeft;
		StartCoroutine(SwimAni());
	}
}
