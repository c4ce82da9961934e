/*
 * Runs the in-game heads-up display as one static instance. It covers counters, a star success
 * bar, a five-icon capacity meter, timed chapter and Ready/Go text, tutorial prompts, a bobbing
 * arrow and a speech bubble. Show and Hide play mode-specific enter and exit animations and switch
 * the pause button, and the hidden flag stops repeat plays. The Ready/Go coroutine polls the
 * chapter text flag, so if it is started during the chapter text it plays afterwards. SetStarMarks
 * places the stars and resets the won count that UpdateSuccessBar advances.
 */
using System.Collections;
using UnityEngine;

public class HUD : MonoBehaviour
{
    #region Inspector Vars
    public UIPanel panel;
    public Collider pauseButtonCollider;

    public UIFilledSprite successBarFill;
    public UISprite[] successBarStars;
    /// <summary>
    /// Count of stars lit since the last SetStarMarks. UpdateSuccessBar only lights a star whose
    /// index is not below it.
    /// </summary>
    private int starsWon;

    public Transform capacityMeter;

    public UILabel leftCounter;
    public UILabel safeCounter;
    public UILabel livesCounter;
    public UILabel scoreCounter;

    public UILabel chapterLevelText;
    public UILabel landLabel;
    public UILabel tutorialLabel;

    public Transform tapHereMarker;

    public Transform arrowTransform;
    public Transform speechBubbleTransform;
    public UILabel speechLabel;
    #endregion

    #region Constants
    private const float chapterLevelText_fadeInOutDuration = 0.25f;
    private const float chapterLevelText_stayDuration = 0.75f;
    #endregion
    #region Static Vars
    public static HUD instance;
    #endregion

    #region Private Vars
	/// <summary>
	/// Starts true, so the first Show plays the enter animation.
	/// </summary>
	private bool hidden = true;

    /// <summary>
    /// Fill ratios at which each star lights, from bottom to top. SetStarMarks replaces them.
    /// </summary>
    private float[] ratios = new float[] { 0.75f, 0.85f, 1.0f };

    private UISprite[] capacityMeterIcons;

    private bool inReadyGoRoutine = false;

    private bool inChapterLevelTextRoutine = false;

    private Vector3 arrowStartPosition;
    private float arrowMoveDistance = 10f;

    private int bubbleSpriteYOffset = 40;
    public UISlicedSprite speechBubbleSprite;

    private int speechLabelYOffset = 80;

    private float xOffset;
    #endregion

    #region Unity Callbacks
    private void Awake()
    {
        HUD.instance = this;

        // Expects five children of the capacity meter named "Icon 1" to "Icon 5".
        // UpdateCapacityMeter lights them in that order.
        this.capacityMeterIcons = new UISprite[5];
        
        for (int i = 0; i < 5; i++)
        {
            this.capacityMeterIcons[i] = this.capacityMeter.FindChild("Icon " + (i + 1)).GetComponent<UISprite>();
        }
    }
    #endregion

    #region Public Methods
	public void Show()
	{
        this.pauseEnabled = true;
        this.panel.enabled = true;
		if(this.hidden)
		{
			if(GamemodeManager.currentGamemode == Gamemode.arcadeMode)
			{
				this.animation.Play("EnterHudArcade");
			}
			else if(GamemodeManager.currentGamemode == Gamemode.campaignMode)
			{
				this.animation.Play("EnterHudStory");
			}
			this.hidden = false;
		}
	}
	
	public void Hide()
	{
        this.pauseEnabled = false;
		// Stays 0 if the HUD was already hidden or the mode is neither arcade nor campaign, so the
		// panel is turned off without waiting for an outro.
		float outroLength = 0.0f;
        if (!this.hidden)
        {
        	if(GamemodeManager.currentGamemode == Gamemode.arcadeMode)
			{
				this.animation.Play("ExitHudArcade");
                outroLength = this.animation["ExitHudArcade"].length;
			}
			else if(GamemodeManager.currentGamemode == Gamemode.campaignMode)
			{
				this.animation.Play("ExitHudStory");
                outroLength = this.animation["ExitHudStory"].length;
			}
			this.hidden = true;
        }

        // hide arrow since animation might be on wait
		this.arrowTransform.gameObject.active = false;
		this.tapHereMarker.gameObject.SetActiveRecursively(false);



		// The panel is disabled only after the exit animation's length, so the outro stays visible
		// while it plays.
		this.DoAfterSeconds(outroLength, () =>
		{
			this.panel.enabled = false;
		}, true);
	}
	#endregion

