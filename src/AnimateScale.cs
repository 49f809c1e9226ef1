/*
 * Animates the object's scale as a multiple of its starting scale, moving a factor from
 * m_MinScalePercentage toward m_MaxScalePercentage at m_Increment per second. Either limit may be
 * the larger one, and the comparisons decide whether the object grows or shrinks. The three modes
 * differ only at the end: AnimateAndStop holds, PingPong swaps the limits so the next frames run
 * back, and Loop jumps back to the minimum.
 */
using UnityEngine;

public class AnimateScale : MonoBehaviour
{
	public enum AnimationType
	{
		AnimateAndStop,
		PingPong,
		Loop
	}

	private Transform m_LocalTransform;

	private Vector3 m_DefaultScale;

	public float m_MinScalePercentage;

	public float m_MaxScalePercentage;

	public float m_Increment;

	public AnimateScale.AnimationType m_AnimationType;

	private float m_CurrentScalePercentage;

	private Vector3 m_MinScale;

	private Vector3 m_MaxScale;

	private void Awake()
	{
		this.m_LocalTransform = base.transform;
		this.m_DefaultScale = this.m_LocalTransform.localScale;
		this.m_CurrentScalePercentage = this.m_MinScalePercentage;
		// The percentages act as multipliers, so 1 is the default size and 0.5 is half of it.
		this.m_LocalTransform.localScale = this.m_DefaultScale * this.m_CurrentScalePercentage;
	}

	/// <summary>
	/// The ScaleTo methods set only the transform and leave m_CurrentScalePercentage as it was, so
	/// a running animation overwrites them on its next step.
	/// </summary>
	public void ScaleToMin()
	{
		this.m_LocalTransform.localScale = this.m_DefaultScale * this.m_MinScalePercentage;
	}

	public void ScaleToMax()
	{
		this.m_LocalTransform.localScale = this.m_DefaultScale * this.m_MaxScalePercentage;
	}

	public void ScaleToDefault()
	{
		this.m_LocalTransform.localScale = this.m_DefaultScale;
	}

	private void Update()
	{
		switch (this.m_AnimationType)
		{
		case AnimateScale.AnimationType.AnimateAndStop:
			// Equal limits match neither branch, so the scale never changes.
			if (this.m_MinScalePercentage < this.m_MaxScalePercentage && this.m_CurrentScalePercentage < this.m_MaxScalePercentage)
			{
				// The step is not clamped, so the factor can pass the limit by one frame's
				// increment.
				this.m_CurrentScalePercentage += this.m_Increment * Time.deltaTime;
				this.m_LocalTransform.localScale = this.m_DefaultScale * this.m_CurrentScalePercentage;
			}
			else if (this.m_MinScalePercentage > this.m_MaxScalePercentage && this.m_CurrentScalePercentage > this.m_MaxScalePercentage)
			{
				this.m_CurrentScalePercentage -= this.m_Increment * Time.deltaTime;
				this.m_LocalTransform.localScale = this.m_DefaultScale * this.m_CurrentScalePercentage;
			}
			break;
		case AnimateScale.AnimationType.PingPong:
			if (this.m_MinScalePercentage < this.m_MaxScalePercentage && this.m_CurrentScalePercentage < this.m_MaxScalePercentage)
			{
				this.m_CurrentScalePercentage += this.m_Increment * Time.deltaTime;
				this.m_LocalTransform.localScale = this.m_DefaultScale * this.m_CurrentScalePercentage;
			}
			else if (this.m_MinScalePercentage > this.m_MaxScalePercentage && this.m_CurrentScalePercentage > this.m_MaxScalePercentage)
			{
				this.m_CurrentScalePercentage -= this.m_Increment * Time.deltaTime;
				this.m_LocalTransform.localScale = this.m_DefaultScale * this.m_CurrentScalePercentage;
			}
			else
			{
				// For example, with limits 0.8 and 1.2, reaching 1.2 swaps them to 1.2 and 0.8,
				// and the next frames shrink toward 0.8.
				float maxScalePercentage = this.m_MaxScalePercentage;
				this.m_MaxScalePercentage = this.m_MinScalePercentage;
				this.m_MinScalePercentage = maxScalePercentage;
			}
			break;
		case AnimateScale.AnimationType.Loop:
			if (this.m_MinScalePercentage < this.m_MaxScalePercentage && this.m_CurrentScalePercentage < this.m_MaxScalePercentage)
			{
				this.m_CurrentScalePercentage += this.m_Increment * Time.deltaTime;
				this.m_LocalTransform.localScale = this.m_DefaultScale * this.m_CurrentScalePercentage;
			}
			else if (this.m_MinScalePercentage > this.m_MaxScalePercentage && this.m_CurrentScalePercentage > this.m_MaxScalePercentage)
			{
				this.m_CurrentScalePercentage -= this.m_Increment * Time.deltaTime;
				this.m_LocalTransform.localScale = this.m_DefaultScale * this.m_CurrentScalePercentage;
			}
			else
			{
				// Only the factor resets here. The scale jumps to the minimum plus one step on the
				// next frame, when the growth branch applies it.
				this.m_CurrentScalePercentage = this.m_MinScalePercentage;
			}
			break;
		}
	}
}
