/*
 * Inspector attribute that names a field or property and an expected value, with the one-argument
 * form expecting true. EvaluateCondition reads that member from a given object by reflection and
 * compares it to the expected value.
 */
using System;
using System.Reflection;

public class ExposeIfAttribute : UnityEngine.PropertyAttribute {
	private string _fieldName;
	private object _value;

	public ExposeIfAttribute(string fieldName, object value) {
		_fieldName = fieldName;
		_value = value;
	}

	public ExposeIfAttribute(string fieldName) {
		_fieldName = fieldName;
		_value = true;
	}

	/// <summary>
	/// Looks for a field first and then a property, public or not; if the object has neither, the
	/// condition counts as met.
	/// </summary>
	public bool EvaluateCondition(object obj) {
		FieldInfo field = obj.GetType().GetField(_fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

		if(field != null) {
			// Equals compares boxed values, so the expected value must have the member's exact
			// type, e.g. an int 1 never equals a float 1.
			return field.GetValue(obj).Equals(_value);
		}

		PropertyInfo property = obj.GetType().GetProperty(_fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if(property != null) {
			return property.GetValue(obj, null).Equals(_value);
		}

		return true;
	}

}
