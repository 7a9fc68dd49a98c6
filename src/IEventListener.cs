/// <summary>
/// Contract for components that register and unregister their event handlers.
/// </summary>
internal interface IEventListener
{
	void RegisterEvent ();

	void UnRegisterEvent ();
}
