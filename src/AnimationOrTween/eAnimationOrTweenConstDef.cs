using UnityEngine;

namespace AnimationOrTween {
// FORWARD OR REVERSE
public enum DisableCondition {
	// Disable when the animation is played backwards
	DisableAfterReverse		= -1,

	// Do not disable
	DoNotDisable	 		= 0,

	// Disable when the animation is played forward
	DisableAfterForward 	= 1,
}
	
// ENABLE CONDITIONS
public enum EnableCondition {

	// No action
	DoNothing 				= 0,

	// Enable the game object before playing the animation forward
	EnableThenPlay 			= 1,

	// Don't evaluate the enabled state, just play the animation
	IgnoreDisabledState 	= 2,
}

// OPERATORS
public enum Trigger {
	/// <summary>
	/// Values are implicit from zero, so inserting a trigger renumbers every one after it.
	/// </summary>
	OnClick,
	OnHover,
	OnPress,
	OnHoverTrue,
	OnHoverFalse,
	OnPressTrue,
	OnPressFalse,
	OnActivate,
	OnActivateTrue,
	OnActivateFalse,
	OnDoubleClick,
	OnSelect,
	OnSelectTrue,
	OnSelectFalse,
}

/// <summary>
/// Used by Animation based tween playback.
/// </summary>

public enum Direction
{
	/// <summary>
	/// The sign gives the direction. Toggle is zero and is the default.
	/// </summary>
	Reverse = -1,
	Toggle = 0,
	Forward = 1,
}

}
