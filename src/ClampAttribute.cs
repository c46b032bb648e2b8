/*
 * Inspector attribute holding a min and max for a value; the one-argument constructor keeps min at
 * 0.
 */
using UnityEngine;

public class ClampAttribute : PropertyAttribute
{
	public float min = 0;
	public float max = 1;
	
	public ClampAttribute(float max = 1)
	{
		this.max = max;
	}
	
	public ClampAttribute(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}
