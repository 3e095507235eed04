using System.Collections.Generic;
using UnityEngine;

namespace RALSALIO
{
	[RequireComponent (typeof(Rigidbody))]

	public class TerrainItem : MonoBehaviour
	{
		#region Members
		
		public const string SAVE_POINT_PARTICLE_SYSTEM_NAME = "M_3D_Savepoint_01";
		private static Dictionary<string, Transform> particleSystemsMap;
		private Rigidbody mRigidbody;
		public TerrainItemType itemType;
		private bool isHitConsumed = false;
		public static event System.Action<TerrainItem> OnTerrainItemHit;	
		#endregion
		
		#region Unity CallBacks
		private void Awake ()
		{
			mRigidbody = GetComponent<Rigidbody> ();
			// Every new TerrainItem replaces this shared cache, so loaded prefabs are kept only
			// until the next item wakes; lookups then reload from Resources.
			particleSystemsMap = new Dictionary<string, Transform> ();

			// only in case of Story Mode first save point will exists on each terrain item
			if (LevelController.Instance.CurrentMode == ModeType.StoryMode && itemType == LevelController.Instance.CurrentLevel.itemType) {

				// If item is acquared in this level then instantiate save point
				Transform particleSystem = GetParticleSystemByName (SAVE_POINT_PARTICLE_SYSTEM_NAME);
				// The effect is parented to this item, so it moves with it and is destroyed with
				// it.
				Transform savePointPS = Instantiate (particleSystem, this.transform);
				savePointPS.localScale = Vector3.one;
				savePointPS.localPosition = Vector3.zero;
				savePointPS.name = SAVE_POINT_PARTICLE_SYSTEM_NAME;
			}
		}
		#endregion

		public void OnHit ()
		{	
			// The hit is handled only once, and only if something listens to OnTerrainItemHit;
			// with no subscriber, hits are ignored and can still be handled later.
			if (OnTerrainItemHit != null && !isHitConsumed) {
				// call event
				OnTerrainItemHit (this);

				// This is set right after the event fires, so a listener that calls OnHit again
				// from inside the event would run the handler a second time.
				isHitConsumed = true;


				// deactivate particle system if not null
				Transform ps = this.transform.Find (SAVE_POINT_PARTICLE_SYSTEM_NAME);
				if (ps != null) {
					// deactivate particles
					ps.gameObject.SetActive (false);
				}

				// Play Sound effect related to terrain item
				PlaySoundEffect ();

				// Play particle system
				if (SettingsDialogue.getSavedVisualQuality() != Visual_Quality.UltraLow) {
					PlayParticleSystem () ;
				}

				// Activate Physics depending upon item type like if it is gas-can then explode it or it is moveAble vehicle and destroy it according its type
				if (itemType == TerrainItemType.GasCan || itemType == TerrainItemType.GasTank) {
					// Call explode on it to activate its trigger 
					if (SettingsDialogue.getSavedVisualQuality() != Visual_Quality.UltraLow) {
						// Explode reaches this object and its children only while the object is
						// still active, so it must run before the deactivation below.
						BroadcastMessage ("Explode");
					}
					// In order to avoid the explosion's death effect, we deactivate this game object when the gas item gets hit
					this.gameObject.SetActive(false);
				} else if (itemType == TerrainItemType.Truck || itemType == TerrainItemType.Car) {
					// in case the vehicle is moving along a spline, stop its movement
					if (this.GetComponent<SWS.splineMove> () != null) {
						GetComponent<SWS.splineMove> ().Stop ();
						GetComponent<SWS.splineMove> ().enabled = false;
					}
				}else if (itemType == TerrainItemType.Person) {
					// Let the person play the hit animation
					this.GetComponent<Person>().OnHitByDinosaur();
				} else if (itemType == TerrainItemType.Soldier) {
					// Let the person play the hit animation
					this.GetComponent<Enemy>().OnHitByDinosaur();
				}
	
				// destroy item
				float destroyTime = SettingsDialogue.getSavedVisualQuality() == Visual_Quality.UltraLow ? 2f : SettingsDialogue.getSavedVisualQuality() != Visual_Quality.Medium ? 5f : 10f;

				// destroy persons and soldiers faster
				if (itemType == TerrainItemType.Person || itemType == TerrainItemType.Soldier)
					destroyTime = 1f;

				Destroy (this.gameObject, destroyTime);
			}
		}

