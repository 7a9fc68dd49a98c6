using UnityEngine;

/// <summary>
/// AI的状态机
/// </summary>
public class AIMachine {
	/// <summary>
	/// 角色控制器
	/// </summary>
	Element element;

	/// <summary>
	/// 当前状态
	/// </summary>
	private AIStatus<Element> currentStatus;

	/// <summary>
	/// 上一次状态
	/// </summary>
	private AIStatus<Element> previousStatus;
	
	/// <summary>
	/// 全局变量状态
	/// </summary>
	private AIStatus<Element> globalStatus;

    /// <summary>
    /// Frame counter used to run the global state only on every 15th update.
    /// </summary>
    private int i=0;

	/// <summary>
	/// 初始化AI状态
	/// </summary>
	public AIMachine(Element element)
	{
		this.element = element;
		
		currentStatus = null;
		
		previousStatus = null;
		
		globalStatus = null;
	}

	public void enterGlobalStatus()
	{
		// Throws if SetGlobalStateState has not been called first.
		globalStatus.Enter(element);
	}

	/// <summary>
	/// 设置状态
	/// </summary>
	/// <param name="globalStatus"></param>
	public void SetGlobalStateState(AIStatus<Element> globalStatus)
	{
		this.globalStatus = globalStatus;
		// State objects are shared singletons, so target is overwritten each time another unit
		// enters the state.
		globalStatus.target = element;
		globalStatus.Enter(element);
	}
	
	public void SetCurrentState(AIStatus<Element> currentStatus)
	{
		this.currentStatus = currentStatus;
		currentStatus.target = element;
		currentStatus.Enter(element);
	}
	public void Update()
	{
		// The global state runs on frames 0, 15, 30, and so on. The current state runs every
		// frame.
		if (i++ % 15 == 0 && globalStatus != null)
		{
			globalStatus.Execute(element);
		}

		if (currentStatus != null)
		{
			currentStatus.Execute(element);
		}
	}

	public void changeState(AIStatus<Element> pNewState)
	{
		if(pNewState == null)
		{
			// Logs and keeps the current state.
			Debug.LogError("can't find this state");
			return;
		}
		if(currentStatus != null)
		{
			currentStatus.Exit(element);
			previousStatus = currentStatus;
		}
		currentStatus = pNewState;

		currentStatus.target = element;
		currentStatus.Enter(element);
	}

	/// <summary>
	/// 恢复到上一次状态
	/// </summary>
	public void revertToPreviousState()
	{
		// When no earlier state exists, previousStatus is null and the current state stays.
		changeState(previousStatus);
	}

	/// <summary>
	/// 获取当前状态
	/// </summary>
	/// <returns>当前状态</returns>
	public AIStatus<Element> getCurrentState()
	{
		return currentStatus;
	}

	/// <summary>
	/// 获取全局状态
	/// </summary>
	/// <returns>全局状态.</returns>
	public AIStatus<Element> getGlobalState()
	{
		return globalStatus;
	}

	/// <summary>
	/// 获取上一次状态
	/// </summary>
	/// <returns>上一次状态</returns>
	public AIStatus<Element> getPreviousState()
	{
		return previousStatus;
	}
}
