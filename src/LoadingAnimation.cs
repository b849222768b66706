using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
	// The logo swells and shrinks until the loaded scene replaces it.
	public void Animation()
	{
		LeanTween.scale(gameObject, new Vector3(1.2f, 1.2f, 1f), 0.4f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() => {
			LeanTween.scale(gameObject, Vector3.one, 0.4f).setEase(LeanTweenType.easeInOutSine).setOnComplete(Animation);
		});
	}
}
