using UnityEngine;

internal class MessengerPlaceholder {
}

/// <summary>
/// Callback signatures with zero to three arguments.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T,U>(T arg1,U arg2);
public delegate void Callback<T,U,V>(T arg1,U arg2, V arg3);

 public enum MessengerMode {
 	DONT_REQUIRE_LISTENER,
 	REQUIRE_LISTENER,
 }

/// <summary>
/// A 3x3 grid, listed row by row from top left.
/// </summary>
public enum ScreenPosition {
 	UpperLeft,
 	UpperMiddle,
 	UpperRight,
 	Left,
 	Middle,
 	Right,
 	LowerLeft,
 	LowerMiddle,
 	LowerRight,
 }
