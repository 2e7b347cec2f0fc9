using UnityEngine;

/// <summary>
/// The battle's pause panel. BattleManager.OnPauseButtonClick keeps the running time scale in
/// nowTimeScale, stops time and shows the panel; giving up or resuming puts the time scale back.
/// </summary>
public class AnimatePausePanel : MonoBehaviour {

	public float nowTimeScale = 1f;

	public static AnimatePausePanel Instance;

	void Awake () {
		Instance = this;
	}

	void Start () {
		// The panel is set up while shown and hidden right after, so Instance exists before the
		// first pause.
		NGUITools.SetActiveSelf(BattleManager.Instance.pausePanelUI, false);
	}

	public void OnResumeButtonClick () {
		NGUITools.SetActiveSelf(BattleManager.Instance.pausePanelUI, false);
		Time.timeScale = nowTimeScale;
	}
}
