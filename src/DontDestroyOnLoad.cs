/*
 * Keeps its GameObject across scene loads. With lookForDoubles set, it renames itself so
 * GameObject.Find only matches an existing namesake, and it destroys itself if one exists.
 */
using UnityEngine;

// просто неудаляемый доп объект
public class DontDestroyOnLoad : MonoBehaviour
{
    public bool lookForDoubles = true;

    void Awake()
    {
		if (lookForDoubles)
		{
			string name = gameObject.name;
			gameObject.name = name + "_TMP";
			if (GameObject.Find(name) != null)
			{
				Destroy(gameObject);
			}
			else
			{
				gameObject.name = name;
				DontDestroyOnLoad(gameObject);
			}
		}
		else
		{
        	DontDestroyOnLoad(gameObject);
		}
    }
}
