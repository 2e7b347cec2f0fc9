using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a monster model's clips by ClipName on its legacy Animation. Each clip carries the name of
/// its ClipName value (the combat clips therefore carry their MonsterSkill names).
/// currentPlayingAnimationName is the clip playing now. A clip that plays once reads ClipName.None
/// as soon as it has ended; a looping clip keeps its name until another clip replaces it.
/// A training clip (HurtTraining, AvoidTraining, FaintStartTraining) plays the plain clip and reads
/// as it, then plays its "Con" clip once and then reads None.
/// </summary>
public class CustomAnimation : MonoBehaviour {

	/// <summary>
	/// Clips that loop: standing, walking, running, the battle stance and the lying and fainted poses.
	/// </summary>
	static readonly ClipName[] loopClips = { ClipName.Idle, ClipName.WalkSlow, ClipName.RunForward, ClipName.RunBackward,
		ClipName.Lay, ClipName.BattleStance, ClipName.Faint };

	private Animation anim;
	private ClipName requestedClip = ClipName.None;
	private ClipName playingClip = ClipName.None;
	private ClipName nextClip = ClipName.None;
	private float animationSpeed = 1f;

	public ClipName currentPlayingAnimationName {
		get {
			CheckClipEnd();
			return playingClip;
		}
	}

	void Awake () {
		anim = GetComponent<Animation>();
		if (anim == null) {
			anim = GetComponentInChildren<Animation>();
		}
	}

	void Update () {
		CheckClipEnd();
	}

	/// <summary>
	/// Fades to the clip. Asking again for the clip that is still playing changes nothing, so callers
	/// may call this every frame; a clip that has ended starts over.
	/// </summary>
	public void CrossFade (ClipName clipName) {
		if (clipName == requestedClip && currentPlayingAnimationName != ClipName.None) {
			return;
		}
		StartClip(clipName, true);
	}

	/// <summary>
	/// Starts the clip at once from its beginning.
	/// </summary>
	public void Play (ClipName clipName) {
		StartClip(clipName, false);
	}

	public void Stop () {
		if (anim != null) {
			anim.Stop();
		}
		requestedClip = ClipName.None;
		playingClip = ClipName.None;
		nextClip = ClipName.None;
	}

	/// <summary>
	/// Speed of the clip playing now and of every clip started after it, until set again.
	/// </summary>
	public void SetAnimationSpeed (float speed) {
		animationSpeed = speed;
		if (anim != null && playingClip != ClipName.None) {
			AnimationState state = anim[playingClip.ToString()];
			if (state != null) {
				state.speed = speed;
			}
		}
	}

	/// <summary>
	/// For display models: one frame later, once the caller has placed the model, the clip starts at
	/// a random point of its length, so models shown side by side do not move in step.
	/// </summary>
	public IEnumerator SetStartPose (ClipName clipName) {
		yield return null;
		if (this == null) {
			yield break;
		}
		Play(clipName);
		if (anim != null) {
			AnimationState state = anim[clipName.ToString()];
			if (state != null) {
				state.time = Random.Range(0f, state.length);
			}
		}
	}

	void StartClip (ClipName clipName, bool isFade) {
		requestedClip = clipName;
		nextClip = ClipName.None;
		switch (clipName) {
		case ClipName.HurtTraining:
			nextClip = ClipName.HurtTrainingCon;
			clipName = ClipName.Hurt;
			break;
		case ClipName.AvoidTraining:
			nextClip = ClipName.AvoidTrainingCon;
			clipName = ClipName.Avoid;
			break;
		case ClipName.FaintStartTraining:
			nextClip = ClipName.FaintStartTrainingCon;
			clipName = ClipName.FaintStart;
			break;
		}
		PlayClip(clipName, isFade);
	}

	void PlayClip (ClipName clipName, bool isFade) {
		playingClip = clipName;
		if (clipName == ClipName.None || anim == null) {
			return;
		}
		string clip = clipName.ToString();
		if (isFade) {
			anim.CrossFade(clip);
		}
		else {
			anim.Play(clip);
		}
		AnimationState state = anim[clip];
		if (state != null) {
			state.wrapMode = IsLoopClip(clipName) ? WrapMode.Loop : WrapMode.Once;
			state.speed = animationSpeed;
			state.time = 0f;
		}
	}

	/// <summary>
	/// A clip that plays once has ended when the Animation no longer plays it; the training clips
	/// then go on to their "Con" clip.
	/// </summary>
	void CheckClipEnd () {
		if (playingClip == ClipName.None || IsLoopClip(playingClip)) {
			return;
		}
		if (anim != null && anim.IsPlaying(playingClip.ToString())) {
			return;
		}
		if (nextClip != ClipName.None) {
			ClipName clipName = nextClip;
			nextClip = ClipName.None;
			PlayClip(clipName, true);
		}
		else {
			playingClip = ClipName.None;
		}
	}

	static bool IsLoopClip (ClipName clipName) {
		return System.Array.IndexOf(loopClips, clipName) >= 0;
	}
}
