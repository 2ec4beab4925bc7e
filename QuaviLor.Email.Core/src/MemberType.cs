namespace QuaviLor.Email.Core
{
    /// <summary>
    /// Picks which address field, To, Cc or Bcc, a recipient is entered under.
    /// </summary>
    public enum MemberType
	{
		/// <summary>
		/// Recipient is entered under the To section
		/// </summary>
		To,
		
		/// <summary>
		/// Recipient is entered under the Cc section
		/// </summary>
		Cc,
		
		/// <summary>
		/// Recipient is a the Bcc section
		/// </summary>
		Bcc
	}
}
