/*
 * Drives a handheld detector. The power switch lights an indicator, animates the two screen pieces
 * open and, once they finish, shows the detector and plato. Two further switches toggle flags that
 * indicators mirror by setting their material's _Metallic to 0 or 1. While the power is on, this
 * object's sphere trigger grows each frame and wraps back to zero. Any NLO-tagged collider it
 * reaches restarts the sweep and plays a sound and a short flash. An NLO within 0.5 units is
 * destroyed with a particle effect, and an artefact is shown.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (AudioSource))]

public class Impulseblink : MonoBehaviour {
    public GameObject ecran;//Экран светового табло
    public GameObject ecranVeres;//Экран Вереса
    public GameObject[] effect; // эффект угасания
    public GameObject plato;
	public GameObject NLO;// Объект НЛО перед проигрышем
	public GameObject lightblink; // Источник света
	public GameObject elementblink;
	public GameObject object_indikator; // индикатор включения прибора
	public GameObject light_indicator;// источник света индикатора
	public GameObject indicator_x; // индикатор нормального поведения
	public GameObject indicator_regim; // индикатор вьюив штрафные  баллы "регим"
	public GameObject indicator_Am; // индикатор АМ
	public GameObject switch_onOff;
	public GameObject switch_alpha;
	public GameObject switch_beta;
    public GameObject detector;
	/// <summary>
	/// Flags set by the alpha and beta switches. They are read by Update for the indicators and by
	/// OnTriggerEnter for indicator_x.
	/// </summary>
	bool alpha_active=false;
	bool beta_active=false;
    /// <summary>
    /// Shared scratch reference, reassigned before every material change.
    /// </summary>
    Renderer rend;
    /// <summary>
    /// Stays false until three seconds after Start; until then Update returns early.
    /// </summary>
    bool isview=false;
    AudioSource audioeffect;
    public GameObject artefact;
    /// <summary>
    /// Pointer position from the previous frame of a drag, used to work out how far plato moves.
    /// </summary>
    private Vector3 lastmouseposition;

/// <summary>
/// Starts with the power off, the flash off and the sphere trigger at zero radius, then waits three
/// seconds before letting Update respond.
/// </summary>
IEnumerator Start () {
	   alpha_active=false;
	   beta_active=false;
	   light_indicator.GetComponent<Light>().enabled=false;
       audioeffect=GetComponent<AudioSource>();
       if(detector) detector.SetActive(false);
		// GetComponent<Transform>() is this object's own transform, so this reaches the
		// SphereCollider on this object.
		GetComponent<Transform>().GetComponent<SphereCollider>().radius=0;
		if (lightblink) 
		{
			lightblink.GetComponent<Light>().enabled=false;
		}

		if (elementblink) 
		{
			rend = elementblink.GetComponent<Renderer>();
			rend.material.SetFloat("_Metallic",1f);
		}
		
	   rend = object_indikator.GetComponent<Renderer>();
	   rend.material.SetFloat("_Metallic",1f);
        yield return new WaitForSeconds(3);
        isview=true;
	}

    /// <summary>
    /// Restarts both screen animations by name. Stopping first keeps an opening and a closing from
    /// running at once on the same transform. Each animation calls openactive when it ends, so
    /// openactive runs twice per press.
    /// </summary>
    void opencloseecran(bool close)
    {
		StopCoroutine ("roundecran");
		StartCoroutine ("roundecran",close);
		StopCoroutine ("roundecranVeres");
		StartCoroutine ("roundecranVeres",close);
        

    }

	/// <summary>
	/// Over 0.5 seconds, rotates ecran about x toward -110 degrees when opening or 0.1 when
	/// closing, then sets the exact end angle. Slerp from the current rotation with a growing t
	/// makes the motion ease out. At 60 fps, t grows by 1/30 per frame, so it reaches 1 after about
	/// 30 frames.
	/// </summary>
	IEnumerator roundecran(bool close)
	{
        float aTime=0.5f;
        float aValue;
        if(!close)
        {
            aValue=-110f;
        }
        else
        {
            aValue=0.1f;
        }
        if (!ecran)
            yield break;

        Vector3 rot_ecran=ecran.transform.localRotation.eulerAngles;
        float t = 0.0f;
        while (t < 1.0f)
        {
            Quaternion target=Quaternion.Euler(aValue,0f,0f);
            ecran.transform.localRotation=Quaternion.Slerp(ecran.transform.localRotation,target,t);
            yield return null;
            t += Time.deltaTime / aTime;
        }
        rot_ecran.x=aValue;
        rot_ecran.y=0f;
        rot_ecran.z=0f;
        ecran.transform.localEulerAngles=rot_ecran;
			openactive();
        yield return null;
	}

	/// <summary>
	/// Same pattern over 0.2 seconds, moving ecranVeres along local y to 1.18 when opening or 0
	/// when closing. The final position is set exactly, with x and z at zero.
	/// </summary>
	IEnumerator roundecranVeres(bool close)
	{
        float aTime=0.2f;
        float aValue;
        if(!close)
        {
            aValue=1.18f;
        }
        else
        {
            aValue=0f;
        }

        if (!ecranVeres)
            yield break;

        Vector3 pos_ecran=ecranVeres.transform.localPosition;
        float t = 0.0f;
        
        while (t < 1.0f)
        {
            Vector3 target=new Vector3(0f,aValue,0f);
            ecranVeres.transform.localPosition=Vector3.Slerp(ecranVeres.transform.localPosition,target,t);
            yield return null;
            t += Time.deltaTime / aTime;
        }
        pos_ecran.x=0f;
        pos_ecran.y=aValue;
        pos_ecran.z=0f;
        ecranVeres.transform.localPosition=pos_ecran;
			openactive();
        yield return null;
	}

	/// <summary>
	/// Shows the detector and plato only if the power is still on when an animation ends. After a
	/// close, which turns the light off first, nothing is shown.
	/// </summary>
	void openactive()
	{
		if(light_indicator.GetComponent<Light>().enabled)
		{
        	if(detector) detector.SetActive(true);
            plato.SetActive(true);
		}
	}

	void Update () 
    {
	 // Any positive count from randartefact.viewElementsGUI skips this frame's sweep, indicators,
	 // taps and dragging.
	 if (randartefact.viewElementsGUI()>0) return;
     if (!isview) return; // не начинать сразу
		if(light_indicator.GetComponent<Light>().enabled)
		{
			// While the power is on, the trigger sphere grows by 0.1 per frame and returns to 0
			// once it passes 12, so one sweep lasts about 121 frames. Newly reached colliders
			// raise OnTriggerEnter as it grows.
			float speedradius=0.1f;
			GetComponent<Transform>().GetComponent<SphereCollider>().radius+=speedradius;
			if(GetComponent<Transform>().GetComponent<SphereCollider>().radius>12f)
			{
				GetComponent<Transform>().GetComponent<SphereCollider>().radius=0;
			}
		}
		
	   // The indicators mirror the flags every frame: a set flag gives _Metallic 0, a cleared one
	   // gives 1.
	   if(beta_active)
	   {
		   rend = indicator_Am.GetComponent<Renderer>();
		   rend.material.SetFloat("_Metallic",0f);
	   }
	   else
	   {
		   rend = indicator_Am.GetComponent<Renderer>();
		   rend.material.SetFloat("_Metallic",1f);
	   }
	   if(alpha_active)
	   {
		   rend = indicator_regim.GetComponent<Renderer>();
		   rend.material.SetFloat("_Metallic",0f);
	   }
	   else
	   {
		   rend = indicator_regim.GetComponent<Renderer>();
		   rend.material.SetFloat("_Metallic",1f);
	   }
		
	 // On the frame a tap starts, a ray from the main camera is cast once per switch, and the hit
	 // object's name decides which switch acts.
	 if(Input.GetMouseButtonDown(0))
	   {
		Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
		RaycastHit hit;
		if ( Physics.Raycast( ray, out hit ) && hit.transform.gameObject.name=="Switch_beta" )
		{
			switch_trigger(hit.transform.gameObject,ref beta_active);
            Handheld.Vibrate();
		}
		if ( Physics.Raycast( ray, out hit ) && hit.transform.gameObject.name=="Switch_alpha" )
		{
 			switch_trigger(hit.transform.gameObject,ref alpha_active);
           Handheld.Vibrate();
		}
		
		if ( Physics.Raycast( ray, out hit ) && hit.transform.gameObject.name=="Switch_onOff" )
		{
           Handheld.Vibrate();
            Debug.Log("TAP !");
			// Turning off moves the switch 0.3 toward -x, closes the screens and hides the
			// detector and plato at once. Turning on moves it 0.3 toward +x and opens the screens;
			// openactive shows the detector and plato afterwards.
			if(light_indicator.GetComponent<Light>().enabled) // Turn off
			{
                light_indicator.GetComponent<Light>().enabled=false;
				rend = object_indikator.GetComponent<Renderer>();
				rend.material.SetFloat("_Metallic",1f);
				switch_onOff.transform.localPosition=new Vector3(switch_onOff.transform.localPosition.x-0.3f,switch_onOff.transform.localPosition.y,switch_onOff.transform.localPosition.z);
                opencloseecran(true);
                if(detector) detector.SetActive(false);
                plato.SetActive(false);
			}
			else
			{
				light_indicator.GetComponent<Light>().enabled=true;
				rend = object_indikator.GetComponent<Renderer>();
				rend.material.SetFloat("_Metallic",0f);
				switch_onOff.transform.localPosition=new Vector3(switch_onOff.transform.localPosition.x+0.3f,switch_onOff.transform.localPosition.y,switch_onOff.transform.localPosition.z);
                opencloseecran(false);
			}
		}
	   }
        // While the button is held, dragging slides plato in its local x-z plane at 50 pixels per
        // unit. For example, a 100-pixel drag to the right moves it 2 units along +x. On the press
        // frame lastmouseposition is reset, so the previous drag causes no jump.
        if (Input.GetMouseButton(0))
        {
            if (Input.GetMouseButtonDown(0)){lastmouseposition=Input.mousePosition;}
            Vector3 currentposition = Input.mousePosition;
            Vector3 deltaposition = lastmouseposition-currentposition;
            lastmouseposition=currentposition;
            plato.transform.localPosition-=new Vector3(deltaposition.x,0f,deltaposition.y)/50f;
        }
	}

    /// <summary>
    /// Flips the flag passed by reference and slides the switch 0.3 along local x: toward +x when
    /// turning off, toward -x when turning on.
    /// </summary>
    static private void switch_trigger(GameObject switch_key, ref bool switch_key_active)
    {
	   if(switch_key_active)
	   {
		   switch_key_active=false;
		   switch_key.transform.localPosition=new Vector3(switch_key.transform.localPosition.x+0.3f,switch_key.transform.localPosition.y,switch_key.transform.localPosition.z);
	   }
	   else
	   {
		   switch_key_active=true;
		   switch_key.transform.localPosition=new Vector3(switch_key.transform.localPosition.x-0.3f,switch_key.transform.localPosition.y,switch_key.transform.localPosition.z);
	   }
    }

	void OnTriggerEnter(Collider other)
	{
		// Contacts are ignored while the power is off.
		if(!light_indicator.GetComponent<Light>().enabled) return;
        if (string.Equals(other.tag, "NLO"))
		{
			// Setting the radius to zero restarts the sweep from this contact.
			GetComponent<Transform>().GetComponent<SphereCollider>().radius=0f;
			starblink();
		}
        
        
		if (string.Equals(other.tag, "NLO"))
		{
            float distanceToDetect=Vector3.Distance(this.transform.position,other.transform.position);
           // If either switch object is unassigned, both flags are forced on, so indicator_x then
           // depends on distance alone.
           if(!switch_alpha||!switch_beta)
           {
               alpha_active=beta_active=true;
           }
			// indicator_x gets _Metallic 0 only when both flags are set and the NLO is within 1
			// unit; otherwise it gets 1.
			if(distanceToDetect<1f&&beta_active==true&&alpha_active==true)
			{
				rend = indicator_x.GetComponent<Renderer>();
				rend.material.SetFloat("_Metallic",0f);
			}
			else
			{
				rend = indicator_x.GetComponent<Renderer>();
				rend.material.SetFloat("_Metallic",1f);
			}
			
			if(distanceToDetect<0.5f)
			{

                // The integer Random.Range excludes its upper bound, so the pick is always an
                // index inside effect.
                GameObject currentEffect= effect[ Random.Range(0,effect.Length) ];
                currentEffect.transform.GetComponent<ParticleSystem>().Play();
                Destroy(other.gameObject);
                Handheld.Vibrate();
                Handheld.Vibrate();
                Handheld.Vibrate();
                // After the catch, the artefact object's randartefact component shows its
                // artefact, and the detector's first child is hidden.
                artefact.GetComponent<randartefact>().viewArtifact();
                if(detector&&detector.transform.childCount>0)
                {
                    detector.transform.GetChild(0).gameObject.SetActive(false);
                }
			}
		}
	}

	/// <summary>
	/// Stops any running flash before playing the sound and starting a new one, so repeated
	/// contacts restart the 0.1-second flash instead of overlapping it.
	/// </summary>
	public void starblink()
	{
		StopCoroutine("lighton");
        audioeffect.Play();
		StartCoroutine("lighton");
	}

	/// <summary>
	/// Turns lightblink on and sets elementblink's _Metallic to 0 for 0.1 seconds, then restores
	/// both. Nothing happens unless both objects are assigned.
	/// </summary>
	IEnumerator lighton()
	{
		if(elementblink&&lightblink)
		{
			lightblink.GetComponent<Light>().enabled=true;
			rend = elementblink.GetComponent<Renderer>();
			rend.material.SetFloat("_Metallic",0f);
			yield return new WaitForSeconds(0.1f);

			lightblink.GetComponent<Light>().enabled=false;
			rend = elementblink.GetComponent<Renderer>();
			rend.material.SetFloat("_Metallic",1f);
		}
	}
}
