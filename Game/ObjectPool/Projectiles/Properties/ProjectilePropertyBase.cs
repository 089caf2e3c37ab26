/*
 * Base for components that add behaviour to a ProjectileBase on the same object: Start subscribes
 * the virtual handlers to the projectile's events, and subclasses override only those they need.
 * Info builds its text lazily through SetPropertyInfo.
 */
using UnityEngine;

namespace ObjectPool.Projectiles.Properties
{
	[RequireComponent(typeof(ProjectileBase))]
	public class ProjectilePropertyBase : MonoBehaviour
	{
		protected string InfoString = "";
		protected ProjectileBase BaseClass;

		public string Info
		{
			get
			{
				// An empty string counts as not yet built, so a property whose SetPropertyInfo
				// leaves it empty rebuilds it on every read.
				if (InfoString == "")
				{
					SetPropertyInfo();
				}
				return InfoString;
			}
		}

		protected void Start()
		{
			BaseClass = gameObject.GetComponent<ProjectileBase>();
			BaseClass.Initialization += InitializationEventHandler;
			BaseClass.LifeTimeEnded += LifeTimeEndedEventHandler;
			BaseClass.LifepointsDepleted += LifepointsDepletedEventHandler;
			BaseClass.ObjectHit += ObjectHitEventHandler;
			BaseClass.SelfDestructed += SelfDestructEventHandler;
		}

		protected virtual void SetPropertyInfo()
		{
			InfoString = "";
		}

		protected virtual void InitializationEventHandler(InitializeEventArgs e) { }
		protected virtual void LifeTimeEndedEventHandler(LifetimeEndedEventArgs e) { }
		protected virtual void LifepointsDepletedEventHandler(ILevelObject sender, LifePointsDepletedEventArgs e) { }
		protected virtual void ObjectHitEventHandler(ObjectHitEventArgs e) { }
		protected virtual void SelfDestructEventHandler(SelfDestructEventArgs e) { }
	}
}
