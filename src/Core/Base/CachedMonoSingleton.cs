/*
 * Keeps one live component for each subclass type T. The instance getter returns the cached
 * m_Inst, or else adopts a T found in the scene, or else creates one on a new GameObject under a
 * shared "Singleton" object. Awake and the getter both go through Initialize, which keeps the
 * first instance, calls OnInitialize once and destroys any later copy. OnDestroy and
 * OnApplicationQuit clear the cache only for that cached instance.
 */
namespace Core.Base
{
		using UnityEngine;
		using System;
		using Core;

		public abstract class CachedMonoSingleton<T> : CachedMonoBehaviour where T : CachedMonoSingleton<T>
		{
				private static T m_Inst = default(T);
				
				protected CachedMonoSingleton()
				{
				}
				
				public static T instance {
						get {
								if (m_Inst != null)
										return m_Inst;
								Type type = typeof(T);
								T mono = (T)FindObjectOfType (type);
								if (mono == null) {
										// Adding T here runs its Awake at once, which stores it in
										// m_Inst, so the Initialize call below finds the same
										// instance and does nothing.
										var handle = new GameObject (type.ToString (), type);
										GameObject parent = GameObject.Find ("Singleton");
										if (parent == null) {
												parent = new GameObject ("Singleton");
										}
										handle.transform.SetParent (parent.transform);
										mono = handle.GetComponent<T> ();
										if (mono != null) {
												Initialize (mono);
										}
								} else {
										Initialize (mono);
								}
								return m_Inst;
						}
				}
				public static T Instance {
						get { return instance; }
				}
				private static void Initialize (T instance)
				{
						if (m_Inst == null) {
								m_Inst = instance;
								m_Inst.OnInitialize ();
						} else if (m_Inst != instance) {
								DestroyImmediate (instance.gameObject);
						}
				}
				
				private static void Destoryed (T instance)
				{
						if (m_Inst == instance) {
								((CachedMonoSingleton<T>)m_Inst).OnFinalize ();
								m_Inst = default(T);
						}
				}
				
				protected virtual void OnInitialize ()
				{
				}
				
				protected virtual void OnFinalize ()
				{
				}
				
				private void Awake ()
				{
						Initialize (this as T);
				}
				private void OnDestroy ()
				{
						Destoryed (this as T);
				}
				private void OnApplicationQuit ()
				{
						Destoryed (this as T);
				}
		}
}
