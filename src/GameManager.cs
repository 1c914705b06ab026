using UnityEngine;

/// <summary>
/// The shared game state: one instance for the whole run, so currentLevel carries from level to level
/// across scene loads.
/// </summary>
public class GameManager
{
	public static readonly GameManager Instance = new GameManager();

	public int currentLevel, selectedMode, LevelThreshold, PlayerHealth, NumOfEnemiesHit, currentCamera, numBoxes;
	public bool pauseStatus, gameoverStatus, countingStatus, startTimer, isGameStart, isAttackPos, isTouristKilled, isTargetAnimStop;

	/// <summary>
	/// Pulses target: it grows by zoomInPercent of its size over zoomInTime, then shrinks by zoomOutPercent
	/// of that first size over zoomOutTime.
	/// </summary>
	public void ZoomInOutModifier(GameObject target, float zoomInTime, float zoomInPercent, float zoomOutTime, float zoomOutPercent)
	{
		Vector3 size = target.transform.localScale;
		Vector3 zoomed = size + size * (zoomInPercent / 100f);
		iTween.ScaleTo(target, iTween.Hash("scale", zoomed, "time", zoomInTime));
		iTween.ScaleTo(target, iTween.Hash("scale", zoomed - size * (zoomOutPercent / 100f), "time", zoomOutTime, "delay", zoomInTime));
	}
}
