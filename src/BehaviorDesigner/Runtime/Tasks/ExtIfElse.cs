/*
 * Branches on the global SharedBool "boolTmp", which BoolDecorator writes just before its child
 * runs.
 */
using UnityEngine;
using UnityEngine.Events;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
	[TaskDescription("根据【输入值】如果【真】执行【左】边界面， 【假】执行【右】节点")]
	[TaskIcon("{SkinColor}SelectorIcon.png")]
	[TaskName ("真/假判断")]
	[HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=26")]
	public class ExtIfElse : BaseComposites
	{

		protected override void DoExecute ()
		{
			var boolTmp = ((SharedBool)GlobalVariables.Instance.GetVariable ("boolTmp")).Value;
			if (boolTmp) {
				// True runs the first child (left), false the second (right), so this node needs
				// at least two children.
				currentChildIndex = 0;
			} else {
				currentChildIndex = 1;
			}

		}
	}
}
