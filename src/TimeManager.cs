using UnityEngine;
using System.Collections;

/// <summary>
/// Single scene instance that owns Time.timeScale, fixedDeltaTime and audio pitch, for pausing and
/// bullet time.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager instance;

    public delegate void OnBulletTimeCompleteHandler();
    /// <summary>
    /// Raised only when a bullet time ramp finishes fully; a restarted or reset bullet time does
    /// not raise it.
    /// </summary>
    public static event OnBulletTimeCompleteHandler OnBulletTimeComplete;

    private float _defaultTimeScale = 1;
    public float defaultTimeScale
    {
        get
        {
            return this._defaultTimeScale;
        }
        set
        {
            // Scales the physics step with time, e.g. a start step of 0.02 and value 0.5 give
            // 0.01, so physics stays smooth in slow motion.
            this._defaultTimeScale = value;
            Time.timeScale = value;

            // should probably revert these back to original values when done
            TimeManager.defaultFixedDeltaTime = this.fixedTimeStepOnStart * value;
            Time.fixedDeltaTime = TimeManager.defaultFixedDeltaTime;
            
            // Audio pitch follows time scale, so slow motion also lowers sound.
            AudioRoot.instance.sfxSource.pitch = Time.timeScale;
            AudioRoot.instance.musicSource.pitch = Time.timeScale;
        }
    }

    private bool _gamePaused = false;
    public bool gamePaused
    {
        get
        {
            return this._gamePaused;
        }
        set
        {
			// Setting true pauses both time and audio; setting false resumes audio with Play,
			// which restarts sources that were stopped rather than paused.
			Debug.Log("TimeManger.gamePaused = " + value);
			
            // bail if there is no change
            if(value == this._gamePaused) return;

            // cache new value
            this._gamePaused = value;

            // do whatever needs to happen based on new value
            if (this._gamePaused)
            {
                // cache time scale before we mess with hit!
                this.timeScaleOnPause = Time.timeScale;

                // disable time
                Time.timeScale = 0;

                // pause sounds
                AudioRoot.instance.sfxSource.Pause();
                AudioRoot.instance.musicSource.Pause();
            }
            else
            {
                // restore to last time scale
                Time.timeScale = this.timeScaleOnPause;

                // play sounds that were playing before we paused
                AudioRoot.instance.sfxSource.Play();
                AudioRoot.instance.musicSource.Play();
            }
        }
    }
	
    /// <summary>
    /// Shares the paused flag with gamePaused but leaves audio running, so the two setters must be
    /// paired when pausing and resuming.
    /// </summary>
    public bool gamePausedWithMusic
    {
        get
        {
            return this._gamePaused;
        }
        set
        {
			Debug.Log("TimeManger.gamePaused = " + value);
			
            // bail if there is no change
            if(value == this._gamePaused)
				return;

            // cache new value
            this._gamePaused = value;

            // do whatever needs to happen based on new value
            if (this._gamePaused)
            {
                // cache time scale before we mess with hit!
                this.timeScaleOnPause = Time.timeScale;

                // disable time
                Time.timeScale = 0;

            }
            else
            {
                // restore to last time scale
                Time.timeScale = this.timeScaleOnPause;
            }
        }
    }
    private float fixedTimeStepOnStart;
    public static float defaultFixedDeltaTime;

    private float bulletTimeScale;
    /// <summary>
    /// Holds the scale in effect at pause, bullet time included, so resuming restores the slow
    /// motion too.
    /// </summary>
    private float timeScaleOnPause;

    private bool _isInBulletTime = false;
    private float bulletTimeRamp;
    private float rampRate = 2.0f;

    #region Unity Callbacks
    private void Awake()
    {
        TimeManager.instance = this;
        // Read before defaultTimeScale is set below, because that setter derives the fixed step
        // from it.
        this.fixedTimeStepOnStart = Time.fixedDeltaTime;
        this.bulletTimeScale = 0.25f;
        // Needs AudioRoot.instance already set, since the setter writes audio pitch.
        this.defaultTimeScale = 1;
    }
    #endregion

    /// <summary>
    /// Stops any running ramp first so it cannot overwrite the restored scale of 1.
    /// </summary>
    public void Reset()
    {
        Debug.Log("TimeManger.Reset");
        this.StopAllCoroutines();

        this.defaultTimeScale = 1;
        this.SetTimeScale(1);

        this.isInBulletTime = false;
        this.bulletTimeRamp = 0;
    }

    public bool isInBulletTime
    {
        get
        {
            return this._isInBulletTime;
        }
        private set
        {
            this._isInBulletTime = value;
        }
    }
    public void DoBulletTime(float bulletTimeDuration)
    {
        // A new call restarts the coroutine; bulletTimeRamp is not reset, so the ramp continues
        // from its current value instead of jumping.
        if(this.isInBulletTime)
        {
            this.StopCoroutine("BulletTime");
        }
        // Started by name so it can be stopped by name above.
        this.StartCoroutine("BulletTime", bulletTimeDuration);
    }

    private IEnumerator BulletTime(float bulletTimeDuration)
    {
        this.isInBulletTime = true;

        float previousTimeSinceStartup = Time.realtimeSinceStartup;
        float realDeltaTime;

        // ramp up time slowdown
        while(this.bulletTimeRamp < 1)
        {
            // halt the coroutine during pauses, so time dependent actions are delayed
            while (this._gamePaused)
            {
                yield return null;
                previousTimeSinceStartup = Time.realtimeSinceStartup;
            }

            // Real time is used because Time.deltaTime shrinks as the time scale drops, which
            // would slow the ramp itself.
            realDeltaTime = Time.realtimeSinceStartup - previousTimeSinceStartup;
            previousTimeSinceStartup = Time.realtimeSinceStartup;

            // With rampRate 2, a full ramp from normal to slow takes about half a real second.
            this.bulletTimeRamp += realDeltaTime * this.rampRate;
            this.UpdateTimeScaleRamp(this.bulletTimeRamp);
            yield return null;
        }

        // force to max bullet time
        this.UpdateTimeScaleRamp(this.bulletTimeRamp);

        // sustain a while
        yield return new WaitForSeconds(bulletTimeDuration);

        // ramp back to original time
        previousTimeSinceStartup = Time.realtimeSinceStartup;
        while(this.bulletTimeRamp > 0)
        {
            // pause coroutine during pauses, so time related actions are delayed
            while (this._gamePaused)
            {
                yield return null;
                previousTimeSinceStartup = Time.realtimeSinceStartup;
            }

            realDeltaTime = Time.realtimeSinceStartup - previousTimeSinceStartup;
            previousTimeSinceStartup = Time.realtimeSinceStartup;

            this.bulletTimeRamp -= realDeltaTime * this.rampRate;
            this.UpdateTimeScaleRamp(this.bulletTimeRamp);
            yield return null;
        }

        this.isInBulletTime = false;

        // raise bullet time complete event
        if (OnBulletTimeComplete != null)
        {
            OnBulletTimeComplete();
        }
    }

    /// <summary>
    /// Does not take into accounf bullet time. To be safe, only call when game is unpaused.
    /// </summary>
    /// <param name="scale"></param>
    public void SetTimeScale(float scale)
    {
        // store scale
        Time.timeScale = this.defaultTimeScale * scale;

        // Uses defaultFixedDeltaTime, which already includes defaultTimeScale, keeping the physics
        // step in proportion to time scale.
        Time.fixedDeltaTime = TimeManager.defaultFixedDeltaTime * scale;

        AudioRoot.instance.sfxSource.pitch = Time.timeScale;
        AudioRoot.instance.musicSource.pitch = Time.timeScale;
    }

    // ramps bullet time between current and max, according to given linear value t
    private void UpdateTimeScaleRamp(float t)
    {
        float smoothT = Mathf.SmoothStep(0, 1, t);
        // t of 0 gives scale 1 and t of 1 gives bulletTimeScale 0.25, with smooth easing at both
        // ends.
        this.SetTimeScale(Mathf.Lerp(1, this.bulletTimeScale, smoothT));
    }
}
