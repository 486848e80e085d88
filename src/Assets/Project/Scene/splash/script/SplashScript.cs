/*
 * Holds a splash screen for WaitTime seconds of real time, then asks the required AsyncLoader to
 * load EntrySceneName additively. Once the loader reports the load is done, every child UISprite
 * is handed to Go.to with HideTime and an alpha target of zero, and the callback destroys the
 * whole root object.
 */
using UnityEngine;

[RequireComponent(typeof(AsyncLoader))]
public class SplashScript : MonoBehaviour
{

    private Vector3 originPosLogo;
    private Vector3 originPosLabel;
    private AsyncLoader loader;
    private float startTime;

    public string EntrySceneName;
    public float HideTime = 1.0f;
    public float WaitTime = 2.5f;  //context waitting

    // Use this for initialization
    void Awake()
    {
        TaltetixFacade.Instance.Init();
    }

    void Start()
    {
        loader = this.GetComponent<AsyncLoader>();        
        startTime = Time.realtimeSinceStartup;
        enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.realtimeSinceStartup - this.startTime >=WaitTime)
        {  //wait splash animation
            loader.AsyncLoadLevelAdditive(this.EntrySceneName);
            // Pushing WaitTime to int.MaxValue keeps this branch from firing again, so the load is
            // requested once and later frames reach the completion check.
            this.WaitTime = int.MaxValue;
        }
        else if(loader.async!=null && loader.async.isDone==true)
        { //if load async sence is finish execute like earthquake animation.
            enabled = false;
            UISprite[] sprites = this.gameObject.transform.GetComponentsInChildren<UISprite>();
            foreach (UISprite sprite in sprites)
            {
                Go.to(sprite,  HideTime, new GoTweenConfig().floatProp("alpha", 0.0f).onComplete(delegate(AbstractGoTween arg)
                {
                    Destroy(this.gameObject.transform.root.gameObject);
                }));
            }
        }
    }
}
