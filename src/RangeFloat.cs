using System;
using PelviVio;
using UnityEngine;

/// <summary>
/// Class created to support manipulation of ranged float values.
/// </summary>
[Serializable]
public class RangeFloat : IJsonSerializable
{
    /// <summary>
    /// Keeps Minimum &lt;= Maximum at all times. Setting one end past the other drags the other end
    /// along.
    /// </summary>
    [SerializeField]
    private float m_Minimum;
    [SerializeField]
    private float m_Maximum = 1;

    public RangeFloat() : this(0, 1)
    {
    }

    public RangeFloat(float minimum, float maximum)
    {
        // Order matters: RangeFloat(5, 2) sets Minimum to 5 and Maximum to 5, and then setting
        // Maximum to 2 pulls Minimum down, giving 2..2.
        Minimum = minimum;
        Maximum = maximum;
    }

    /// <summary>
    /// Minimum value.
    /// </summary>
    /// <value>The minimum.</value>
    public float Minimum
    {
        get { return m_Minimum; }
        set
        {
            m_Minimum = value;

            // This raises Maximum to the new Minimum. For example, 0..1 with Minimum set to 3
            // becomes 3..3.
            if (Maximum < Minimum)
            {
                Maximum = Minimum;
            }
        }
    }

    /// <summary>
    /// Maximum value.
    /// </summary>
    /// <value>The maximum.</value>
    public float Maximum
    {
        get { return m_Maximum; }
        set
        {
            m_Maximum = value;

            // This lowers Minimum to the new Maximum. For example, 0..1 with Maximum set to -1
            // becomes -1..-1.
            if (Minimum > Maximum)
            {
                Minimum = Maximum;
            }
        }
    }

    /// <summary>
    /// Gets the magnitude of the range (Maximum - Minimum).
    /// </summary>
    /// <value>The length.</value>
    public float Length
    {
        get { return Maximum - Minimum; }
    }

    /// <summary>
    /// Checks if a value is contained in this range.
    /// </summary>
    /// <returns><c>true</c>, if contains was ined, <c>false</c> otherwise.</returns>
    /// <param name="value">Value.</param>
    public bool Contains(float value)
    {
        return (value >= Minimum && value <= Maximum);
    }

    /// <summary>
    /// Repeats the specified value in this range.
    /// </summary>
    /// <returns>The repeat.</returns>
    /// <param name="value">Value.</param>
    public float Repeat(float value)
    {
        // Wraps into [Minimum, Maximum). For example, in 2..5, the value 6 gives 3. A zero Length
        // makes every value map to Minimum.
        return Mathf.Repeat(value - Minimum, Length) + Minimum;
    }

    /// <summary>
    /// Clamps the specified value in this range.
    /// </summary>
    /// <returns>The clamp.</returns>
    /// <param name="value">Value.</param>
    public float Clamp(float value)
    {
        return Mathf.Clamp(value, Minimum, Maximum);
    }

    /// <summary>
    /// Pings the pong the specified value in this range.
    /// </summary>
    /// <returns>The pong.</returns>
    /// <param name="value">Value.</param>
    public float PingPong(float value)
    {
        // Bounces between the ends. For example, in 2..5, the value 6 gives 4.
        return Mathf.PingPong(value - Minimum, Length) + Minimum;
    }

    /// <summary>
    /// A lerp from the minimum to the maximum based on the given 0..1 time value.
    /// </summary>
    /// <returns>The at time.</returns>
    /// <param name="time">Time.</param>
    public float ValueAtTime(float time)
    {
        // The time is clamped to 0..1 by Mathf.Lerp.
        return Mathf.Lerp(Minimum, Maximum, time);
    }

    /// <summary>
    /// A value at a given step from 0 to the given value minus 1.
    /// Never below the minimum nor greater than the maximum.
    /// </summary>
    /// <returns>The at step.</returns>
    /// <param name="step">Step.</param>
    /// <param name="stepCount">Step count, minus 1 will be the highest possible step</param>
    public float ValueAtStep(int step, int stepCount)
    {
        // With no more than one step, the midpoint of the range is returned.
        if (stepCount <= 1)
        {
            return ValueAtTime(0.5f);
        }

        // The clamp lets step reach stepCount. That gives stepCount/(stepCount-1), which is above
        // 1, but the clamp inside Lerp still limits the result to Maximum. For example, 0..10 with
        // 3 steps gives 0, 5 and 10.
        step = Mathf.Clamp(step, 0, stepCount);
        return ValueAtTime((float)step / (float)(stepCount - 1));
    }

    /// <summary>
    /// Inverse lerp from minimum to maximum.
    /// The given value is clamped to this range first.
    /// </summary>
    /// <returns>Time in given range from 0 to 1</returns>
    /// <param name="value">Time in given range.</param>
    public float TimeAtValue(float value)
    {
        value = Mathf.Clamp(value, m_Minimum, m_Maximum);
        value -= m_Minimum;
        // When Minimum equals Maximum this divides 0 by 0, which gives NaN.
        value /= (m_Maximum - m_Minimum);

        return value;
    }

    /// <summary>
    /// A random value from the minimum to the maximum, both included.
    /// </summary>
    /// <returns>The random value.</returns>
    public float ChooseRandom()
    {
        return UnityEngine.Random.Range(Minimum, Maximum);
    }

    public override string ToString()
    {
        return string.Format("Min: {0}, Max: {1}", Minimum, Maximum);
    }

    public void FromJsonObject(JsonObject obj)
    {
        if (obj == null)
        {
            throw new System.ArgumentNullException("obj");
        }
        
        // Minimum is read first, so a stored max below min drags Minimum down. A missing "max"
        // becomes 0, so a JSON holding only "min": 3 loads as 0..0.
        Minimum = obj.Get("min", 0f);
        Maximum = obj.Get("max", 0f);
    }

    public JsonObject ToJsonObject()
    {
        return new JsonObject()
        {
            { "min", Minimum },
            { "max", Maximum },
        };
    }
}
