/*
 * Shows a frame rate. Each frame adds timeScale/deltaTime; after updateInterval seconds the sum is
 * divided by the frame count, written to the GUIText and reset. A running average of the interval
 * readings can be added to the text.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour 
{
	public float updateInterval = 0.5F;

	private float _accum = 0f;
	private int _frames = 0;
	private float _timeleft;
	public float FPS;

	private bool _justUpdated;
	/// <summary>
	/// Reading it returns true only once per update, so only the first reader sees each new
	/// reading.
	/// </summary>
	public bool JustUpdated
	{
		get 
		{
			if(_justUpdated)
			{
				_justUpdated = false;
				return true;
			}
			return false;
		}
	}

	int _updateCounter = 0;
	float _totalfps = 0f;
	public float averageFPS = 0f;
	public bool showAverage = false;

	public GUIText guiText;

	void Start()
	{
		guiText = GetComponent<GUIText>();
		 
		_timeleft = updateInterval;
		// Makes the text visibility follow the saved setting when it differs from whether this
		// object is active.
		if(guiText && SaveGameManager.fpsEnabled != gameObject.activeInHierarchy)
		{
			guiText.enabled = SaveGameManager.fpsEnabled;
		}
	}
	
	void Update()
	{
		_timeleft -= Time.deltaTime;
		// At timeScale 1 a 0.02 s frame adds 50; a frame with zero deltaTime adds 0 but still
		// counts toward the frame total.
		_accum += Time.deltaTime > 0f ? Time.timeScale / Time.deltaTime : 0f;
		++_frames;
 
		// Interval ended - update GUI text and start new interval
		if( _timeleft <= 0.0 )
		{
			FPS = (_accum / _frames);
			string format = System.String.Format("{0:F2} FPS",FPS);
			_timeleft = updateInterval;
			_accum = 0.0F;
			_frames = 0;

			_justUpdated = true;
 
			// Intervals that read 0 FPS are left out of the running average.
			if(showAverage && FPS != 0f)
			{
				format += " - ";
				_totalfps += FPS;
				_updateCounter++;
				averageFPS = _totalfps / _updateCounter;
				format += System.String.Format("{0:F2} Average",averageFPS);
			}

			if(guiText)
			{
				guiText.text = format;
			}
		}
	}
}
