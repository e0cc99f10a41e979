/*
 * Spawns an area effect at Position, either as one instance turned toward Forward (eClamp) or as a
 * grid of instances across a Width by Length rectangle (eRepeat). All setup runs in the Start
 * coroutine, so the public fields must be set before the component's first frame. In repeat mode
 * each placement can be delayed by Interval seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace battleClient.skillBehaviour
{
public class AreaEffectWrap : MonoBehaviour
{
	public enum EWrapMode
	{
		eClamp = 0,
		eRepeat,
	};
	

	[HideInInspector] public GameObject EffectObject; //特效对象

	[HideInInspector] public EWrapMode WrapMode = EWrapMode.eRepeat;

	[HideInInspector] public Vector3 Position = Vector3.zero;

	[HideInInspector] public Vector3 Forward = Vector3.forward;//朝向	

	/// <summary>
	/// At zero or below every grid instance spawns in the same frame.
	/// </summary>
	[HideInInspector] public float Interval = 0;//每次衰落的间隔时间

	/// <summary>
	///  宽度 横向
	/// </summary>
	[HideInInspector] public float Width = 5f;

	/// <summary>
	/// 长度 纵向
	/// </summary>
	[HideInInspector] public float Length = 10f;

	/// <summary>
	/// 每次衰落的半径
	/// </summary>
	[HideInInspector] public float Radius = 1;

	private IEnumerator Start()
	{
		transform.position = Position;
		if (EffectObject != null)
		{
			//以中心点呈现
			if (WrapMode == EWrapMode.eClamp)
			{
				var gameObj = Instantiate(EffectObject);
				gameObj.transform.parent = transform;
				gameObj.transform.localPosition = new Vector3(0, 0, 0);
				Vector3.Angle(transform.forward, Forward);
				var quat = Quaternion.FromToRotation(transform.forward, Forward);
				// The rotation goes on the child, leaving this object's own rotation unchanged.
				gameObj.transform.localRotation = quat;

				yield return null;

			}
			//以扇形方式呈现
			else
			{
				//纵向的数目
				var nVerticalCount = Mathf.CeilToInt(Length / Radius) + 1;
				
				//横向的数目
				var nHorizontalCount = Mathf.CeilToInt(Width / Radius) + 1;

				//纵向的距离间隔
				float fVertical = Length / nVerticalCount;

				//横向的距离间隔
				float fHorizontal = Width / nHorizontalCount;

				var quat = Quaternion.FromToRotation(transform.forward, Forward);
				//进行朝向偏移，使得
				transform.rotation = quat;

				// The grid is centred on x and starts at z 0, extending forward along the rotated
				// axis.
				var v3Start = new Vector3(-Width / 2f, 0, 0);
                
				for (int i = 1; i < nHorizontalCount; i++)
				{
					// Example: Length 10, Radius 1 gives 11 rows spaced 10/11 ≈ 0.91; j runs 1 to
					// 10, so rows sit from z ≈ 0.91 to ≈ 9.09 and none at the edges. Width 5 gives
					// x from ≈ -1.67 to ≈ 1.67.
					for (int j = 1; j < nVerticalCount; j++)
					{
						var v3 = new Vector3(v3Start.x + i * fHorizontal, v3Start.y, v3Start.z + j * fVertical);
						var gameObj = Instantiate(EffectObject);
						
						gameObj.transform.parent = transform;
						gameObj.transform.localPosition = v3;
						
						if (Interval > 0)
						{
							yield return new WaitForSeconds(Interval);
						}
						
					}
				}
			}


        } 
    }

}

}
