/*
 * Queues speech for a character: each Say method turns its input into strings and starts the Talk
 * coroutine. Talk waits until any current speech ends, then plays a talk animation and shows each
 * line in the HUD speech bubble for a time based on its length. It then restores idle and notifies
 * the GameController object. While enabled, the actor stops talking whenever LevelDirector raises
 * its silence event.
 */
using UnityEngine;
using System.Collections;

public class Actor : MonoBehaviour
{
	public Transform speechPoint;
	
	private CharacterAnimator animator;
	private GameObject gameController;
	
	private float speechTimer;
	private float speechDuration;
	private Vector2 speechSize;
	
	private bool _isTalking = false;
	public bool isTalking { get { return _isTalking; } }
	
	#region Event
	
	void OnEnable ()
	{
		LevelDirector.onSilenceAllSubjects += StopTalking;
	}
	
	void OnDisable ()
	{
		LevelDirector.onSilenceAllSubjects -= StopTalking;
	}
	
	#endregion
	
	void Start()
	{
		animator = GetComponent<CharacterAnimator>();
		// Talk sends its completion message to this object, so a GameController-tagged object must
		// exist before any speech finishes.
		gameController = GameObject.FindGameObjectWithTag("GameController");
		if(speechPoint == null) speechPoint = transform.FindChild("speechPoint");
	}
	
	public void Hide(bool hiddenState)
	{
		Renderer[] cmps = gameObject.GetComponentsInChildren<Renderer>();
		if(cmps != null)
		{
			foreach(Renderer cmp in cmps)
			{
				cmp.enabled = !hiddenState;
			}
		}
	}
	
	#region Speaking

	public void SayLine(string line) { StartCoroutine(Talk(new string[] {line}, "talk")); }
	
	public void SayLines(object[] lines) { SayLines(lines, "talk"); }
	
	public void SayLines(object[] lines, string animationModifier)
	{
		StartCoroutine(Talk(System.Array.ConvertAll(lines, delegate(object element) { return element.ToString(); } ), animationModifier));
	}
	
	public void SayRandomLine(object[] lines)
	{
		// The array must be non-empty, and the chosen element must be a string, because it is cast
		// directly.
		SayLine((string)lines[Random.Range(0, lines.Length)]);
	}
	
	private IEnumerator Talk(string[] lines, string animationName)
	{
		// wait for other speech to finish
		while(_isTalking) yield return null;
		
		// play talk animation
		if(animator != null)
		{
			animator.PlayAnimation(animationName);
		}
		
		_isTalking = true;
		for(int i=0; i < lines.Length; i++)
		{
			// show line
			speechDuration = 1 + lines[i].Length/15;
			// Seconds per line are 1 plus the character count divided by 15 using integer
			// division, so a 40-character line shows for 3 seconds. The bubble sits at the speech
			// point projected to the screen, or at the actor's own position if there is no speech
			// point.
			HUD.instance.SetSpeechBubble(Camera.main.WorldToScreenPoint(speechPoint == null ? transform.position : speechPoint.position), lines[i]);
			
			// wait
			yield return new WaitForSeconds(speechDuration);
		}
		HUD.instance.HideSpeechBubble();
		
		// play idle animation
		if(animator != null && animator.currentAnimation == "talk")
		{
			animator.PlayAnimation("idle");
		}
		
		// report back
		gameController.SendMessage("ActorTalkComplete", this);
		
		// end
		_isTalking = false;
	}
	
	public void StopTalking()
	{
		if(_isTalking)
		{
			Debug.Log(name+" was forced to stop talking");
			_isTalking = false;
			
			// This also cancels any Talk calls still waiting their turn, and interrupted speech
			// sends no ActorTalkComplete message.
			StopAllCoroutines();
			HUD.instance.HideSpeechBubble();
			if(animator != null) animator.PlayAnimation("idle");
		}
	}
	
	#endregion
}
