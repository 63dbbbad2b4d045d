// Stand-in for the IceEngine notification framework: a facade that hands numbered notifications to the
// mediators interested in them, and the shown/hidden screen bases BaseUI and BasePopupUI.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IceEngine.Interfaces
{
	public interface INotification
	{
		int Name { get; }
		object Body { get; }
	}
}

namespace IceEngine.Patterns
{
	using IceEngine.Interfaces;

	public class Notification : INotification
	{
		public int Name { get; private set; }
		public object Body { get; private set; }

		public Notification(int name, object body)
		{
			Name = name;
			Body = body;
		}
	}

	public abstract class Mediator
	{
		public virtual string MediatorName { get { return GetType().Name; } }

		public virtual void OnRegister() { }
		public abstract IList<int> ListNotificationInterests();
		public abstract void HandleNotification(INotification notification);

		public void SendNotification(int name, object body = null)
		{
			Facade.Instance.SendNotification(name, body);
		}
	}

	public class Facade
	{
		public static Facade Instance { get; } = new Facade();

		private List<Mediator> mediators = new List<Mediator>();
		private Dictionary<Mediator, IList<int>> interests = new Dictionary<Mediator, IList<int>>();

		/// <summary>Interests are registered before OnRegister runs; a mediator of the same name is replaced.</summary>
		public void RegisterMediator(Mediator mediator)
		{
			RemoveMediator(mediator.MediatorName);
			mediators.Add(mediator);
			interests[mediator] = mediator.ListNotificationInterests();
			mediator.OnRegister();
		}

		public void RemoveMediator(string mediatorName)
		{
			Mediator found = mediators.Find(m => m.MediatorName == mediatorName);
			if (null == found) return;
			mediators.Remove(found);
			interests.Remove(found);
		}

		public void SendNotification(int name, object body = null)
		{
			Notification n = new Notification(name, body);
			foreach (Mediator m in mediators.ToArray())
			{
				if (interests.ContainsKey(m) && interests[m].Contains(name)) m.HandleNotification(n);
			}
		}
	}

	public class BaseUI : MonoBehaviour
	{
		private Action hideEvent;

		public virtual void show(Action hideEvent = null)
		{
			this.hideEvent = hideEvent;
			gameObject.SetActive(true);
		}

		public virtual void hide()
		{
			gameObject.SetActive(false);
			Action e = hideEvent;
			hideEvent = null;
			if (null != e) e();
		}
	}

	/// <summary>Counts the popups that are shown; one destroyed with its scene no longer counts.</summary>
	public class BasePopupUI : BaseUI
	{
		private static List<BasePopupUI> shown = new List<BasePopupUI>();

		public static bool hasPopupShow()
		{
			shown.RemoveAll(p => null == p);
			return shown.Count > 0;
		}

		public override void show(Action hideEvent = null)
		{
			base.show(hideEvent);
			if (!shown.Contains(this)) shown.Add(this);
		}

		public override void hide()
		{
			shown.Remove(this);
			base.hide();
		}
	}
}
