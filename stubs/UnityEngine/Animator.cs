// Stand-in for UnityEngine's Animator (engine not available here): no state machine; it keeps the state
// name last played and its speed. A state that the host gave a length (MediaAssets.AddState) plays for that
// length on scaled time x speed and sends its animation events (function names) to the GameObject as it
// passes their times, as Unity's AnimationEvents do; then it stays on its last frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Animator : Behaviour {
		[Serializable]
		internal struct StateInfo {
			public string name;
			public float length;
		}

		[Serializable]
		internal struct EventInfo {
			public string state;
			public float time;
			public string function;
		}

		[SerializeField] private float m_Speed = 1f;
		[SerializeField] internal List<StateInfo> states = new List<StateInfo>();
		[SerializeField] internal List<EventInfo> events = new List<EventInfo>();

		internal string stateName;
		private float stateLength = -1f;
		private float position;
		private int nextEvent;

		public float speed {
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		public void Play(string stateName) {
			this.stateName = stateName;
			stateLength = -1f;
			position = 0f;
			nextEvent = 0;
			foreach (StateInfo s in states)
				if (s.name == stateName) stateLength = s.length;
		}

		// Back to the default state: forgets the state played.
		public void Rebind() {
			stateName = null;
			stateLength = -1f;
		}

		private void Update() {
			if (stateName == null || stateLength < 0f || position > stateLength) return;
			position += Time.deltaTime * m_Speed;
			// The state's events in time order, each sent once when the playing position reaches it.
			List<EventInfo> due = events.FindAll(e => e.state == stateName);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			string playing = stateName;
			while (nextEvent < due.Count && due[nextEvent].time <= position + MediaAssets.Epsilon && playing == stateName) {
				string function = due[nextEvent].function;
				nextEvent++;
				gameObject.SendMessage(function, SendMessageOptions.DontRequireReceiver);
			}
		}

		internal void AddState(string name, float length, (float time, string function)[] stateEvents) {
			states.RemoveAll(s => s.name == name);
			states.Add(new StateInfo { name = name, length = length });
			events.RemoveAll(e => e.state == name);
			foreach (var e in stateEvents) events.Add(new EventInfo { state = name, time = e.time, function = e.function });
		}
	}
}
