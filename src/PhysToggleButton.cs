/*
 * Physical push button on a SpringJoint. It watches its own local Y to detect presses, flips
 * active and pushes the new value to the PhysJumper, PhysHidden or PhysMovingPlatform on
 * controlObject. OneClick acts on the first press only and MultiClick toggles on every press.
 * TimerClick switches on and turns itself off after timer seconds.
 */
using UnityEngine;

public class PhysToggleButton : MonoBehaviour {

	public enum ToggleType
	{
		OneClick,
		MultiClick,
		TimerClick
	};

	[Header("Тип кнопки")]
	public ToggleType ButtonType;
	[Header("Вкл/выкл")]
	public bool active = false;
	[NotNull, Header("Объект для управления")]
	public GameObject controlObject;

	[Header("Таймер")]
	public float timer = 5;
	float deltatimer = 0;
	bool timerGate = false;

	private SpringJoint sj;
	private bool checkDw, checkUp;
	private int numClick;
	int IDcontrolObject; // 1-jumper, 2-hiden

	// Use this for initialization
	void Start () {
		
		sj = GetComponent<SpringJoint>();

		if (active)
		{
			// The spring's minDistance follows the on state: 0.2 while on, 0 while off.
			sj.minDistance = 0.2f;
		}
		else
		{
			sj.minDistance = 0;
		}

		switch (ButtonType) {
		case ToggleType.OneClick:
			// OneClick and TimerClick always start off, whatever the inspector says. The
			// controlled object is not notified here, so it keeps its own initial state.
			active = false;
			break;
		case ToggleType.TimerClick:
			active = false;
			break;
		}

		// The checks run in this order, so an object carrying several of these components is
		// driven through the first one found; 3 means PhysMovingPlatform.
		if (controlObject.GetComponent<PhysJumper> () != null) {
			IDcontrolObject = 1;
		} else if (controlObject.GetComponent<PhysHidden> () != null) {
			IDcontrolObject = 2;
		} else if (controlObject.GetComponent<PhysMovingPlatform>()!=null) {
			IDcontrolObject = 3;
		}
        else {
			Debug.LogError ("Не найден объект управления для кнопки! - "+transform.parent.name);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		switch (ButtonType) {
		case ToggleType.OneClick:
			// numClick counts both on and off presses; once it reaches 1, a OneClick button stops
			// reacting.
			if (numClick < 1) {
				TapButton ();
			}
			break;
		case ToggleType.MultiClick:
			TapButton ();
			break;
		case ToggleType.TimerClick:
			TapButton (true);
			break;
		}
	}

	void TapButton(bool useTimer = false)
	{
		if (timerGate == true)
		{
			// When the countdown ends, the spring distance is released and the body woken so it
			// moves back, then the off state is sent.
			deltatimer -= Time.deltaTime;
			if (deltatimer <= 0)
			{
				timerGate = false;
				sj.minDistance = 0;
				sj.GetComponent<Rigidbody> ().WakeUp ();
				active = false;
				SendActivity ();
			}
		}

		if (checkDw == false && checkUp == false)
		{
		    if (active == false)
		    {
		        // Switching on needs the button pushed to -0.65 or lower; switching off needs it a
		        // little deeper, to -0.7.
		        if (transform.localPosition.y <= -0.65f)
		        {
		            sj.minDistance = 0.2f;
                    active = true;
                    SendActivity();
		            checkDw = true;
		            numClick++;

		            if (useTimer)
		            {
		                deltatimer = timer;
		                timerGate = true;
		            }
		        }
		    }
		    else
		    {
		        // In timer mode, presses while the button is on are ignored and only the countdown
		        // turns it off.
		        if(useTimer) return;
		        if (transform.localPosition.y <= -0.7f)
		        {
		            sj.minDistance = 0;
                    active = false;
                    SendActivity();
		            checkUp = true;
		            numClick++;
		        }
		    }
		}

		// Latches block another toggle until the button rises past a release height: -0.64 after
		// switching on, -0.44 after switching off. This keeps one held press from being counted
		// twice.
		if (checkDw)
		{
		    if (transform.localPosition.y >= -0.64f)
		    {
		        checkDw = false;
		    }
		}

	    if (checkUp)
		{
		    if (transform.localPosition.y >= -0.44f)
		    {
		        checkUp = false;
		    }
		}

	}

	void SendActivity()
	{
		switch (IDcontrolObject) {
		case 0:
			Debug.LogError ("Не найден объект управления для кнопки! - " + transform.parent.name);
			break;
		case 1:
			controlObject.GetComponent<PhysJumper> ().active = active;
			break;
		case 2:
			controlObject.GetComponent<PhysHidden> ().active = active;
			break;
		case 3:
			controlObject.GetComponent<PhysMovingPlatform> ().active = active;
			break;
		}
	}
}
