/*
 * Names two kinds of line content: plain text or HTML.
 */
namespace QuaviLor.Email.Core
{
    public enum LineType
	{
		Text,
		Html
	}
}
