/*
 * Holds the global effect LOD as a singleton and posts LOD_SETTING_CHANGED whenever AdjustLOD sets
 * it.
 */
using UnityEngine;
	
public class EffectManager : MonoBehaviour
{
	public Effect.EFFECT_LOD		_globalEffectLOD;
			
	private static EffectManager	_instance; 
			
	public static EffectManager		Instance
	{
		get { return _instance; }
		set { _instance = value; }
	}
			
	void	Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}
		else
		{
			// A later manager removes only this component, not its GameObject, and the first
			// instance is kept.
			Destroy(this);
		}
	}
		
	public void		AdjustLOD(Effect.EFFECT_LOD newLOD)
	{
		_globalEffectLOD = newLOD;
		EventManager.Instance.PostEvent(EventManager.EventID.LOD_SETTING_CHANGED);
	}
}
