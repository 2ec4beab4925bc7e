namespace QuaviLor.Dashboard
{
	/// <summary>
	/// A component that was not loaded: the exception's type and message, the component's file,
	/// and whether the user has been told already (the component error window was shown).
	/// </summary>
	public class AssemblyIgnoreLoad
	{
		public string ExceptionType;
		public string Message;
		public string DLL;
		public bool Reported;

		public AssemblyIgnoreLoad(string ExceptionType, string Message, string DLL, bool Reported)
		{
			this.ExceptionType = ExceptionType;
			this.Message = Message;
			this.DLL = DLL;
			this.Reported = Reported;
		}
	}
}
