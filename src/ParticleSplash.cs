using UnityEngine;

/// <summary>
/// Scales a sprite up from 0.1 to 1 while fading it, then destroys it. At 1 unit per second this
/// takes about 0.9 seconds.
/// </summary>
public class ParticleSplash : MonoBehaviour {
	
	private Transform m_CashedTransform;
	private bool created;
	
	private float startSize = 0.1f;
	private float endSize = 1f;
	private float alpha = 1f;
	private Material material;
	
	// Use this for initialization
	void Start () {
		m_CashedTransform = transform;
		material = transform.gameObject.GetComponent<Renderer>().material;
		alpha = material.color.a;
	}
	
	// Update is called once per frame
	void Update () {
		// The scale is applied before it grows, so each frame shows the size from the previous
		// frame.
		m_CashedTransform.localScale = new Vector3(startSize,startSize,1);
		if(startSize < endSize)
		{
			startSize += Time.deltaTime;
			alpha -= Time.deltaTime;
			// The colour is reset to white each frame, so only the alpha taken from the material
			// in Start is kept.
			Color createdColor = Color.white;
			createdColor.a = alpha;
			transform.gameObject.GetComponent<Renderer>().material.color = createdColor;
		}else
		{
			Destroy(gameObject);
		}
	}
	
	// The material copy made in Start goes with the splash.
	void OnDestroy () {
		Destroy(material);
	}
	
	public void CreateSplash()
	{
		
	}
	
	
	
}
