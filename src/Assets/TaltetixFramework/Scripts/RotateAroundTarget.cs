/*
 * Moves this object along a parabolic path from startPosition to endPosition as position runs from
 * 0 to 1. Both ends are taken relative to a rotate point at the target, which can be shifted by
 * offset. computeCurve fits aParam and bParam through the two end points for the chosen axis.
 * setPosition then interpolates two coordinates linearly and takes the third from the parabola in
 * one of them. Changing the axis, offset or an end point through its setter refits the curve, and
 * the last three also force a reposition; all of these need a target.
 */
using UnityEngine;

/// <summary>
/// 摄像机按曲线绕目标点旋转. (在目标点都相同的情况下,能完美过度,)
/// 注:如果要目标要平滑移动，推荐使用<see href="SmoothFollow3D"/>，而不是直接改target的坐标.
/// <code>
/// 所谓曲线的基本原理是:已知两点的坐标及中间某点的坐标.求出曲线的方程.
/// 这里的曲线是 y = ax*x + b
/// </code>
/// </summary>
[AddComponentMenu("NorvaDex/Assist/RotateAroundTarget")]    
[ExecuteInEditMode]    
public class RotateAroundTarget : MonoBehaviour
{
    #region 编辑器属性
    /// <summary>
    /// setPosition keeps this within 0..1; writing the field directly does not move the object.
    /// </summary>
    [HideInInspector]
    public float position;  //当前位置百分比(注:在编辑器不可见,因为这个属性改变会直接改变摄像机的位置)    
    /// <summary>
    /// Writing this field directly leaves aParam and bParam fitted for the old axis; SetRotateAxis
    /// refits them.
    /// </summary>
    [HideInInspector]
    public CommonEnum.Axis _rotateAxis = CommonEnum.Axis.Y; //沿哪个坐标轴旋转
    [HideInInspector]
    public Vector3 offset;  //中心点offset,越大则中心点越受target的影响(如:目标在移动,而不是在一个点只做90度的圆周运动，那么此属性就有效果了)
    [HideInInspector]
    public Vector3 endPosition;//摄像机终点位置     
    [HideInInspector]
    public Vector3 startPosition;//摄像机起始位置     
    public Transform target;    //跟随目标
    public bool isLookAt = true;    //是否勾选此属性摄像头将随着目标的运动进行角度的调整
    public bool inverseMoveDir;    //是否反方向移动
    public bool isOffsetChangeRotatePoint; //是否将offset加上target作为旋转曲线的中心;如果物体目标在水平移动,那么勾选这个选项效果就会出不来.
    #endregion
    #region 私有属性

    /// <summary>
    /// Fitted by computeCurve; both stay zero until it has run with a target.
    /// </summary>
    float aParam;   //曲线方程的参数
    float bParam;   //曲线方程的参数
    #endregion
    /// <summary>
    /// The setter goes through setPosition, so assigned values are clamped, and they are ignored
    /// when unchanged or when no target is set.
    /// </summary>
    public float curPosition { get { return position; } set { setPosition(value); } }    

    #region unity function
    // Use this for initialization
    void Awake()
    {
        enabled = true; //这句话的原因:容易被人忘记将组件勾上.   
        // Fits the curve from the serialized start and end positions; with no target yet, both
        // parameters stay 0 and the curved coordinate stays level with the rotate point.
        computeCurve();
    }
    // Update is called once per frame
    void Update()
    {
    }
    #endregion