	#region Properties
	public bool pauseEnabled
	{
		get
		{
			return this.pauseButtonCollider.enabled;
		}
		set
		{
			if(this.pauseButtonCollider.enabled != value)
			{
				this.pauseButtonCollider.enabled = value;
			}
		}
	}
	#endregion

    #region Public Methods
    public void SetStarMarks(float ratio1, float ratio2, float ratio3)
    {
        // Each star sits above the fill's local position by the fill's y scale times its ratio.
        // With a y scale of 200 and ratio 0.85, it sits 170 units up.
        this.ratios = new float[]{ratio1, ratio2, ratio3};
        for (int i = 0; i < 3; i++)
        {
            this.successBarStars[i].transform.localPosition = this.successBarFill.transform.localPosition
                + Vector3.up * this.successBarFill.transform.localScale.y * this.ratios[i];
        }

        // turn off all the stars!
        this.starsWon = 0;
        for (int i = 0; i < this.successBarStars.Length; i++)
        {
            this.successBarStars[i].spriteName = "hud_" + (i + 1) + "_star_off";
        }
    }

    public void UpdateSuccessBar(float ratio)
    {
        this.successBarFill.fillAmount = ratio;

        for (int i = 0; i < this.successBarStars.Length; i++)
        {
            // Scanned from the bottom star up with starsWon as a guard, so each star lights once
            // and only in order; a fill that jumps past several marks lights them all in one call.
            if (ratio >= this.ratios[i] && this.starsWon <= i)
            {
                this.starsWon++;
                this.successBarStars[i].spriteName = "hud_" + (i + 1) + "_star_on";
            }
        }
    }

	public void UpdateCapacityMeter(int current)
    {
        int count = 0;
        foreach (UISprite icon in this.capacityMeterIcons)
        {
            // Icons with an index below current use the on sprite. Current 3 lights icons 1 to 3
            // and leaves 4 and 5 off; zero or less turns all off, and five or more turns all on.
            icon.spriteName = (count < current) ? "hud_capacity_on" : "hud_capacity_off";
            count++;
        }
    }

    public void UpdateLeftCounter(int numLeft)
    {
        this.leftCounter.text = string.Empty + numLeft;
    }

    public void UpdateSafeCounter(int numSafe)
    {
        this.safeCounter.text = string.Empty + numSafe;
    }
	
	public void UpdateLivesCounter(int numLives)
    {
        this.livesCounter.text = string.Empty + numLives;
    }
	
	public void UpdateScoreCounter(int score)
    {
        this.scoreCounter.text = string.Empty + score;
    }

    public void ShowReadyGo()
    {
        if (this.inReadyGoRoutine)
        {
            // StopCoroutine by name only halts a coroutine started with that same name, so both
            // calls use the string form. Restarting replays Ready/Go from the beginning.
            this.StopCoroutine("ReadyGoRoutine");
        }
        this.StartCoroutine("ReadyGoRoutine");
    }

    public bool isInReadyGoRoutine
    {
        get
        {
            return this.inReadyGoRoutine;
        }
    }

    private IEnumerator ReadyGoRoutine()
    {
        this.inReadyGoRoutine = true;

        while(this.inChapterLevelTextRoutine)
        {
            // wait for chapter level text routine to finish
            yield return null;
        }

        // The panel is re-enabled because Hide may have turned it off. Alpha is forced to 1
        // because the chapter text fade ends at zero or below.
        this.chapterLevelText.enabled = this.panel.enabled = true;
        this.chapterLevelText.alpha = 1;

        // show ready -> go and nullify
        this.chapterLevelText.text = "Ready";
        yield return new WaitForSeconds(0.5f);
        this.chapterLevelText.text = "Go!";
        yield return new WaitForSeconds(0.5f);

        this.chapterLevelText.text = string.Empty;
        // Clearing the flag last keeps isInReadyGoRoutine true for the whole Ready and Go
        // sequence.
        this.chapterLevelText.enabled = this.inReadyGoRoutine = false;
    }

    public void ShowChapterLevelText(int chapterNumber, int levelNumber)
    {
        // The text is set before the restart, so a call made during a running fade swaps the text
        // and fades in again from transparent.
        this.chapterLevelText.text = "Chapter " + chapterNumber + "\nLevel " + levelNumber;
        if (this.inChapterLevelTextRoutine)
        {
            this.StopCoroutine("ShowChapterLevelTextRoutine");
        }
        this.StartCoroutine("ShowChapterLevelTextRoutine");
    }

    public bool isInChapterLevelTextRoutine
    {
        get
        {
            return this.inChapterLevelTextRoutine;
        }
    }

