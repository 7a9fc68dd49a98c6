/*
 * Picks a child at random, weighted by the gaps between ascending boundaries in rangeNumArr.
 */
using UnityEngine;
using UnityEngine.Events;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
	[TaskDescription("根据【随机数】选取一个子节点，根据该子节点执行成功失败，返回成功失败")]
	[TaskIcon("{SkinColor}SelectorIcon.png")]
	[TaskName ("RandomSwitch")]
	[HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=26")]
	public class ExtRandomSwitch : BaseComposites
	{
		
		public int[] rangeNumArr;

		protected override void DoExecute ()
		{
			// The draw lies in [first, last), because int Random.Range excludes its maximum.
			// Example: [0,30,100] gives 0–29 for child 0 and 30–99 for child 1.
			int rand = UnityEngine.Random.Range (rangeNumArr [0], rangeNumArr [rangeNumArr.Length - 1]);

			for (int i = 1; i < rangeNumArr.Length; i++) {
				if (rand < rangeNumArr [i]) {
					currentChildIndex = i - 1;
					return;
				}
			}

		}
	}
}
