// Stand-in for the GoKit tween library: Go.to, GoTween with scale and float properties, ease
// types, onComplete, chains (one tween after another) and flows (tweens at given times). A hidden
// updater object ticks the playing tweens each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum GoEaseType { Linear, CubicOut }

public abstract class AbstractGoTween
{
	public void play() { Go.Add(this); }

	/// <summary>Moves the tween on by dt; true when it has finished.</summary>
	internal abstract bool Tick(float dt);
}

public class GoTweenConfig
{
	internal Vector3? scaleTo;
	internal readonly List<(string name, float end)> floats = new List<(string, float)>();
	internal GoEaseType ease = GoEaseType.Linear;
	internal Action<AbstractGoTween> completed;

	/// <summary>
	/// isRelative is ignored here, so the end value is always absolute, whereas GoKit treats a
	/// relative end value as an offset from the start value.
	/// </summary>
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { scaleTo = endValue; return this; }
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { floats.Add((propertyName, endValue)); return this; }
	public GoTweenConfig setEaseType(GoEaseType easeType) { ease = easeType; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { completed += onComplete; return this; }
}

public class GoTween : AbstractGoTween
{
	readonly object target;
	readonly float duration;
	readonly GoTweenConfig config;
	readonly Action<AbstractGoTween> onComplete;
	float elapsed;
	bool begun;
	Vector3 startScale;
	float[] startFloats;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		this.onComplete = onComplete;
	}

	PropertyInfo Property(string name) { return target.GetType().GetProperty(name); }

	internal override bool Tick(float dt)
	{
		if (target is UnityEngine.Object o && !o) return true;
		if (!begun)
		{
			begun = true;
			if (target is Transform t0) startScale = t0.localScale;
			startFloats = config.floats.Select(f => (float)Property(f.name).GetValue(target)).ToArray();
		}
		elapsed += dt;
		float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
		float eased = config.ease == GoEaseType.CubicOut ? 1 - (1 - t) * (1 - t) * (1 - t) : t;
		if (config.scaleTo.HasValue && target is Transform tr)
			tr.localScale = startScale + (config.scaleTo.Value - startScale) * eased;
		for (int i = 0; i != startFloats.Length; i++)
			Property(config.floats[i].name).SetValue(target, startFloats[i] + (config.floats[i].end - startFloats[i]) * eased);
		if (t < 1) return false;
		if (config.completed != null) config.completed(this);
		if (onComplete != null) onComplete(this);
		return true;
	}
}

public class GoTweenChain : AbstractGoTween
{
	readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	int current;

	public GoTweenChain append(AbstractGoTween tween)
	{
		Go.Remove(tween);
		tweens.Add(tween);
		return this;
	}

	internal override bool Tick(float dt)
	{
		while (current < tweens.Count && tweens[current].Tick(dt)) { current++; dt = 0; }
		return current >= tweens.Count;
	}
}

public class GoTweenFlow : AbstractGoTween
{
	readonly List<(float start, AbstractGoTween tween)> tweens = new List<(float, AbstractGoTween)>();
	readonly HashSet<AbstractGoTween> finished = new HashSet<AbstractGoTween>();
	float elapsed;

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		Go.Remove(tween);
		tweens.Add((startTime, tween));
		return this;
	}

	internal override bool Tick(float dt)
	{
		elapsed += dt;
		foreach ((float start, AbstractGoTween tween) e in tweens)
			if (!finished.Contains(e.tween) && e.start <= elapsed && e.tween.Tick(Math.Min(dt, elapsed - e.start))) finished.Add(e.tween);
		return finished.Count == tweens.Count;
	}
}

public static class Go
{
	static readonly List<AbstractGoTween> playing = new List<AbstractGoTween>();
	static GameObject updater;

	class Updater : MonoBehaviour
	{
		void Update()
		{
			foreach (AbstractGoTween t in playing.ToList())
				if (t.Tick(Time.deltaTime)) playing.Remove(t);
		}
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		tween.play();
		return tween;
	}

	internal static void Add(AbstractGoTween tween)
	{
		if (!updater)
		{
			playing.Clear();
			updater = new GameObject("GoKit updater");
			UnityEngine.Object.DontDestroyOnLoad(updater);
			updater.AddComponent<Updater>();
		}
		if (!playing.Contains(tween)) playing.Add(tween);
	}

	internal static void Remove(AbstractGoTween tween) { playing.Remove(tween); }
}
