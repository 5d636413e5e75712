/*
 * Drives a wheeled rigidbody from on-screen touch buttons. OnGUI raises the throttle and steering
 * values, and FixedUpdate decays them toward zero and turns them into torque, steering, braking,
 * tyre friction and automatic gear changes. Update places the wheel models, lays skid marks and
 * sets the shared slip value, which FixedUpdate uses to lower tyre stiffness. Driving runs only
 * while the stored preferences "disable" and "fail" are both zero; otherwise the car object is
 * destroyed.
 */
using UnityEngine;

[System.Serializable]
public class Wheels 
{
	public WheelCollider collider;
	public Transform wheelPref;
	public bool driveWheel;
	public bool steerWheel;
	public bool rearWheel;
	/// <summary>
	/// -1 means there is no earlier skid mark to join the next one to.
	/// </summary>
	public int lastSkidmark = -1;
	/// <summary>
	/// Spin angle of the wheel model in degrees, advanced each frame from collider rpm.
	/// </summary>
	public float rotationValue = 0;
}

[System.Serializable]
public class carMotor : MonoBehaviour
{
	public GUIStyle gplayButton;
	/// <summary>
	/// Throttle and steering, stepped by 0.1 per touch in OnGUI and moved 0.05 toward zero each
	/// physics step.
	/// </summary>
	public float vert = 0;
	public float hori = 0;
	public int activ =0;
	public bool fbuttonDown = false;
	public bool bbuttonDown = false;
	public bool lbuttonDown = false;
	public bool rbuttonDown = false;
	public Texture fButt;
	public Texture bButt;
	public Texture lButt;
	public Texture rButt;
	private Transform tr;
	public Vector3 origpos;
	public Wheels[] wheels;
	public float maxWheelAngle = 25;
	private float currentWheelAngle = 0;
	/// <summary>
	/// SmoothDamp state for the steering angle, not the car's speed.
	/// </summary>
	public float velocity = 0;
	
	public float power = 600;
	public float enginePower;
	public float maxPower = 1000;
	public float minPower = 600;
	public float breakPower = 1000;
	private float currentRPM = 0;
	public float[] gears;
	public int currentGear = 0;
	private int driveWheels;
	private Skidmarks skid;
	/// <summary>
	/// Set in Update from sideways slip; scales friction stiffness in FixedUpdate.
	/// </summary>
	private float slip = 1;
	public void Start () {
		origpos = gameObject.transform.position;
		skid = FindObjectOfType(typeof(Skidmarks)) as Skidmarks;
		tr = transform;
		int i;
		// Sets the local centre of mass to y -0.8, then z 0.2, reading it back between the two
		// writes.
		Vector3 center = rigidbody.centerOfMass;
		center.y = -0.8f;
		rigidbody.centerOfMass = center;
			center = rigidbody.centerOfMass;
		center.z = 0.2f;
		rigidbody.centerOfMass = center;
		// This count is the divisor that averages drive-wheel rpm for gear changes.
		for (i = 0; i<wheels.Length; i++)	if (wheels[i].driveWheel) driveWheels ++;
	}
	