    private IEnumerator ShowChapterLevelTextRoutine()
    {
        this.inChapterLevelTextRoutine = this.panel.enabled = this.chapterLevelText.enabled = true;

        float t = 0;

        while (t < 1)
        {
            // Time.deltaTime follows the time scale, so the fade slows in bullet time and stalls
            // while paused. At normal speed it fades in over 0.25 s, holds for 0.75 s and fades
            // out over 0.25 s.
            t += Time.deltaTime / HUD.chapterLevelText_fadeInOutDuration;
            this.chapterLevelText.alpha = t;
            yield return null;
        }

        yield return new WaitForSeconds(HUD.chapterLevelText_stayDuration);

        while(t > 0)
        {
            t -= Time.deltaTime / HUD.chapterLevelText_fadeInOutDuration;
            this.chapterLevelText.alpha = t;
            yield return null;
        }

        this.chapterLevelText.enabled = this.inChapterLevelTextRoutine = false;
    }

    public void ShowLandText()
    {
        this.landLabel.enabled = true;
    }

    public void HideLandText()
    {
        this.landLabel.enabled = false;
    }

    public void ShowTutorialLabel()
    {
        this.tutorialLabel.gameObject.active = true;
    }

    public void HideTutorialLabel()
    {
        this.tutorialLabel.gameObject.active = false;
    }

    public void DisplayTapHereMarker(Vector2 screenPosition)
    {
        this.tapHereMarker.localPosition = screenPosition;
        this.tapHereMarker.gameObject.SetActiveRecursively(true);
    }

    public void ClearTapHereMarker()
    {
        this.tapHereMarker.gameObject.SetActiveRecursively(false);
    }

    public void PlaceArrow(double xPercent, double yPercent, double angle)
    {
        // The arguments are fractions of the screen size: 0.5 and 0.25 on an 800 by 480 screen
        // give (400, 120). That point is also kept as the centre of the bob.
        this.arrowTransform.localPosition = this.arrowStartPosition = new Vector3((float)(Screen.width * xPercent), (float)(Screen.height * yPercent));
        this.arrowTransform.eulerAngles = new Vector3(0, 0, (float)angle);
        this.arrowTransform.gameObject.active = true;

        // The coroutine loops until RemoveArrow or Hide deactivates the arrow object.
        this.StartCoroutine(this.AnimateArrowWhilstActive());
    }

    public void RemoveArrow()
    {
        this.arrowTransform.gameObject.active = false;
    }
    
    private IEnumerator AnimateArrowWhilstActive()
    {
        while(this.arrowTransform.gameObject.active)
        {
            // The arrow moves up to 10 units either way along its own up axis, one cycle about
            // every 1.57 s. Real time keeps it moving when the time scale is zero.
            this.arrowTransform.localPosition = this.arrowStartPosition + this.arrowTransform.up * Mathf.Sin(Mathf.Repeat(Time.realtimeSinceStartup * 4.0f, Mathf.PI * 2)) * this.arrowMoveDistance;

            yield return null;
        }
    }

    public void SetSpeechBubble(Vector2 screenPosition, string text)
    {
        this.speechBubbleTransform.localPosition = screenPosition;

        this.speechLabel.text = text;
        // Bubble size is the label's text size in its local scale, plus 40 by 70 of padding.
        this.speechBubbleSprite.transform.localScale =  (Vector3)Vector2.Scale(this.speechLabel.relativeSize, this.speechLabel.transform.localScale) + new Vector3(40, 70);
        float speechBubbleWidth =  this.speechBubbleSprite.transform.localScale.x;

        this.xOffset = 0;
        // These steps pull the bubble back on screen, treating local x as pixels from the left
        // edge. At x 780 with width 100 on an 800-wide screen, the right edge overflows by 30 and
        // xOffset becomes -30; at x 20, the left edge is at -30 and xOffset becomes +30.
        this.xOffset -=  Mathf.Max(0, this.speechBubbleTransform.transform.localPosition.x + Mathf.Floor(speechBubbleWidth/2) - Screen.width);
        this.xOffset -= Mathf.Min(0,this.speechBubbleTransform.transform.localPosition.x - Mathf.Floor(speechBubbleWidth/2) );
        Debug.Log("speech bubble xOffset = " + this.xOffset);
        this.speechBubbleSprite.transform.localPosition = new Vector3(this.xOffset, this.bubbleSpriteYOffset);
        // The label gets the same x shift as the bubble sprite, so the text stays inside it.
        this.speechLabel.transform.localPosition = new Vector3(this.xOffset, this.speechLabelYOffset, -10);
        this.speechBubbleTransform.gameObject.SetActiveRecursively(true);
    }

    public void HideSpeechBubble()
    {
        this.speechBubbleTransform.gameObject.SetActiveRecursively(false);
    }
    #endregion

}
