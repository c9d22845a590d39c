using UnityEngine;

// Note. not in use.
public class CameraShake : MonoBehaviour 
{
	public Transform camTransform;

	public float shake = 0f;

	private Vector3 shakeCamPos;

	private Vector3 originalPos;


	public float decreaseFactor = 1.0f;

	// Use this for initialization
	void Awake ()
	{
		if (camTransform == null)
		{
		}
	}

	void OnEnable ()
	{
		if (camTransform == null)
		{
			camTransform 
				= (Transform)GetComponent(typeof(Transform));
		}
		originalPos = camTransform.position;
	}

	// Update is called once per frame
	void Update ()
	{
		if (shake > 0)
		{
			shake -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shake = 0;
			this.enabled = false;
		}
		
		// Position is offset from originalPos by a random point scaled by shake, so it returns
		// there when the shake ends.
		shakeCamPos = originalPos + (Vector3)(Random.insideUnitCircle * shake);
					  
		shakeCamPos.z = camTransform.position.z;
		
		camTransform.position = shakeCamPos;
	}
}
