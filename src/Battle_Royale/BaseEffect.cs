/*
 * Pooled effect. On its first spawn it caches every ParticleSystem and AudioSource beneath it, and
 * on each spawn it restarts all of them. Despawn stops all of them and clears the particles, so a
 * reused instance starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle_Royale {
	
	public class BaseEffect : BaseObj {
		
		List<ParticleSystem> particles = new List<ParticleSystem>();
		List<AudioSource> audios = new List<AudioSource>();
		
		public override int PreSpawn {
			get {
				return 8;
			}
		}
		[SerializeField]
		float lifeTime = 5f;
		
		bool inited = false;
		
		protected override void OnSpawn () {
			if (!this.inited) {
				this.GetComponentsInChildren(this.particles);
				this.GetComponentsInChildren(this.audios);
				this.inited = true;
			}
			
			for (int i = 0; i < this.particles.Count; i++) {
				this.particles[i].Play(true);
			}
			for (int i = 0; i < this.audios.Count; i++) {
				this.audios[i].Play();
			}
			
			// With a lifeTime of zero or less no despawn is scheduled, and the effect keeps
			// running until something else despawns it.
			if (this.lifeTime > 0)
				Boot.WaitTime(this.lifeTime, () => { this.Despawn(); });
		}
		protected override void OnDespawn () {
			for (int i = 0; i < this.particles.Count; i++) {
				this.particles[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			}
			for (int i = 0; i < this.audios.Count; i++) {
                this.audios[i].Stop();
			}
			
		}
	}
}
