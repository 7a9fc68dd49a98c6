/*
 * Picks a child by where the global SharedInt "intTmp", written by SwitchDecorator, falls among
 * the ascending boundaries in rangeNumArr.
 */
using UnityEngine;
using UnityEngine.Events;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
	[TaskDescription("根据【输入值】选取一个子节点，根据该子节点执行成功失败，返回成功失败")]
	[TaskIcon("{SkinColor}SelectorIcon.png")]
	[TaskName ("Switch")]
	[HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=26")]
	public class ExtSwitch : BaseComposites
	{
		public bool minRangeEnable;
		public bool maxRangeEnable;
		public int[] rangeNumArr;

		protected override void DoExecute ()
		{
			// Expected children are one per gap, plus one for each enabled open end. Example:
			// [10,20,30] with both ends enabled needs 4 children: below 10 is 0, 10–19 is 1, 20–29
			// is 2, 30 and above is 3.
			int taskNum = rangeNumArr.Length-1;
			if(minRangeEnable) taskNum++;
			if(maxRangeEnable) taskNum++;
			// A mismatch only logs the children's names and still proceeds.
			if(taskNum!=children.Count){
				foreach(Task task in children){
					Debug.LogError(task.FriendlyName);
				}
			}

			int compareNum = ((SharedInt)GlobalVariables.Instance.GetVariable ("intTmp")).Value;

			if (minRangeEnable) {

				if(compareNum < rangeNumArr[0]){
					currentChildIndex = 0;
					return;
				}
			}
			if (maxRangeEnable) {

				if (compareNum >= rangeNumArr [rangeNumArr.Length - 1]) {
					currentChildIndex = children.Count-1;

					return;
				}
			}

			// Without maxRangeEnable, a value at or above the last boundary matches no bucket, and
			// the index is left unchanged.
			for (int i = 1; i < rangeNumArr.Length; i++) {
				if (compareNum < rangeNumArr [i]) {
					currentChildIndex = i - 1;

					if(minRangeEnable)
						currentChildIndex++;

					return;
				}
			}

		}
	}
}
