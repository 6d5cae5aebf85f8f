using UnityEngine;

/// <summary>
/// A copy of the fighter's sprite left behind during an attack: it fades over its life, then removes
/// itself.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteTrail : MonoBehaviour
{
	#region Fields
	SpriteRenderer spriteRenderer;
	Color trailColor;
	float life;
	float timeLeft;
	#endregion

	#region Methods
	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		timeLeft -= Time.deltaTime;
		spriteRenderer.color = new Color(trailColor.r, trailColor.g, trailColor.b, trailColor.a * Mathf.Clamp01(timeLeft / life));

		if (timeLeft <= 0)
			Destroy(gameObject);
	}

	public void SetSprite(Sprite sprite)
	{
		spriteRenderer.sprite = sprite;
	}

	public void SetTrailColor(Color color)
	{
		trailColor = color;
		spriteRenderer.color = color;
	}

	public void setTrailLife(float seconds)
	{
		life = seconds;
		timeLeft = seconds;
	}
	#endregion
}