	 public void FixedUpdate(){	
		if (hori<0) hori+=0.05f;
	if (hori>0) hori-=0.05f;
	if (vert>0) vert-=0.05f;
	if (vert<0) vert+=0.05f;
	// Engine pitch follows the gear; gears above 3 keep the previous pitch.
	if (currentGear ==0) audio.pitch = 0.75f;
	else if (currentGear ==1) audio.pitch = 0.8f;
	else if (currentGear ==2) audio.pitch = 0.9f;
	else if (currentGear ==3) audio.pitch = 1.075f;
	
	float v = vert;
	float h = hori;
	
	if (PlayerPrefs.GetInt("disable") == 0 && PlayerPrefs.GetInt("fail") == 0)
	{
		float vel = rigidbody.velocity.magnitude; 
		
		// The steering target shrinks with speed: with maxWheelAngle 25 at speed 40 it is 25-10 =
		// 15 degrees times h, and it reaches zero at speed 100.
		if (h!=0) currentWheelAngle = Mathf.SmoothDamp(currentWheelAngle, (maxWheelAngle - maxWheelAngle * vel/100 ) * h, ref velocity, 0.2f*Time.timeScale);
		else { 
			currentWheelAngle = Mathf.SmoothDamp(currentWheelAngle, 0, ref velocity, 0.1f*Time.timeScale);
			if (Mathf.Abs(currentWheelAngle) < 3) currentWheelAngle = 0;
			}
		
		currentRPM = 0;
		float velTemp = vel /100;
		int i;
		for (i = 0; i<wheels.Length; i++) 
		{
	
			if (wheels[i].driveWheel) {
				wheels[i].collider.motorTorque = power*gears[currentGear]*v;
				currentRPM += wheels[i].collider.rpm;
			}
			if (wheels[i].steerWheel) wheels[i].collider.steerAngle = currentWheelAngle;
			
			// Brakes when the input sign opposes the wheel's spin sign; if v or rpm is zero, the
			// division gives NaN, the comparison is false and the brake is released.
			if (v/Mathf.Abs(v) == -wheels[i].collider.rpm/Mathf.Abs(wheels[i].collider.rpm)) wheels[i].collider.brakeTorque = breakPower; 
			else wheels[i].collider.brakeTorque = 0;
			// Without braces, the first else belongs to the rear-wheel test and the second to the
			// Space test. Space on a rear wheel applies brake 2300 and forward stiffness 0.2,
			// Space on other wheels uses 0.73, and no Space uses the values below.
			if (Input.GetKey(KeyCode.Space))
			if (wheels[i].rearWheel) {
				wheels[i].collider.brakeTorque = 2300;
				float sideStiff = (0.027f-velTemp*0.15f) * (1-slip)*Time.timeScale;
				WheelFrictionCurve sidewaysFriction = wheels[i].collider.sidewaysFriction;
				sidewaysFriction.stiffness = sideStiff;
				wheels[i].collider.sidewaysFriction = sidewaysFriction;
				
				float forwardStiff = 0.2f*(1-slip/2)*Time.timeScale;
				WheelFrictionCurve forwardFriction = wheels[i].collider.forwardFriction;
				forwardFriction.stiffness = forwardStiff;
				wheels[i].collider.forwardFriction = forwardFriction;
				}
			else
			{
				float sideStiff = (0.027f-velTemp*0.15f) * (1-slip)*Time.timeScale;
				WheelFrictionCurve sidewaysFriction = wheels[i].collider.sidewaysFriction;
				sidewaysFriction.stiffness = sideStiff;
				wheels[i].collider.sidewaysFriction = sidewaysFriction;
				
				float forwardStiff = 0.73f*(1-slip/2)*Time.timeScale;
				WheelFrictionCurve forwardFriction = wheels[i].collider.forwardFriction;
				forwardFriction.stiffness = forwardStiff;
				wheels[i].collider.forwardFriction = forwardFriction;
				}
			else
			{
				// Example at speed 10 with no slip: sideways stiffness 0.024-0.1*0.05 = 0.019,
				// forward 0.93.
				float sideStiff = (0.024f-velTemp*0.05f) * (1-slip)*Time.timeScale;
				WheelFrictionCurve sidewaysFriction = wheels[i].collider.sidewaysFriction;
				sidewaysFriction.stiffness = sideStiff;
				wheels[i].collider.sidewaysFriction = sidewaysFriction;
				
				float forwardStiff = 0.93f*(1-slip/2)*Time.timeScale;
				WheelFrictionCurve forwardFriction = wheels[i].collider.forwardFriction;
				forwardFriction.stiffness = forwardStiff;
				wheels[i].collider.forwardFriction = forwardFriction;
				}
		}
			
			// Example: ratio 2 and an average of 550 rpm give enginePower 1100, above maxPower
			// 1000, so the car shifts up; below minPower 600 it shifts down.
			currentRPM /= driveWheels;
			enginePower = Mathf.Abs(currentRPM*gears[currentGear]);
			if (enginePower > maxPower && currentGear < gears.Length-1) currentGear ++;
			if (enginePower < minPower && currentGear > 0) currentGear --;
	}
	else
	{
		rigidbody.constraints=RigidbodyConstraints.FreezePosition;
		Destroy(gameObject);
	}
	
}
public void OnGUI() {
	// OnGUI runs once for each GUI event, so a held touch steps the inputs on every event, not
	// once per frame.
	GUI.skin.button.fontSize = Screen.height/9; 
    if(GUI.Button(new Rect(Screen.width/6*5, 0,Screen.width/6,Screen.height/10*1), "reset", gplayButton)) {
      transform.position = origpos;
transform.rotation = Quaternion.Euler(0,90,0);
    }
	GUI.DrawTexture(new Rect(0, Screen.height/10*6,Screen.height/10*2,Screen.height/10*2),fButt);
	GUI.DrawTexture(new Rect(0, Screen.height/10*8,Screen.height/10*2,Screen.height/10*2),bButt);
	GUI.DrawTexture(new Rect(Screen.width/40*28, Screen.height/10*8,Screen.height/10*2,Screen.height/10*2),lButt);
	GUI.DrawTexture(new Rect(Screen.width/10*8, Screen.height/10*8,Screen.height/10*2,Screen.height/10*2),rButt);
	Rect aButtonRect;
	Rect zButtonRect;
	Rect lButtonRect;
	Rect rButtonRect;
	// These hit areas repeat the drawn button rectangles; integer division sizes them in tenths of
	// the screen height.
	aButtonRect = new Rect(0,Screen.height/10*6,Screen.height/10*2,Screen.height/10*2);
	zButtonRect = new Rect(0,Screen.height/10*8,Screen.height/10*2,Screen.height/10*2);
	lButtonRect = new Rect(Screen.width/40*28,Screen.height/10*8,Screen.height/10*2,Screen.height/10*2);
	rButtonRect = new Rect(Screen.width/10*8,Screen.height/10*8,Screen.height/10*2,Screen.height/10*2);	
for (int i = 0; i<Input.touchCount; i++) {
      Touch touch = Input.GetTouch(i);
      Vector3 guiPosition = touch.position;
    // Touch coordinates start at the bottom and GUI coordinates at the top, so y is flipped.
    guiPosition.y = Screen.height- guiPosition.y;
	if (aButtonRect.Contains(guiPosition) ==true) {fbuttonDown=true;
	if (vert >=1) vert= vert;
	else
	vert += 0.1f;
	}
	if (zButtonRect.Contains(guiPosition) ==true) {bbuttonDown=true;
	if (vert <=-1) vert= vert;
	else
	vert -= 0.1f;
	}
		if (lButtonRect.Contains(guiPosition) ==true) {lbuttonDown=true;
	if (hori <=-1) hori= hori;
	else
	hori -= 0.1f;
	}
		if (rButtonRect.Contains(guiPosition) ==true) {rbuttonDown=true;
	if (hori >=1) hori= hori;
	else
	hori += 0.1f;
	}

	}	

}
 
