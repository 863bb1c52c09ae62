// Stand-in for Rewired's InputMapper, ControllerPollingInfo and ElementAssignmentConflictInfo (input library not available here): listens for the next element that goes down, maps it, reports conflicts, times out.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public struct ControllerPollingInfo
	{
		internal Controller controller;
		internal ElementType elementType;
		internal int elementId;
		internal KeyCode key;
		internal AxisRange axisPole;   // axes: the half that was pushed

		internal ControllerPollingInfo(Controller controller, ElementType elementType, int elementId, KeyCode key, AxisRange axisPole)
		{
			this.controller = controller;
			this.elementType = elementType;
			this.elementId = elementId;
			this.key = key;
			this.axisPole = axisPole;
		}

		public ControllerType controllerType { get { return controller.type; } }
		public KeyCode keyboardKey { get { return key; } }
	}

	public class ElementAssignmentConflictInfo
	{
		public ActionElementMap elementMap { get; private set; }

		internal ElementAssignmentConflictInfo(ActionElementMap elementMap)
		{
			this.elementMap = elementMap;
		}
	}

	public class InputMapper
	{
		public enum ConflictResponse { Replace, Add }

		public class Options
		{
			public float timeout = 5f;
			/// <summary>
			/// In this stub, Poll never reads ignoreMouseXAxis or ignoreMouseYAxis, and no mouse
			/// controller exists. In Rewired, these options keep mouse movement from being mapped.
			/// </summary>
			public bool ignoreMouseXAxis;
			public bool ignoreMouseYAxis;
			public bool checkForConflicts = true;
			public Func<ControllerPollingInfo, bool> isElementAllowedCallback;
		}

		public class Context
		{
			public int actionId { get; set; }
			public ControllerMap controllerMap { get; set; }
			public AxisRange actionRange { get; set; }
			public ActionElementMap actionElementMapToReplace { get; set; }
		}

		public class InputMappedEventData { }

		public class ConflictFoundEventData
		{
			public IList<ElementAssignmentConflictInfo> conflicts { get; internal set; }
			public Action<ConflictResponse> responseCallback { get; internal set; }
		}

		public class TimedOutEventData { }

		public class StoppedEventData { }

		enum State { Idle, Listening, AwaitingResponse }

		static InputMapper defaultMapper = new InputMapper();

		public static InputMapper Default { get { return defaultMapper; } }

		public Options options { get; private set; }

		public event Action<InputMappedEventData> InputMappedEvent;
		public event Action<ConflictFoundEventData> ConflictFoundEvent;
		public event Action<TimedOutEventData> TimedOutEvent;
		public event Action<StoppedEventData> StoppedEvent;

		State state = State.Idle;
		Context context;
		double elapsed;   // unscaled seconds listened (menus may run with timeScale 0)
		int session;   // a conflict's response is honoured only for the session that raised it

		InputMapper()
		{
			options = new Options();
		}

		internal static void ResetDefault()
		{
			defaultMapper = new InputMapper();
		}

		public bool Start(Context context)
		{
			if (context == null || context.controllerMap == null || InputAction.Get(context.actionId) == null)
				return false;
			this.context = context;
			elapsed = 0.0;
			session++;
			state = State.Listening;
			return true;
		}

		public void Stop()
		{
			if (state == State.Idle)
				return;
			state = State.Idle;
			context = null;
			Action<StoppedEventData> ev = StoppedEvent;
			if (ev != null)
				ReInput.Safe(() => ev(new StoppedEventData()));
		}

		public void RemoveAllEventListeners()
		{
			InputMappedEvent = null;
			ConflictFoundEvent = null;
			TimedOutEvent = null;
			StoppedEvent = null;
		}

		// Each frame, after the controllers latched
		internal void Poll()
		{
			if (state != State.Listening)
				return;
			Controller controller = context.controllerMap.controller;
			foreach (ControllerPollingInfo info in controller.NewElements())
			{
				if (options.isElementAllowedCallback != null && !options.isElementAllowedCallback(info))
					continue;
				Found(info);
				return;
			}
			elapsed += EngineLoop.StepSeconds;
			if (elapsed >= options.timeout - 0.0001)
			{
				state = State.Idle;
				context = null;
				Action<TimedOutEventData> ev = TimedOutEvent;
				if (ev != null)
					ReInput.Safe(() => ev(new TimedOutEventData()));
			}
		}

		void Found(ControllerPollingInfo info)
		{
			InputAction action = InputAction.Get(context.actionId);
			AxisRange contribution = action.isAxis ? context.actionRange : AxisRange.Positive;
			ElementMapData data;
			if (info.elementType == ElementType.Axis)
				data = ElementMapData.Axis(context.actionId, info.elementId, info.axisPole, contribution);
			else if (info.controller is Keyboard)
				data = ElementMapData.Key(context.actionId, info.key, contribution);
			else
				data = ElementMapData.Button(context.actionId, info.elementId, contribution);

			ControllerMap map = context.controllerMap;
			ActionElementMap toReplace = context.actionElementMapToReplace;
			List<ActionElementMap> conflicting = new List<ActionElementMap>();
			List<ActionElementMap> duplicates = new List<ActionElementMap>();
			foreach (ActionElementMap aem in map.elementMaps)
			{
				if (aem == toReplace || !aem.data.SameElement(data))
					continue;
				if (aem.actionId == data.actionId && aem.data.contribution == data.contribution)
					duplicates.Add(aem);   // already drives this action: not a conflict, just dropped
				else
					conflicting.Add(aem);
			}

			if (conflicting.Count == 0 || !options.checkForConflicts)
			{
				Assign(map, data, toReplace, duplicates);
				return;
			}

			state = State.AwaitingResponse;
			int mySession = session;
			List<ElementAssignmentConflictInfo> infos = new List<ElementAssignmentConflictInfo>();
			foreach (ActionElementMap aem in conflicting)
				infos.Add(new ElementAssignmentConflictInfo(aem));
			ConflictFoundEventData ev = new ConflictFoundEventData();
			ev.conflicts = infos.AsReadOnly();
			ev.responseCallback = delegate (ConflictResponse response) {
				if (state != State.AwaitingResponse || session != mySession)
					return;
				if (response == ConflictResponse.Replace)
					duplicates.AddRange(conflicting);
				Assign(map, data, toReplace, duplicates);
			};
			Action<ConflictFoundEventData> handlers = ConflictFoundEvent;
			if (handlers != null)
				ReInput.Safe(() => handlers(ev));
		}

		// Maps the element (in the replaced entry's place, if any) and ends the session
		void Assign(ControllerMap map, ElementMapData data, ActionElementMap toReplace, List<ActionElementMap> remove)
		{
			foreach (ActionElementMap aem in remove)
				map.elementMaps.Remove(aem);
			ActionElementMap created = new ActionElementMap(map.controller, data);
			int index = toReplace == null ? -1 : map.elementMaps.IndexOf(toReplace);
			if (index >= 0)
				map.elementMaps[index] = created;
			else
				map.elementMaps.Add(created);

			state = State.Idle;
			context = null;
			Action<InputMappedEventData> ev = InputMappedEvent;
			if (ev != null)
				ReInput.Safe(() => ev(new InputMappedEventData()));
		}
	}
}
