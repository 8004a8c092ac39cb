/*
 * Limits and plays positioned one-shot sounds. A counter rises by one per play and drains at five
 * per second in Update, and elapsed resets on each play. Non-important sounds need fewer than 30
 * counted and over 0.2 seconds since the last play. Every sound must be within 2000 units of the
 * game camera, and mute blocks all. Volume is scaled by camera zoom through a curve.
 */
using UnityEngine;
using Ice;

namespace Ice
{
public class GameSoundManager
{

	private static Curve zoomVolumeCurve;

	private float sounds;
	private float elapsed;
	private int maxSounds = 30;

	static GameSoundManager()
	{
		var curve = new Curve();
		curve.PreLoop = CurveLoopType.Constant;
		curve.PostLoop = CurveLoopType.Constant;
		zoomVolumeCurve = curve;

		// Key points: zoom 0.1 gives 0.1 of the volume, zoom 1 and 2 give full volume.
		zoomVolumeCurve.Keys.Add(new CurveKey(0.1f, 0.1f));
		zoomVolumeCurve.Keys.Add(new CurveKey(1.0f, 1.0f));
		zoomVolumeCurve.Keys.Add(new CurveKey(2.0f, 1.0f));
	}

	public void Initialize()
	{
	}



	public void Update(float dt)
	{
		// Example: after a burst pushes the counter to 30, 0.2 seconds later it is 29 and elapsed
		// exceeds 0.2, so the next sound may play.
		this.elapsed += dt;
		this.sounds -= dt * 5.0f;

		if (this.sounds < 0.0f)
			this.sounds = 0.0f;
	}

	public bool CanSoundBePlayed(Vector2 position, float volume, bool important) {

		if (IceCore.SaveManager.MuteSound)
			return false;

		if (important || (this.sounds < maxSounds && this.elapsed > 0.2f)) {
			var v = position - IceCore.Game.MyCamera.Position;

			float distance = 2000.0f;
			if (v.sqrMagnitude > distance*distance) {
				return false;
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// Skips the mute, rate and distance checks but still resets elapsed and adds to the counter.
	/// </summary>
	public void PlaySoundNoCheck(AudioClip sound, Vector2 position, float volume, bool important) {
		
		var source = AudioSourcePool.instance.GetNext();

		// Position/Pan
		var p = (Vector3)position;
		// Only x and y come from the sound; depth is taken from the main camera.
		p.z = Camera.main.transform.position.z;
		source.transform.position = p;

		this.elapsed = 0.0f;
		this.sounds += 1.0f;

		// Volume/Zoom
		source.volume = zoomVolumeCurve.Evaluate(IceCore.Game.MyCamera.Zoom) * volume;
		source.PlayOneShot(sound);
	}

	public void PlaySound(AudioClip sound, Vector2 position, float volume, bool important) {

		if (IceCore.SaveManager.MuteSound)
			return;

		if (important || (this.sounds < maxSounds && this.elapsed > 0.2f)) {
			var v = position - IceCore.Game.MyCamera.Position;

			float distance = 2000.0f;
			if (v.sqrMagnitude > distance*distance) {
				return;
			}

			var source = AudioSourcePool.instance.GetNext();

			

			// Position/Pan
			var p = (Vector3)position;
			p.z = Camera.main.transform.position.z;
			source.transform.position = p;

			this.elapsed = 0.0f;
			this.sounds += 1.0f; 

			// Volume/Zoom
			source.volume = zoomVolumeCurve.Evaluate(IceCore.Game.MyCamera.Zoom) * volume;
			source.PlayOneShot(sound);
		}
	}

	
}

}
