namespace AnimationOrTween
{
	public enum Direction
	{
		/// <summary>
		/// The sign gives the play direction; zero means flip the current one.
		/// </summary>
		Reverse		=-1,
		Toggle		= 0,
		Forward		= 1,
	}

	/// <summary>
	/// What to do with the animation when it gets disabled
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Uses the same signs as Direction, with zero for keep enabled.
		/// </summary>
		DisableAfterReverse		=-1,
		DoNotDisable			= 0,
		DisableAfterForward		= 1,
	}

	/// <summary>
	/// What to do when changing the state to something that's set to be enabled
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}

	public enum Trigger
	{
		/// <summary>
		/// Implicit values from 0; appending keeps stored values unchanged.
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
}
