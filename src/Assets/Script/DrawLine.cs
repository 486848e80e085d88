/*
 * Draws straight line segments as child objects of this component, each a copy of a prefab loaded
 * from Resources that carries a LineRenderer. The instance registers itself in Awake as a static
 * singleton returned by GetInstance, and clears that reference in OnDestroy. Start creates the
 * lists and loads the default prefab, so Draw and DestroyLineObjs depend on Start having run. Each
 * Draw call adds one two-point segment to lineRenderList, and DestroyLineObjs empties the lists
 * and destroys every child.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawLine : MonoBehaviour {
    private float lineWidth = 9f;             //触摸线的宽度

    private const float initPos = -100;

    private int lineSegIdx = 0;              //线段的索引

    private bool isSelected = false;          //判断是否画完线段的开关

    private List<Vector3> linePoints;        //线段的顶点列表

    private List<Vector3> screenPoints;      //线段的顶点在屏幕上的映射

    private Vector3 curPoint;                //线段的最新的顶点

    private Vector3 initPoint;               //线段的初始点

    private GameObject lineOrigObj;              //线段尾部的指示点,各种颜色

    private GameObject roleObj;              //角色真正的模型

    private List<LineRenderer> lineRenderList;             //线路渲染器的列表

    //单例
    private static DrawLine _instance;

    void Start()
    {
        linePoints = new List<Vector3>();
        screenPoints = new List<Vector3>();
        lineRenderList = new List<LineRenderer>();

        lineOrigObj = Resources.Load("TouchLine/LineSegObj") as GameObject;
    }

    void Awake()
    {
        // Awake runs before any Start, so other scripts can reach this instance through
        // GetInstance from their own Start.
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public static DrawLine GetInstance()
    {
        return _instance;
    }

    void Update()
    {
    }

    /// <summary>
    /// 获得世界坐标中的点
    /// </summary>
    /// <returns></returns>
    private Vector3 GetLinePoint()
    {
        //将鼠标的屏幕坐标变换为世界坐标,z坐标由摄像机决定
        return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.position.z * -1));
    }

    /// <summary>
    /// 获得屏幕坐标
    /// </summary>
    /// <param name="worldPoint"></param>
    /// <returns></returns>
    private Vector3 GetScreenPoint(Vector3 worldPoint)
    {
        return Camera.main.WorldToScreenPoint(worldPoint);
    }

    /// <summary>
    /// Destroys the line objs.
    /// </summary>
    public void DestroyLineObjs()
    {
        linePoints.Clear();
        lineRenderList.Clear();
        screenPoints.Clear();
        // Destroy takes effect at the end of the frame, so removing children while enumerating the
        // transform does not disturb the loop.
        foreach (Transform t in transform)
        {
            GameObject tempObj = t.gameObject;
            Destroy(tempObj.GetComponent<LineRenderer>());
            Destroy(tempObj);
        }
    }

    /// <summary>
    /// Sets the width of the line.
    /// 动态设置线段的宽度
    /// </summary>
    /// <param name="_lineW">_line w.</param>
    public void SetLineWidth(float _lineW)
    {
        lineWidth = _lineW;
    }

    /// <summary>
    /// 画一段线
    /// </summary>
    /// <param name="start">Start.</param>
    /// <param name="end">End.</param>
    public void Draw(Vector3 start, Vector3 end)
    {
        GameObject obj = Instantiate(lineOrigObj) as GameObject;
        // lineSegIdx is never reset, so names keep counting after DestroyLineObjs: three segments
        // are named LineSeg0 to LineSeg2, and the first one drawn after a clear is LineSeg3.
        obj.name = "LineSeg" + lineSegIdx;
        obj.transform.parent = transform;
        obj.transform.rotation = transform.rotation;
        LineRenderer render = obj.GetComponent<LineRenderer>();
        //起始点和结束点,相同表示最开始无线段,2表示开始画线一端2个点
        render.SetVertexCount(2);
        //线段的宽度
        render.SetWidth(lineWidth, lineWidth);
        //线段起始点和结束点的坐标
        render.SetPosition(0, start);
        render.SetPosition(1, end);
        // Positions are read in the segment object's local space, so start and end move with that
        // object's position and with the rotation copied from this transform.
        render.useWorldSpace = false;
        lineSegIdx++;
        lineRenderList.Add(render);
    }

    /// <summary>
    /// 画一段线
    /// </summary>
    /// <param name="start">线段的开始点的坐标</param>
    /// <param name="end">线段的结束点的坐标</param>
    public void Draw(string objPath ,Vector3 start, Vector3 end)
    {
        // The loaded prefab replaces the default one, so later calls to Draw(start, end) keep
        // using it.
        lineOrigObj = Resources.Load(objPath) as GameObject;
        Draw(start, end);
    }
}
