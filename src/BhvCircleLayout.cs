/*
 * Places every child on a circle of the given radius around this object and runs again every
 * frame, in edit mode too. AverageFill spreads the children evenly over 360 degrees, while
 * FixedStep uses spacing degrees between neighbours. Horizontal lays the circle flat around the
 * world up axis, and Vertical stands it around the world forward axis. Children can optionally be
 * turned to face the centre.
 */
using UnityEngine;


/// <summary>
/// 环形布局
/// </summary>
[ExecuteInEditMode]
public class BhvCircleLayout : MonoBehaviour
{
    public enum ModeEnum
    {
        AverageFill,            //平均分布填充
        FixedStep,                //步进
    }
    public ModeEnum mode = ModeEnum.AverageFill;

    public enum CircleAxis
    {
        Horizontal,                       //Forward对齐      平面横向旋转
        Vertical               //Up 对齐,  竖形面纵向旋转
    };
    public CircleAxis circleAxis = CircleAxis.Horizontal;

    const float ONE_CIRCLE = 360;
    
    //判定物体是否看向中心节点
    public bool lookAtToPivot = false;       
    public float offset = 0;                 //偏移
    public float spacing;              //单步偏移
    public float radius;               //半径

    /// <summary>
    /// 手动排列
    /// </summary>
    void Update()
    {
        // Runs every frame, so children are placed again continuously and manual moves of children
        // do not stick.
        Execute();
    }



    void Execute()
    {
        float ang = spacing;
        if (mode == ModeEnum.AverageFill)
        {
            // For example, 4 children give 90 degrees per step. With no children the loop below
            // does not run.
            ang = ONE_CIRCLE / transform.childCount;            //单步偏移=360/children数
        }

        bool isVerticalCircle = circleAxis == CircleAxis.Vertical;      // 竖直面就y轴 计算方向
        for (int i = 0, count = transform.childCount; i < count; i++)
        {
            //四元数的使用,Vector3.forward是(0,0,1.0)
            Quaternion rotate = Quaternion.AngleAxis(i * ang + offset, isVerticalCircle ? Vector3.forward : Vector3.up);       

            // Horizontal rotates world forward around up, which puts the circle in the XZ plane.
            // Vertical rotates up around forward, which puts it in the XY plane.
            Vector3 position = transform.position + rotate * 
                (isVerticalCircle ? Vector3.up : Vector3.forward) * radius;       //动态

            //item偏移设置
            transform.GetChild(i).position = position;      

            //向量方向修正
            if (lookAtToPivot)
            {
                if (isVerticalCircle)
                {
                    // On the vertical circle, a child's forward axis points at the centre.
                    transform.GetChild(i).forward = (transform.position - transform.GetChild(i).position).normalized;
                }
                else
                {
                    // On the horizontal circle, a child's up axis points at the centre.
                    transform.GetChild(i).up = (transform.position - transform.GetChild(i).position).normalized;
                }
            }
        }
    }
}
