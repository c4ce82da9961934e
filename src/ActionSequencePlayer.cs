using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Plays an action sequence: the &lt;action&gt; elements of the document's first element, in order.
/// An action calls @method on the instance of @class that LevelDirector finds, or, with @subject, on
/// that subject's component of class @class; its &lt;arg&gt; children are prepared by LevelDirector.
/// An action may then wait (@wait): a number of seconds, or the name of an event (onSequenceComplete,
/// onCameraTansitionComplete, onActorTalkComplete, onNoAirborneBunnies), joined before the call.
/// The actions from @cutscene="begin" to @cutscene="end" are a cut-scene: a skip jumps to its end.
/// A stopped level ends the run without raising onActionSequenceComplete.
/// </summary>
public class ActionSequencePlayer {

	public event Action onActionSequenceComplete;

	private LevelDirector levelDirector;

	private bool inCutscene;
	private bool skipping;
	private bool stopped;
	// The event the current action waits for; null once it is raised.
	private string awaitedEvent;

	public ActionSequencePlayer(LevelDirector levelDirector) {
		this.levelDirector = levelDirector;
	}

	public IEnumerator Run(XMLNode root) {

		LevelDirector.onSkipCutscene += OnSkipCutscene;
		LevelDirector.onStopLevel += OnStopLevel;
		SpawnDirector.onSequenceComplete += OnSequenceComplete;
		CameraController.onCameraTansitionComplete += OnCameraTansitionComplete;
		GamemodeManager.onActorTalkComplete += OnActorTalkComplete;
		LevelDirector.onNoAirborneBunnies += OnNoAirborneBunnies;

		foreach (XMLNode action in root.GetNodeList("root>0>action")) {
			if (stopped) {
				break;
			}

			string cutscene = action.GetValue("@cutscene");
			if (cutscene == "begin") {
				inCutscene = true;
			} else if (cutscene == "end") {
				inCutscene = skipping = false;
			}
			if (skipping) {
				continue;
			}

			string wait = action.GetValue("@wait");
			float seconds = 0;
			bool waitSeconds = wait != null && float.TryParse(wait, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
			awaitedEvent = waitSeconds ? null : wait;

			if (action.GetValue("@method") != null) {
				Invoke(action);
			}

			// Scaled time, so a frozen instruction holds the sequence too.
			float endTime = Time.time + seconds;
			while (waitSeconds && Time.time < endTime && !skipping && !stopped) {
				yield return null;
			}
			while (awaitedEvent != null && !skipping && !stopped) {
				yield return null;
			}
			awaitedEvent = null;
		}

		LevelDirector.onSkipCutscene -= OnSkipCutscene;
		LevelDirector.onStopLevel -= OnStopLevel;
		SpawnDirector.onSequenceComplete -= OnSequenceComplete;
		CameraController.onCameraTansitionComplete -= OnCameraTansitionComplete;
		GamemodeManager.onActorTalkComplete -= OnActorTalkComplete;
		LevelDirector.onNoAirborneBunnies -= OnNoAirborneBunnies;

		if (!stopped && onActionSequenceComplete != null) {
			onActionSequenceComplete();
		}
	}

	private void Invoke(XMLNode action) {

		string className = action.GetValue("@class");
		string subjectName = action.GetValue("@subject");
		string methodName = action.GetValue("@method");

		object target;
		if (subjectName == null) {
			Object instance = null;
			levelDirector.GetInstanceOfClass(ref instance, className);
			target = instance;
		} else {
			// Subjects pooled or destroyed since they were spawned compare equal to null.
			Transform subject = levelDirector.subjects.Where(item => item != null && item.name == subjectName).FirstOrDefault();
			target = subject.GetComponent(Type.GetType(className));
		}

		XMLNodeList args = action.GetNodeList("arg");
		object[] prepedArgs = new object[args.length];
		Type[] argTypes = new Type[args.length];
		levelDirector.PrepareArgs(args, ref prepedArgs, ref argTypes);

		MethodInfo method = target.GetType().GetMethod(methodName, argTypes);
		if (method == null) {
			Debug.LogError("no method " + methodName + "(" + string.Join(", ", argTypes.Select(type => type.Name).ToArray()) + ") on " + className);
			return;
		}
		method.Invoke(target, prepedArgs);
	}

	private void OnSkipCutscene() {
		if (inCutscene) {
			skipping = true;
		}
	}

	private void OnStopLevel() {
		stopped = true;
	}

	private void OnSequenceComplete() {
		EventRaised("onSequenceComplete");
	}

	private void OnCameraTansitionComplete() {
		EventRaised("onCameraTansitionComplete");
	}

	private void OnActorTalkComplete(Actor actor) {
		EventRaised("onActorTalkComplete");
	}

	private void OnNoAirborneBunnies() {
		EventRaised("onNoAirborneBunnies");
	}

	private void EventRaised(string eventName) {
		if (awaitedEvent == eventName) {
			awaitedEvent = null;
		}
	}
}