    #region public function
    /// <summary>
    /// 改变圆周位置；
    /// </summary>
    /// <param name="value"></param>
    /// <param name="force">强迫位置改变，不做与存储值效验</param>
    public void setPosition(float value, bool force = false)
    {
        // NaN or infinity falls back to the current position, then the value is clamped, so 1.3
        // becomes 1 and -0.2 becomes 0.
        value = (float.IsNaN(value) || float.IsInfinity(value)) ? position : value;//很坑,有时候，踩了别人的坑
        value = (value < 0) ? 0 : ((value > 1) ? 1 : value);
        if (this.target == null) { return; }
        // Without force, an unchanged value returns early; the setters that move the curve pass
        // force so the object is repositioned.
        if (!force && value == position) { return; }
        position = value;
        Vector3 rotate_point = isOffsetChangeRotatePoint ? target.position + offset : target.position;
        Vector3 newPos = transform.position;
        float _newx = 0;
        float _newy = 0;
        float _newz = 0;

        switch (_rotateAxis)
        {
            case CommonEnum.Axis.X:
                _newx = position * (endPosition.x - startPosition.x) + startPosition.x - rotate_point.x;
                _newy = position * (endPosition.y - startPosition.y) + startPosition.y - rotate_point.y;
                newPos.x = rotate_point.x + _newx;
                newPos.y = rotate_point.y + _newy;
                newPos.z = rotate_point.z + aParam * _newy * _newy + bParam;
                break;
            case CommonEnum.Axis.Y:
                _newy = position * (endPosition.y - startPosition.y) + startPosition.y - rotate_point.y;
                _newx = position * (endPosition.x - startPosition.x) + startPosition.x - rotate_point.x;
                newPos.y = rotate_point.y + _newy;
                newPos.x = rotate_point.x + _newx;
                // Example with the rotate point at the origin, start (1,0,0) and end (2,0,3):
                // computeCurve gives a = 1 and b = -1. At position 0.5, x' = 1.5 and z = 1.5² - 1
                // = 1.25, while the two ends give z = 0 and z = 3.
                newPos.z = rotate_point.z + aParam * _newx * _newx + bParam;
                break;
            // Any other axis, Z included, interpolates z and x and lifts y along the parabola in
            // x.
            default:
                _newz = position * (endPosition.z - startPosition.z) + startPosition.z - rotate_point.z;
                _newx = position * (endPosition.x - startPosition.x) + startPosition.x - rotate_point.x;
                newPos.z = rotate_point.z + _newz;
                newPos.x = rotate_point.x + _newx;
                newPos.y = rotate_point.y + aParam * _newx * _newx + bParam;
                break;
        }       
        transform.position =  newPos ;
        if (isLookAt)
        {
            // Looks at target.position + offset whether or not isOffsetChangeRotatePoint is set.
            transform.LookAt(target.position + offset);
        }
    }
    /// <summary>
    /// 物体字段设置并改变轴、根据新的轴设置曲线
    /// </summary>
    /// <param name="value"></param>
    public void SetRotateAxis(CommonEnum.Axis value)
    {
        // A change is ignored while no target is set, so the axis stays as it was.
        if (_rotateAxis == value || target == null) { return; }
        _rotateAxis = value;
        computeCurve();
    }
    /// <summary>
    /// 根据新的坐标轴或中心点的位置计算参数
    /// <code>已知抛物线L两点求方程: 
    /// x1 = Ly1 * Ly1 + a
    /// x2 = Ly2 * Ly2 + a
    /// </code>
    /// </summary>
    void computeCurve()
    {
        if (target == null) { return; }
        float _a = 0;
        float _b = 0;
        float _start_x_variable = 0;
        float _start_y_variable = 0;
        float _start_z_variable = 0;
        float _end_x_variable = 0;
        float _end_y_variable = 0;
        float _end_z_variable = 0;

        Vector3 rotate_point = isOffsetChangeRotatePoint ? target.position + offset : target.position; //rotate center point
        switch (_rotateAxis)
        {
            case CommonEnum.Axis.X:
                _start_y_variable = startPosition.y - rotate_point.y;
                _start_z_variable = startPosition.z - rotate_point.z;
                _end_y_variable = endPosition.y - rotate_point.y;
                _end_z_variable = endPosition.z - rotate_point.z;
                // Subtracting the two end-point equations gives a = Δz / (y_end'² - y_start'²),
                // and b then follows from the start point. Ends with equal squared distances, such
                // as -2 and 2, make the divisor zero, which gives an infinite or NaN a in float
                // arithmetic.
                _a = (_end_z_variable - _start_z_variable) / (_end_y_variable * _end_y_variable - _start_y_variable * _start_y_variable);
                _b = _start_z_variable - _a * _start_y_variable * _start_y_variable;
                break;
            case CommonEnum.Axis.Y:
                _start_x_variable = startPosition.x - rotate_point.x;
                _start_z_variable = startPosition.z - rotate_point.z;
                _end_x_variable = endPosition.x - rotate_point.x;
                _end_z_variable = endPosition.z - rotate_point.z;
                _a = (_end_z_variable - _start_z_variable) / (_end_x_variable * _end_x_variable - _start_x_variable * _start_x_variable);
                _b = _start_z_variable - _a * _start_x_variable * _start_x_variable;
                break;
            default:
                _start_x_variable = startPosition.x - rotate_point.x;
                _start_y_variable = startPosition.y - rotate_point.y;
                _end_x_variable = endPosition.x - rotate_point.x;
                _end_y_variable = endPosition.y - rotate_point.y;
                _a = (_end_y_variable - _start_y_variable) / (_end_x_variable * _end_x_variable - _start_x_variable * _start_x_variable);
                _b = _start_y_variable - _a * _start_x_variable * _start_x_variable;
                break;
        }
        aParam = _a;
        bParam = _b;
    }

    /// <summary>
    /// 设置offset值并重新计算移动位置position
    /// </summary>
    /// <param name="value"></param>
    public void setOffset(Vector3 value)
    {
        // Each setter below changes nothing while target is null; otherwise it refits the curve
        // and forces setPosition, so the object moves onto the new path at the same position
        // value.
        if (target == null) {return ;}
        offset = value;
        computeCurve();
        setPosition(position, true);//强制重算	
    }

    /// <summary>
    /// 设置开始位置并重新根据坐标轴计算曲线
    /// </summary>
    /// <param name="value"></param>
    public void setStartPosition(Vector3 value)
    {
        if (target == null) {return ;}
        startPosition = value;
        computeCurve();
        setPosition(position, true);//强制重算	
    }

    /// <summary>
    /// 设置结束位置重新根据坐标轴计算曲线
    /// </summary>
    /// <param name="value"></param>
    public void setEndPosition(Vector3 value)
    {
        if (target == null) {return ;}
        endPosition = value;
        computeCurve();
        setPosition(position, true);//强制重算			
    }
    #endregion
}
