/*
 * Gives each subclass a static instance set in Awake; persistent ones keep the first instance
 * across scene loads and destroy later copies, others let the latest Awake overwrite it.
 */
using UnityEngine;

public class Singleton<Instance>: MonoBehaviour where Instance : Singleton<Instance> {
	public static Instance instance;
	public bool isPersistant;
	public virtual void Awake ()
	{
		if (isPersistant)
		{
			if(!instance)
			{
				instance = this as Instance;
			}
			else
				DestroyObject(gameObject);
			DontDestroyOnLoad(gameObject);
		}
		else
			instance = this as Instance;
	}
}