		private void PlayParticleSystem ()
		{
			string particleSystemName = null;
			// Item types with no mapping here show no effect.
			if (itemType == TerrainItemType.GasCan || itemType == TerrainItemType.GasTank)
				particleSystemName = "M_3D_FireMagic_03";
			else if (itemType == TerrainItemType.Hydrant)
				particleSystemName = "M_3D_WaterMagic_01";
			else if (itemType == TerrainItemType.PowerBox || itemType == TerrainItemType.PowerPole || itemType == TerrainItemType.StreetLight)
				particleSystemName = "M_3D_LightHit_01";
			else if (itemType == TerrainItemType.Person || itemType == TerrainItemType.Soldier)
				particleSystemName = "Blood Hit";

			// play any particle system if it not null
			if (particleSystemName != null) {
				Transform particleSystem = GetParticleSystemByName (particleSystemName);
				// The copy is not parented, so it keeps playing after this item is deactivated or
				// destroyed.
				Transform particleSystemCopy = Instantiate (particleSystem, this.transform.position, particleSystem.rotation);
				// destroy after 5 secs
				Destroy (particleSystemCopy.gameObject, 5f);
			}
		}

		private Transform GetParticleSystemByName (string particleSystemName)
		{
			Transform particleSystem = null;
			// A failed load caches null, and the Instantiate calls that receive it then throw.
			if (particleSystemsMap.ContainsKey (particleSystemName)) {
				particleSystem = particleSystemsMap [particleSystemName];
			} else {
				particleSystem = Resources.Load<Transform> ("ParticleSystems/" + particleSystemName);
				particleSystemsMap.Add (particleSystemName, particleSystem);
			}
			return particleSystem;
		}

		private void PlaySoundEffect ()
		{
			SoundController soundController = SoundController.Instance;
			AudioClip clip = null;
			if (itemType == TerrainItemType.GasCan || itemType == TerrainItemType.GasTank) {
				clip = soundController.clips.ExplosionClip;
			} else if (itemType == TerrainItemType.Truck || itemType == TerrainItemType.Car) {
				// Trucks and cars make a metal sound only when they have a spline mover.
				if (this.GetComponent<SWS.splineMove> () != null) {
					clip = soundController.clips.MetalHitClip1;
				}
			}

			// This chain runs after the one above, so any type it covers overrides an earlier
			// clip. TrashCan matches the first branch, so its ContainerHitClip branch below is
			// never reached.
			if (itemType == TerrainItemType.SignBoard || itemType == TerrainItemType.StreetLight || itemType == TerrainItemType.TrashCan) {
				clip = soundController.clips.MetalHitClip2;
			} else if (itemType == TerrainItemType.PowerPole || itemType == TerrainItemType.BillBoard || itemType == TerrainItemType.MetalFence) {
				clip = soundController.clips.MetalHitClip2;
			} else if (itemType == TerrainItemType.TrashCan || itemType == TerrainItemType.Container || itemType == TerrainItemType.Pipe || itemType == TerrainItemType.Grill) {
				clip = soundController.clips.ContainerHitClip;
			} else if (itemType == TerrainItemType.Hydrant) {
				clip = soundController.clips.WaterHitClip;
			} else if (itemType ==TerrainItemType.Mushrooms || itemType == TerrainItemType.Tire || itemType == TerrainItemType.WoodPallet) {
				clip = soundController.clips.CrushedClip;
			} else if (itemType == TerrainItemType.CargoPack || itemType == TerrainItemType.Box || itemType == TerrainItemType.GarbageCan) {
				clip = soundController.clips.BoxHitClip;
			} else if (itemType == TerrainItemType.BrickWall || itemType == TerrainItemType.Tree || itemType == TerrainItemType.RoadBarrier) {
				clip = soundController.clips.BrickWallHitClip;
			} else if (itemType == TerrainItemType.WoodFence || itemType == TerrainItemType.MailBox) {
				clip = soundController.clips.WallHitClip;
			} else if (itemType == TerrainItemType.Person) {
				clip = soundController.clips.ScreamSoundClip;
			}

			// Types with no clip, such as Soldier, play no sound.
			if (clip) {
				soundController.PlayFX (clip);
			}
		}
		 
		public void ActivatePhysics ()
		{
			// People never become dynamic bodies, and they never get the kinematic polling below.
			if (this.itemType != TerrainItemType.Person) {
				this.mRigidbody.isKinematic = false;
			}
		}

		public void DeactivatePhysics ()
		{
			if (this.itemType != TerrainItemType.Person) {
                // Cancelling first keeps repeated calls from stacking several polling loops.
                CancelInvoke("DeactivatePhysicsScheduler"); // it will avoid @#issue : when same Action get's fire multipole times
                // The rigidbody is checked about 30 times a second until it has nearly stopped.
                InvokeRepeating ("DeactivatePhysicsScheduler", 0f, 1f / 30f);
			}
		}

		private void DeactivatePhysicsScheduler ()
		{
			// Velocity magnitude is never negative, so only the < 0.5 limit takes effect.
			if (this.mRigidbody.velocity.magnitude >= 0.0f && this.mRigidbody.velocity.magnitude < 0.5f) {
				this.mRigidbody.isKinematic = true;
				CancelInvoke ("DeactivatePhysicsScheduler");
			}
		}
		
	}
}
