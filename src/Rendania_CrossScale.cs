/*
 * Applies the three fields as local scale once, at Start; later changes aren't applied.
 */
using UnityEngine;

public class Rendania_CrossScale : MonoBehaviour
{
	public float localScaleX;
	public float localScaleY;
	public float localScaleZ;
	private void Start()
	{
		gameObject.transform.localScale = new Vector3(localScaleX, localScaleY, localScaleZ);
	}	
}
