/*
 * Each frame, moves this object to the average position of the entries in follow that still exist,
 * and leaves it where it is if none exist.
 */
using UnityEngine;

public class GroupFollower : MonoBehaviour 
{
	public GameObject[] follow;

	void Update ()
	{
		Vector3 pos = Vector3.zero;
		float count = 0f;
		for(int i = 0; i < follow.Length; i++)
		{
			if(follow[i])
			{
				count += 1f;
				pos += follow[i].transform.position;
			}
		}

		if(count > 0f)
		{
			pos /= count;
			transform.position = pos;
		}
	}
}
