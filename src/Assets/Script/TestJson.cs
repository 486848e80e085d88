/*
 * Times how long two JSON libraries take to serialize and deserialize a small TestObj 100000 times
 * each. It logs the last result and the elapsed milliseconds for each of the four loops. Each
 * deserialize loop parses the string produced by the same library's serialize loop just before it.
 */
using UnityEngine;
using NorvaDex.Json;
using LitJson;

[System.Serializable]
public class TestObj {
    public string name { get; set; }
    public int score { get; set; }
    public bool flag { get; set; }
}

public class TestJson : MonoBehaviour {

    void Start () {
	    int iterations = 100000;
	    int remaining = iterations;

	    TestObj obj = new TestObj( );
	    obj.name = "test_player";
	    obj.score = 1000;
	    obj.flag = true;

	    string str = null;
	    object newObj = null;

	    float curTime = Time.realtimeSinceStartup;
	    // Post-decrement runs the body exactly iterations times, testing 100000 down to 1.
	    while ( remaining-- > 0 ) {
		    str = JSON.Instance.ToJSON(obj);
	    }
	    Debug.Log( str );
	    Debug.Log( "FastJson serialize time : " + ( Time.realtimeSinceStartup - curTime ) * 1000 );

	    remaining = iterations;
	    curTime = Time.realtimeSinceStartup;
	    while ( remaining-- > 0 ) {
		    newObj = JSON.Instance.ToObject( str );
	    }
	    Debug.Log( newObj.GetType( ) );
	    Debug.Log( "FastJson deserialize time : " + ( Time.realtimeSinceStartup - curTime ) * 1000 );

	    remaining = iterations;
	    curTime = Time.realtimeSinceStartup;
	    while ( remaining-- > 0 ) {
		    str = JsonMapper.ToJson( obj );
	    }
	    Debug.Log( str );
	    Debug.Log( "LitJson serialize time : " + ( Time.realtimeSinceStartup - curTime ) * 1000 );

	    remaining = iterations;
	    curTime = Time.realtimeSinceStartup;
	    while ( remaining-- > 0 ) {
		    // The non-generic ToObject returns LitJson's JsonData, so the logged type is not
		    // TestObj.
		    newObj = JsonMapper.ToObject( str );
	    }
	    Debug.Log( newObj.GetType( ) );
	    Debug.Log( "LitJson deserialize time : " + ( Time.realtimeSinceStartup - curTime ) * 1000 );
    }

    void Update () {
    }
}
