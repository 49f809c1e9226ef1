/*
 * Counts a TextMesh number up in steps over time. Initialize sets the start value, the largest
 * step and the seconds between steps. StartAnimation sets the amount to add. Update then adds at
 * most m_MaxIncrement per step and raises OnAnimationComplete when the amount reaches zero.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class AnimateNumber : MonoBehaviour
{
	public delegate void OnAnimationComplete_EventHandler(AnimateNumber sender);

	[HideInInspector]
	public TextMesh m_TextMesh;

	private int m_MaxIncrement;

	private int m_CurrentValue;

	private int m_AmountToAdd;

	private float m_LastIncrement;

	private float m_IncrementSpeed;

	public event AnimateNumber.OnAnimationComplete_EventHandler OnAnimationComplete;

	private void Awake()
	{
		this.m_TextMesh = base.GetComponent<TextMesh>();
	}

	private void Start()
	{
	}

	public void Initialize(int currentValue, int maxIncrement, float incrementSpeed)
	{
		this.m_MaxIncrement = maxIncrement;
		this.m_AmountToAdd = 0;
		this.m_CurrentValue = currentValue;
		this.m_TextMesh.text = this.m_CurrentValue.ToString();
		this.m_IncrementSpeed = incrementSpeed;
		this.m_LastIncrement = 0f;
	}

	public void StartAnimation(int amount)
	{
		this.m_AmountToAdd = amount;
		// Update only runs its count for positive amounts, so zero completes here at once, and a
		// negative amount never completes.
		if (amount == 0 && this.OnAnimationComplete != null)
		{
			this.OnAnimationComplete(this);
		}
	}

	private void Update()
	{
		if (this.m_AmountToAdd > 0 && this.m_LastIncrement + this.m_IncrementSpeed < Time.time)
		{
			// For example, 25 to add with a maximum of 10 shows steps of 10, 10 and 5.
			int increment = Mathf.Clamp(this.m_AmountToAdd, 1, this.m_MaxIncrement);
			this.m_AmountToAdd -= increment;
			this.m_CurrentValue += increment;
			this.m_LastIncrement = Time.time;
			this.m_TextMesh.text = this.m_CurrentValue.ToString();
			if (this.m_AmountToAdd == 0 && this.OnAnimationComplete != null)
			{
				this.OnAnimationComplete(this);
			}
		}
	}
}
