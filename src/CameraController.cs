/*
 * Drives the main camera either by eased transitions to a point and zoom or by following a
 * transform, with transitions taking priority. The orthographic size is always the default size
 * divided by the zoom, and it is copied to the background camera each frame. The camera is pushed
 * up so its bottom edge never drops below a lower bound. Each entry point cancels the other mode,
 * and the immediate setters skip the completion event.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraController : MonoBehaviour 
{
	public delegate void CameraTansitionCompleteHandler();
    /// <summary>
    /// Raised when an eased transition ends; immediate moves and tracking never raise it.
    /// </summary>
    public static event CameraTansitionCompleteHandler onCameraTansitionComplete;

	private Camera backgroundCamera;
	private UISprite blackScreen;
	
	private float defaultOrthographicSize;
	
	private Dictionary<string, Vector3> standardPositions;
	
	private bool _isTransitioning;
	public bool isTransitioning
	{
		get{return _isTransitioning;}
	}
	
	private float transitionProgress;
	private float currentTransitionTime;
	private float transitionDuration;

	private Vector3 fromPosition;
	private float fromZoom;
	
	private Vector3 targetPosition;
	private float targetZoom;
	
	private float _currentZoom = 1;
	public float currentZoom
	{
		get{return _currentZoom;}
	}
	
	private float cameraLowerBound;
	
	private bool isTracking = false;
	private Transform transformToTrack;
	private bool easeTracking = false;
	
	 void Awake()
	{
		standardPositions = new Dictionary<string, Vector3>();
		// Narrow screens such as 4:3 (1.33) get size 7, bound -8 and a default position one unit
		// lower. Wider screens such as 16:9 (1.78) get size 6 and bound -6.
		if((float)Screen.width / (float)Screen.height < 1.4)
		{
			camera.orthographicSize = defaultOrthographicSize = 7;
			cameraLowerBound = -defaultOrthographicSize - 1;
			standardPositions.Add("default", transform.position - Vector3.up);
		}
		else
		{
			camera.orthographicSize = defaultOrthographicSize = 6;
			cameraLowerBound = -defaultOrthographicSize;
			standardPositions.Add("default", transform.position);
		}
	}
	
	void Start()
	{
		// The background camera is looked up as a child named "Background Camera" of this object.
		backgroundCamera = GameObject.Find(gameObject.name + "/Background Camera").GetComponent<Camera>();

		// Positions are offsets from the starting position, except "moon", which has fixed x and
		// y; unknown names used later throw KeyNotFoundException.
		standardPositions.Add("backstage", transform.position - Vector3.right * 25);
		standardPositions.Add("highwire", transform.position + Vector3.up * 14.5f);
		standardPositions.Add("stageCenter", transform.position + Vector3.up * -3);
		standardPositions.Add("moon", new Vector3(-19.6747f, 4.235918f, transform.position.z));
	}
	
	public void Frame(Transform subject, double zoom, double time)
	{
		TransitionCamera(new Vector3(subject.position.x, subject.position.y, transform.position.z), (float)zoom, (float)time);
	}
	
	public void FrameImmediately(Transform subject, double zoom)
	{
		_isTransitioning = false;
		isTracking = false;
		transform.position = new Vector3(subject.position.x, subject.position.y, transform.position.z);
		_currentZoom = (float)zoom;
		camera.orthographicSize = defaultOrthographicSize / _currentZoom;
	}
	
	public void SetPositionAndZoom(string name, double zoom)
	{
		_isTransitioning = false;
		isTracking = false;
		transform.position = standardPositions[name];
		_currentZoom = (float)zoom;
		camera.orthographicSize = defaultOrthographicSize / _currentZoom;
	}
	
	public void GotoStandardPosition(string name, double time)
	{
		// Keeps the current zoom and changes only the position.
		TransitionCamera(standardPositions[name], currentZoom, (float)time);
	}
	
	public void GotoStandardPositionAndZoom(string name, double zoom, double time)
	{
		TransitionCamera(standardPositions[name], (float)zoom, (float)time);
	}
	
	private void TransitionCamera(Vector3 targetPosition, float targetZoom, float time)
	{
		_isTransitioning = true;
		isTracking = false;
		
		transitionProgress = 0;
		currentTransitionTime = 0;
		
		// Start values are taken from the camera's current state, so a transition begun
		// mid-transition continues from where the camera is.
		fromPosition = transform.position;
		fromZoom = currentZoom;
		
		this.targetPosition = targetPosition;
		this.targetZoom = targetZoom;
		transitionDuration = time;
	}

	public void TrackTransform(Transform transformToTrack)
	{
		isTracking = true;
		easeTracking = false;
		_isTransitioning = false;
		this.transformToTrack = transformToTrack;
	}
	
	public void TrackTransformEased(Transform transformToTrack)
	{
		isTracking = true;
		easeTracking = true;
		_isTransitioning = false;
		this.transformToTrack = transformToTrack;
	}
	
	void Update () 
	{
		if(_isTransitioning)
		{
			float precisionFactor = .0005f;
			// The end is checked before time is added, so the snap and event come one frame after
			// progress reaches about 1.
			if(transitionProgress >= 1 - precisionFactor)
			{
				Debug.Log("Transition ended");
				_isTransitioning = false;
				transform.position = targetPosition;
				_currentZoom = targetZoom;
				camera.orthographicSize = defaultOrthographicSize / _currentZoom;
				if(onCameraTansitionComplete != null)
					onCameraTansitionComplete();
			}
			else
			{
				currentTransitionTime += Time.deltaTime;
				// A duration of 0 makes progress infinite, so p clamps to 1 and the camera jumps
				// to the target.
				transitionProgress = currentTransitionTime / transitionDuration;
				// Eases in and out; for a 2 s transition, at 0.5 s progress is 0.25 and p is
				// 0.15625.
				float p = Mathf.SmoothStep(0, 1, transitionProgress);
				transform.position = Vector3.Lerp(fromPosition, targetPosition, p);
				_currentZoom = Mathf.Lerp(fromZoom, targetZoom, p);
				camera.orthographicSize = defaultOrthographicSize / _currentZoom;
			}
		}
		else if(isTracking)
		{
			if(transformToTrack == null)
			{
				isTracking = false;
			}
			else if(easeTracking)
			{
				// Closes 5% of the remaining gap each frame, so the rate depends on frame rate.
				transform.position = Vector3.Lerp(transform.position, new Vector3(transformToTrack.position.x, transformToTrack.position.y, transform.position.z),.05f);
			}
			else
			{
				transform.position = new Vector3(transformToTrack.position.x, transformToTrack.position.y, transform.position.z);
			}
		}
		backgroundCamera.orthographicSize = camera.orthographicSize;
		
		// Example: at size 6 and bound -6, a camera at y -1 has its bottom at -7 and is moved up
		// 1; at zoom 0.5 (size 12), y must be at least 6.
		if(transform.position.y - camera.orthographicSize < cameraLowerBound)
		{
			transform.position += Vector3.up * (cameraLowerBound - (transform.position.y - camera.orthographicSize));  
		}
	}
}
