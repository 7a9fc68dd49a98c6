using UnityEngine;

/// <summary>
/// ai状态执行
/// </summary>
public class AIStatucControll : MonoBehaviour {
	
	/// <summary>
	/// ai状态机
	/// </summary>
	private AIMachine aiMachine;
	
	public Element element;
	
	// Use this for initialization
	void Start () {

	}
	// Update is called once per frame
	void Update () {
		
		// Throws until initAIMachine has been called.
		aiMachine.Update();   
	}
	
	/// <summary>
	/// 初始化ai状态机
	/// </summary>
	public void initAIMachine(Element element)
	{
        this.element = element;
        aiMachine = new AIMachine(element);
		// Target finding is the global state, so it runs every 15 frames for the whole life of the
		// unit.
		aiMachine.SetGlobalStateState(FindTargetStatus.Instance());	
	}

    public void setCurrentAIStatus()
    {
        aiMachine.SetCurrentState(MoveStatus.Instance());
    }

    public AIMachine getAIMachine()
	{
		return aiMachine;
	}
}
