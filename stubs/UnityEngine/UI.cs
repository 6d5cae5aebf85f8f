// Stand-in for the Unity engine's UI (UnityEngine.UI, CanvasGroup, Canvas), UnityEvents, pointer events,
// scene management and analytics: the members the game's scripts call. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Canvas : Behaviour { }
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { }
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public Sprite sprite; }
	public class Selectable : MonoBehaviour { public bool interactable = true; }
	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		protected List<Delegate> listeners = new List<Delegate>();
		internal UnityEventBase Copy()
		{
			var copy = (UnityEventBase)MemberwiseClone();
			copy.listeners = listeners.ToList();
			return copy;
		}
		public void RemoveAllListeners() { listeners.Clear(); }
		protected void Fire(params object[] args)
		{
			foreach (Delegate d in listeners.ToList()) d.DynamicInvoke(args);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { Fire(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0) { Fire(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }
	public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
	public class PointerEventData : BaseEventData { public PointerEventData(EventSystem eventSystem) : base(eventSystem) { } }
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// SceneManager has no members in this stub, while Unity's loads, unloads and queries scenes.
	/// </summary>
	public static class SceneManager { }
}

namespace UnityEngine.Analytics
{
	public enum Gender { Male, Female, Unknown }
	public enum AnalyticsResult { Ok, NotInitialized }

	/// <summary>No analytics service here: events are logged.</summary>
	public static class Analytics
	{
		public static AnalyticsResult SetUserGender(Gender gender) { return Send("gender " + gender); }
		public static AnalyticsResult SetUserBirthYear(int year) { return Send("birth year " + year); }
		public static AnalyticsResult Transaction(string productId, decimal amount, string currency) { return Send("transaction " + productId + " " + amount + " " + currency); }
		public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
		{
			return Send(name + " " + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)));
		}
		/// <summary>
		/// Every call only logs a line and returns Ok; Unity's Analytics sends the event to its
		/// service and can return other results, such as NotInitialized.
		/// </summary>
		static AnalyticsResult Send(string what) { Debug.Log("Analytics: " + what); return AnalyticsResult.Ok; }
	}
}
