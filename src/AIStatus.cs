using UnityEngine;

/// <summary>
/// 玩家状态的接口
/// </summary>
public abstract class AIStatus<Element>{
	
	/// <summary>
	/// Shared by all users of the same closed generic type; subclasses hide it with their own
	/// instance field.
	/// </summary>
	public static AIStatus<Element> instance = null;
	
	/// <summary>
	/// 进入状态
	/// </summary>
	/// <param name="element">角色</param>
	public abstract void Enter(Element element);

	/// <summary>
	/// 离开状态
	/// </summary>
	/// <param name="element">角色</param>
	public abstract void Exit(Element element);

	/// <summary>
	/// 执行该状态
	/// </summary>
	/// <param name="element">角色</param>
	public abstract void Execute(Element element);
	
	public Element target;

}
