using UnityEngine;

[ExecuteInEditMode]
/// <summary>
/// 帧数计.
/// </summary>
[AddComponentMenu("NorvaDex/Profile/FPS")]
public class FPS : MonoBehaviour
{    
    public float updateInterval = 0.5f;
    float accum;//FPS 累积量   
    int frames;
    float timeleft;
    private string fpsText = " ";
    // Use this for initialization
    void Start()
    {
        timeleft = updateInterval;
    }
    
    // Update is called once per frame
    void Update()
    {           
        timeleft -= Time.deltaTime; //当前时间减去最初设置的时间，主要是为了降低显示内容的更新频率
        // Each frame adds its instant rate scaled by timeScale. Example: 0.02 s frames at
        // timeScale 1 add 50 each, so accum/frames is 50. At timeScale 0 the reading is 0.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;//帧数
      
        // deltaTime is scaled, so the refresh interval is counted in game time, not real time.
        if (timeleft <= 0f)//时间到
        {
            float fps = accum / frames;
            fpsText = string.Format("{0:F2} FPS", fps);
            timeleft = updateInterval;
            accum = 0f;
            frames = 0;//帧数归零
        }
    }
    void OnGUI()
    {
        GUI.TextField(new Rect(0, Screen.height*0.2f, 100, 20),fpsText);
    }
}
