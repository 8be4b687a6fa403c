/*
 * Spawns and clears a particle-effect prefab under this object. ShowEffect clears any effect
 * already shown, instantiates the prefab as a child at offset on the same layer, and can detach it
 * into the world. It returns the longest lifetime among the prefab's autodestruct emitters.
 * HideEffect destroys emitters only while isShowing is set, so a detached effect is left alone.
 */
using UnityEngine;

public class ParticleManagerObject : MonoBehaviour 
{
	public Transform effectsPrefab;
	
	private Transform generated;
	
	public bool isShowing;
	
	public Vector3 offset;
	
	public void ShowEffect()
	{
		ShowEffect(false);
	}
	
	public float ShowEffect(bool shouldDetach)
	{
		HideEffect();
		
		generated = (Transform)Instantiate(effectsPrefab);
		generated.parent = transform;
		generated.gameObject.layer = gameObject.layer;
		generated.localPosition = offset;
		isShowing = true;
		
		if (shouldDetach)
		{
			generated.parent = null;
			// Once detached, the effect is no longer a child, so isShowing is cleared and
			// HideEffect will not try to remove it.
			isShowing = false;
		}
		return LifeForGeneratedEffect(generated);
	}
	
	public float LifeForGeneratedEffect(Transform generated)
	{
		// float.MinValue marks "no autodestruct emitter found", in which case the method returns
		// 0.
		float ret = float.MinValue;
		ParticleEmitter[] emitters = generated.GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter emitter in emitters)
		{
			if (emitter.GetComponent<ParticleAnimator>().autodestruct)
			{
		    	ret = Mathf.Max(ret, emitter.maxEnergy);
			}
		}
		if (ret != float.MinValue)
		{
			return ret;
		}
		return 0;
	}
	
	public void HideEffect()
	{
		if (!isShowing)
		{
			return;
		}
		
		// Destroys the object of every ParticleEmitter in this hierarchy, not only the one
		// ShowEffect created.
		ParticleEmitter[] emitters = GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter emitter in emitters)
		{
			Destroy(emitter.gameObject);
		}
		isShowing = false;
	}
}
