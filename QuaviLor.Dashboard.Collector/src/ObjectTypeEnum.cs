namespace ComponentInterface
{
	/// <summary>
	/// The kinds of item the Collector holds, by the format they were dropped in.
	/// </summary>
	public enum ObjectTypeEnum
	{
		File,
		Image,
		HTML,
		RichText,
		Text,
		URL
	}

	/// <summary>
	/// The choice made in an item's choice window; None when it was closed without one.
	/// </summary>
	public enum SelectionEnum
	{
		None,
		First,
		Second,
		Third
	}
}
