/*
 * Field attribute that stores a method name, a display name and an argument array, each set once
 * by the constructor; several can be stacked on one field.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public sealed class ButtonAttribute : PropertyAttribute
{
	public string Function { get; private set; }

	public string Name { get; private set; }

	public object[] Parameters { get; private set; }

	public ButtonAttribute(string function, string name, params object[] parameters)
	{
		Function = function;
		Name = name;
		Parameters = parameters;
	}
}
