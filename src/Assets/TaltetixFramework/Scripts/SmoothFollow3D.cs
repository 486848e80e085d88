/*
 * Each late update moves this object toward followTarget axis by axis: an axis flagged in
 * lockAxis, or already within its threshold, is set straight to the target's coordinate, otherwise
 * Mathf.SmoothDamp eases it using that axis's own velocity field. The number of axes set directly
 * decides whether the object keeps turning to lookAtTarget when lookAt is off.
 */
using UnityEngine;
/// <summary>
/// 摄像机缓动跟随(物品掉落、电梯上下楼时，摄像头平滑跟随可使用)
/// </summary>
[AddComponentMenu("NorvaDex/Assist/SmoothFollow3D")]
public class SmoothFollow3D : MonoBehaviour {

    public Transform followTarget;          //跟随目标    
    public Transform lookAtTarget;          //看向目标
    public bool lookAt = true;              //是否调整到目标方向
    //参数
    public float smoothTime = 0.3F;         //平滑度
    /// <summary>
    /// At or below the threshold the axis snaps; e.g. threshold.y 0.5 and a 0.4 gap sets pos.y to
    /// the target at once.
    /// </summary>
    public Vector3 threshold = Vector3.zero;//缓动阀值，越接近0，就越平滑;若等于0，表示没有临界值.
    //辅助参数
    private Vector3 pos;
    private Vector3 tpos;

    //为以下变量赋默认值是为了跟随目标达到某个位置时，其它摄像头轴速度值将变为0,而不是定义成浮点数类型时默认为0；"平滑" ==> "生硬" 
    private float velocityX = 0;
    private float velocityY = 0;
    private float velocityZ = 0;
    /// <summary>
    /// Any component above zero locks that axis.
    /// </summary>
    public Vector3 lockAxis = Vector3.zero;//锁轴，不产生缓动效果，想要锁某个轴设为1即可; x 轴锁:(1,0,0);y轴锁:(0,1,0)以此类推

    void LateUpdate()
    {
        if (!followTarget) { return; }        
        pos = transform.position;        
        tpos = followTarget.position;

        // Counts axes placed exactly on the target this frame, whether locked or snapped.
        byte _locked = 0;//锁轴数目有3条轴，当锁轴数目达到3时，不改变摄像头朝向；      
        //x轴
        if (lockAxis.x > 0)//锁定x轴，位置无变化           
        {
            pos.x = tpos.x;
            ++_locked;
        }
        else
        {   //没有锁轴，才去计算缓动，否则会导致一些小BUG.
            if ((Mathf.Abs(pos.x - tpos.x) > threshold.x))//开始缓动
            {
                // velocityX carries over between frames through the ref argument, so easing
                // continues smoothly.
                pos.x = Mathf.SmoothDamp(pos.x, tpos.x, ref velocityX, smoothTime);
            }
            else//缓动结束进行强制赋值
            {
                pos.x = tpos.x;
                ++_locked;
            }
        }
        //y轴       
        if (lockAxis.y > 0)
        {
            pos.y = tpos.y;
            ++_locked;
        }
        else
        {
            if ((Mathf.Abs(pos.y - tpos.y) > threshold.y))
            {
                pos.y = Mathf.SmoothDamp(pos.y, tpos.y, ref velocityY, smoothTime);
            }
            else
            {
                pos.y = tpos.y;
                ++_locked;
            }
        }
        //z轴        
        if (lockAxis.z > 0)
        {
            pos.z = tpos.z;
            ++_locked;
        }
        else
        {
            if ((Mathf.Abs(pos.z - tpos.z) > threshold.z))
            {
                pos.z = Mathf.SmoothDamp(pos.z, tpos.z, ref velocityZ, smoothTime);
            }
            else
            {
                pos.z = tpos.z;
                ++_locked;
            }
        }
        transform.position = pos;

        if (lookAt)
        {
            transform.LookAt(lookAtTarget);
        }
        else
        {
            // With lookAt off, the object turns to lookAtTarget only while some axis is still
            // easing.
            if (_locked < 3)
            {
                transform.LookAt(lookAtTarget);
            }
        }
    }
}
