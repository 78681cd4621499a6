/*
 * Counts down animation_timer once per FixedUpdate; at zero it stops the particle system and
 * returns the object to its pool, or destroys it if there is none, then restores the Awake value
 * so a pooled object can run again.
 */
using UnityEngine;

using Core.Base;
using Core.Prefab;
	
public class particle_ctrl : MonoBehaviour {
	public int animation_timer = 0;
	private int StartAnimationTimer;
	
	void Awake(){
		StartAnimationTimer = animation_timer;
	}
	
	void FixedUpdate () {
		if (animation_timer > 0) {
			animation_timer -= 1;
			if(animation_timer == 0){
				if(particleSystem != null){
					particleSystem.Stop();
				}
				
				var pool = Core.Base.CachedMonoSingleton<Core.Prefab.PrefabPoolManager>.instance.GetPool (gameObject);
				
				if(gameObject.particleSystem != null){
					gameObject.particleSystem.Stop();
				}
				
				if(pool != null ){
					pool.ReturnObject(gameObject);
				}else{
					Destroy(gameObject);
				}
				
				animation_timer = StartAnimationTimer;
			}
		}
	}
}
