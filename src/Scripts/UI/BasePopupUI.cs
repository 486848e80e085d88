/*
 * Popup base that also switches its parent dialog and a Background object found under that parent,
 * alongside BaseUI's own toggling.
 */
using UnityEngine;

public abstract class BasePopupUI : BaseUI {
	/// <summary>
	/// Static cache: the first Background found is reused by all popups while it exists.
	/// </summary>
	private static GameObject _back;
	public bool enabledBackground = true;
	
	public override void Show ()
	{
		parentEnabled = true;
		base.Show ();
	}
	
	public override void RemoveSelf ()
	{
		base.RemoveSelf ();		
		parentEnabled = false;
	}
	
	protected bool parentEnabled {
		get{return transform.parent.gameObject.active;}
		set {
			GameObject dlg = transform.parent.gameObject;
			dlg.active = value;
			// The background is shown only while the dialog is on and enabledBackground is set.
			background.active = (value && enabledBackground);
		}
	}

	protected GameObject background {
		get {
			if (_back == null) {
				_back = transform.parent.Find ("Background").gameObject;
			}
			return _back;
		}
	}
	
}
