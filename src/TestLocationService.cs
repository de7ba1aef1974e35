/*
 * Moves plato with the device's GPS position and turns this object against the compass heading.
 * Awake starts a coroutine that starts location services and waits for them to initialize. On
 * success it sets the shared connection flag; on failure it writes a message to coordinat. Update
 * then scales the latest latitude and longitude into plato's target x and z and eases plato there
 * with SmoothDamp. connection() lets other code read the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestLocationService : MonoBehaviour
{
// Логирование
    public Text coordinat;
    
    private const float EARTH_RADIUS = 6371f;
    
    private float latitude;
    private float longitude;
    public GameObject plato;
	private Vector3 tempposition;
    /// <summary>
    /// Static, so all instances share it. Until it becomes true, Update keeps easing plato toward
    /// its last target.
    /// </summary>
    private static bool connection_active=false;
    private Vector3 position_=Vector3.zero;
	public float targetLat;
	public float dLon;
	
	public Vector3 testvector;
 /// <summary>
 /// Only its y value reaches position_ in Update.
 /// </summary>
 Vector3  currentposition=Vector3.zero;
    public float smoothTime = 0.3F;
    private Vector3 velocity = Vector3.zero;
    void Awake()
    {

        // Логирование
        coordinat.text=string.Empty;
        StartCoroutine("Start_");
    }
    
    IEnumerator Start_()
    {
		connection_active=false;
        if (!Input.location.isEnabledByUser)
        {
            coordinat.text = "No service enabled... ";
            Alert();
            yield break;
        }
        // An accuracy and update distance of 0.01 meters ask for the finest updates.
        Input.location.Start(0.01f,0.01f); 

        // Polls once per second. After 20 polls still in Initializing, the coroutine reports a
        // timeout and stops.
        int maxWait = 20;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }
        if (maxWait < 1)
        {
            print("Timed out");
            Alert();
            yield break;
        }
        if (Input.location.status == LocationServiceStatus.Failed)
        {
            print("Unable to determine device location");
            Alert();
            yield break;
        }
        else
        {
        	Vector3 gpsData = RetrieveGPSData();
            currentposition = new Vector3(gpsData.x,currentposition.y,gpsData.z);
        }
		// Двигаемся дальше
		connection_active=true;
		yield break;

    }


    void Alert()
    {
        coordinat.text = "Нет GPS подключения...";
        
    }

    void Update()
    {
		if (connection_active) 
		{
			// Degrees are multiplied by 5000, with latitude on x and longitude on z. For example,
			// a 0.001-degree change in latitude moves the target 5 units along x.
			position_ = new Vector3(Input.location.lastData.latitude*5000f,currentposition.y,Input.location.lastData.longitude*5000f);
		}
        // testvector.y adds a fixed yaw offset to the negated heading.
        transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, -Input.compass.trueHeading+testvector.y, this.transform.eulerAngles.z);
        // plato keeps its own y; only x and z follow position_, settling over about smoothTime
        // seconds.
        plato.transform.localPosition = Vector3.SmoothDamp(plato.transform.localPosition, 
            		new Vector3(position_.x,plato.transform.localPosition.y,position_.z), 
            		ref velocity, smoothTime);
    }
    public static bool connection()
    {
        return connection_active;
    }
    
    
   /// <summary>
   /// Returns the two values from bearingPointer, putting the second one in x and the first in z.
   /// </summary>
   Vector3 RetrieveGPSData(){
		float latccl = 0f;
		float longccl= 0f;		 	
		bearingPointer (ref latccl, ref longccl);
		return new Vector3(longccl,0,latccl);
	}
	
	/// <summary>
	/// Builds the initial-bearing terms from the current fix toward a fixed target point and stores
	/// the target latitude and longitude difference in the public fields. The atan2 denominator
	/// goes out through lastLatitude and the numerator through lastLongitude; the bearing in
	/// degrees is computed but not returned.
	/// </summary>
	private void bearingPointer(ref float lastLatitude, ref float lastLongitude){			
		float lat = Input.location.lastData.latitude; 
		float lon = Input.location.lastData.longitude; 
		
		 targetLat = -43.568027f;
		 dLon = 172.75873f - lon;
		
		float y = Mathf.Sin(dLon*Mathf.Deg2Rad) * Mathf.Cos(targetLat*Mathf.Deg2Rad);
		float x = Mathf.Cos(lat*Mathf.Deg2Rad)*Mathf.Sin(targetLat*Mathf.Deg2Rad) -
			Mathf.Sin(lat*Mathf.Deg2Rad)*Mathf.Cos(targetLat*Mathf.Deg2Rad)*Mathf.Cos(dLon*Mathf.Deg2Rad);
		// Adding 360 before % 360 maps Atan2's -180 to 180 range onto 0 to 360; for example, -90
		// becomes 270.
		float bearing = (Mathf.Atan2(y,x)*Mathf.Rad2Deg + 360) % 360 ;		
		
		lastLatitude = x;
		lastLongitude = y;
			
	}
	
	
    /// <summary>
    /// Subtracts a reference latitude, divides by a step size and scales the result into a z
    /// offset.
    /// </summary>
    private float latToZ(double lat)
    {
        double outputZ=(lat-53.178470611572266f)/0.00000999999974737875f;
        outputZ = outputZ*0.12179046869277954f;
		
		return (float) outputZ;
    }
    
     /// <summary>
     /// Same pattern for longitude, giving an x offset.
     /// </summary>
     private float lonToX(double lon)
    {
        double outputX=(lon-6.503090858459473f)/0.00000099999997f;
        outputX = outputX*0.007285535801202059f;
        return (float) outputX;       
    }
}
