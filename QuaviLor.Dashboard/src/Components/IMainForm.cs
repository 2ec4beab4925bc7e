/*
 * Declares the calls a hosted component makes back into its container. Many name a component by
 * its integer tag, others by its class name or by the component object itself. The three
 * ContainerMessage overloads differ only in how many strings follow the message.
 */
namespace QuaviLor.Dashboard.Components
{
	/// <summary>
	/// What a component calls on the container that hosts it (its Parent).
	/// </summary>
	public interface IMainForm
	{
		int GetMyLocation(int Tag);
		void PinComponent(object objComponent, string strLocation);
		void UnpinComponent(object objComponent);
		int FindComponent(string ComponentClass);
		ComponentMessageResult RelayMessage(int nSender, int nTag, ComponentMessage message);
		void ComponentResize(int nComponent);
		void ComponentResizeDone();
		void ComponentPrefs(int nComponent);
		void ComponentMaximized(int Tag);
		void ComponentMinimized(int Tag);
		void ComponentDragged(int MyTag, int ComponentTag);
		void RemoveSingleComponent(int Tag);
		void ScrollWheelMoved(int nDelta);
		void HaltAutoHide();
		void ResumeAutoHide();
		void ContainerMessage(string Message, string Param1);
		void ContainerMessage(string Message, string Param1, string Param2);
		void ContainerMessage(string Message, string Param1, string Param2, string Param3);
	}
}