 public void Update(){
	int i;
	for (i = 0; i<wheels.Length; i++)
	{
		RaycastHit hit;
		Transform wheelTransform = wheels[i].wheelPref;
		Vector3 localPos = wheels[i].collider.transform.TransformPoint(wheels[i].collider.center);
		// Casts down from the collider centre over the suspension travel plus the radius; on a
		// miss, the wheel hangs at full suspension extension.
		if (Physics.Raycast (localPos, -wheels[i].collider.transform.up, out hit, wheels[i].collider.suspensionDistance + wheels[i].collider.radius)) {
			wheelTransform.position = hit.point + wheels[i].collider.transform.up * wheels[i].collider.radius;
		}	else 			wheelTransform.position = localPos - wheels[i].collider.transform.up * wheels[i].collider.suspensionDistance;
		
		
		wheelTransform.rotation = wheels[i].collider.transform.rotation * Quaternion.Euler(wheels[i].rotationValue, wheels[i].collider.steerAngle,0);
		// rpm*6 converts revolutions per minute into degrees per second (360/60).
		wheels[i].rotationValue += wheels[i].collider.rpm * 6 * Time.deltaTime;
		
		WheelHit wheelHit;
		wheels[i].collider.GetGroundHit(out wheelHit);
		// && binds before ||, so either slip limit counts only while skid exists and the wheel is
		// grounded; both limits scale with timeScale.
		if (Mathf.Abs(wheelHit.sidewaysSlip) > 8*Time.timeScale  && skid && wheels[i].collider.isGrounded || Mathf.Abs(wheelHit.forwardSlip) > 0.3f*Time.timeScale  && skid && wheels[i].collider.isGrounded)
			{
						
				wheels[i].lastSkidmark = skid.AddSkidMark(hit.point, hit.normal, 1.0f, wheels[i].lastSkidmark);
							
				// Sideways slip 14 gives slip 0.2, so sideways stiffness is scaled by 0.8; each
				// wheel overwrites slip, so the last wheel checked decides.
				slip = Mathf.Abs(wheelHit.sidewaysSlip)/70;
			}	else{
				wheels[i].lastSkidmark = -1;
								slip = 0;
			}

	}
 }
}
