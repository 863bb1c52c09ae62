// Stand-in for UnityEngine's coroutine types (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate) and the scheduler that resumes them on the EngineLoop's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;      // set when started by name (StopCoroutine(string) finds it)
		internal bool done;
		internal Coroutines.Wait wait;
		internal int frame;          // frame from which it may resume (see Coroutines.Ready)
		internal double until;        // WaitForSeconds: scaled time to reach
		internal Coroutine() { }
	}

	internal static class Coroutines {
		internal enum Wait { Frame, Seconds, FixedUpdate, EndOfFrame }
		internal static List<Coroutine> all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method) {
			if (routine == null) return null;
			if (!owner.go.Live || !owner.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, method = method };
			all.Add(co);
			Advance(co);
			return co;
		}

		// Runs the routine to its next yield and records what it waits for.
		static void Advance(Coroutine co) {
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e.ToString());
				more = false;
			}
			if (!more) { co.done = true; return; }
			object y = co.routine.Current;
			int f = EngineLoop.FrameCount;
			// Any other yielded value, a nested Coroutine included, waits just one frame here,
			// unlike Unity, which waits for a yielded Coroutine to finish.
			co.wait = Wait.Frame; co.frame = f + 1;
			if (y is WaitForSeconds) {
				co.wait = Wait.Seconds; co.until = Time.now + ((WaitForSeconds)y).seconds;
			} else if (y is WaitForFixedUpdate) {
				co.wait = Wait.FixedUpdate; co.frame = EngineLoop.phase < EngineLoop.Phase.AfterFixed ? f : f + 1;
			} else if (y is WaitForEndOfFrame) {
				co.wait = Wait.EndOfFrame; co.frame = EngineLoop.phase < EngineLoop.Phase.EndOfFrame ? f : f + 1;
			}
		}

		static bool Ready(Coroutine co, Wait pass) {
			int f = EngineLoop.FrameCount;
			switch (co.wait) {
				case Wait.Frame: return pass == Wait.Frame && f >= co.frame;
				case Wait.Seconds: return pass == Wait.Frame && f >= co.frame && Time.Reached(co.until);
				case Wait.FixedUpdate: return pass == Wait.FixedUpdate && f >= co.frame;
				case Wait.EndOfFrame: return pass == Wait.EndOfFrame && f >= co.frame;
			}
			return false;
		}

		// One pass: pass = Frame (after Update), FixedUpdate or EndOfFrame.
		internal static void Run(Wait pass) {
			foreach (Coroutine co in all.ToArray()) {
				if (co.done) continue;
				if (!co.owner.go.Live || !co.owner.go.activeInHierarchy || co.owner.destroyed) { co.done = true; continue; }
				if (Ready(co, pass)) Advance(co);
			}
			all.RemoveAll(c => c.done);
		}

		internal static void Stop(MonoBehaviour owner, string method) {
			foreach (Coroutine co in all) if (co.owner == (object)owner && co.method == method) co.done = true;
		}

		internal static void StopAll(MonoBehaviour owner) {
			foreach (Coroutine co in all) if (co.owner == (object)owner) co.done = true;
		}
	}
}
