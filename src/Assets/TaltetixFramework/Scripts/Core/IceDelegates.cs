/// <summary>
/// Holds delegate types for void callbacks taking nothing, an int, a string or GameObject.
/// </summary>
public sealed class IceDelegates {
	private IceDelegates() {}
	public delegate void VOID_NON_PARAMS_FUNC();

	public delegate void VOID_INT_PARAM_FUNC(int data);

    public delegate void VOID_STRING_PARAM_FUNC(string data);

    public delegate void VOID_GAMEOBJECT_PARAM_FUNC(UnityEngine.GameObject data); 
}
