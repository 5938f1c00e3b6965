/*
 * Inspector drawing attribute that stores a display name given at construction.
 */
using UnityEngine;

public class InspectorNameAttribute : PropertyAttribute
{
	public InspectorNameAttribute(string f_name)
	{
		m_name = f_name;
	}

	private string m_name;
}
