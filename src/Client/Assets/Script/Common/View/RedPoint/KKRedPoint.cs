using UnityEngine;

public class KKRedPoint : MonoBehaviour {

	public KKRedPoint.RedKey key;
	private string _id;
	private long _checkTime;
	public GameObject view;

	public enum RedKey {
		empty,
		taskIcon,
		taskMainBtn,
		taskDayBtn,
		taskAchBtn,
		taskRewardBtn,
		taskAchGet,
		taskDayGet,
	}

	public void setRedId(RedKey key) {
		if (key == RedKey.empty)
			return;
		_id = key.ToString();
	}

	public void setRedId(string id) {
		_id = id;
	}


	void Start() {
		setRedId(key);
		SetEnable (false);
	}

	public void Update () {
		if (_id == null || _id.Length <= 0)
			return;
		if (view == null)
			return;

		long currTime = System.DateTime.Now.Ticks;
		long diff = (long)((currTime - _checkTime) * 0.0001);
		if (diff < 1000)
			return;
		_checkTime = currTime;
		bool ret = GetInstance().IsEnabled (_id);
		SetEnable (ret);
	}

	/// <summary>
	/// Sets the enable.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void SetEnable(bool enable) {
		if (view == null || view.activeSelf == enable)
			return;
		view.SetActive(enable);
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	protected static KKRedPointManager<string> GetInstance () {
		return TorvoNia.Singleton<KKRedPointManager<string>>.GetInstance ();
	}

	/// <summary>
	/// Register the specified id, parent and enable.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public static bool Register (string id, string parent, bool enable) {
		return GetInstance ().Register(id, parent, enable);
	}

	/// <summary>
	/// Unregister the specified id.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static bool Unregister (string id) {
		return GetInstance ().Unregister(id);
	}

	/// <summary>
	/// Register the specified id, parent and enable.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public static bool Register (RedKey id, RedKey parent, bool enable) {
		return Register (id.ToString (), parent.ToString (), enable);
	}
	
	/// <summary>
	/// Register the specified id, parent and enable.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public static bool Register (string id, RedKey parent, bool enable) {
		return Register (id, parent.ToString (), enable);
	}
	
	/// <summary>
	/// Register the specified id, parent and enable.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public static bool Register (RedKey id, string parent, bool enable) {
		return Register (id.ToString (), parent, enable);
	}

	/// <summary>
	/// Unregister the specified key.
	/// </summary>
	/// <param name="id">Key.</param>
	public static bool Unregister (RedKey key) {
		return Unregister (key.ToString());
	}

	/// <summary>
	/// Checks the enable.
	/// </summary>
	/// <returns><c>true</c>, if enable was checked, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public static bool checkEnable(string id) {
		return GetInstance ().IsEnabled(id);
	}
	
	/// <summary>
	/// Checks the enable.
	/// </summary>
	/// <returns><c>true</c>, if enable was checked, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public static bool checkEnable(RedKey id) {
		return GetInstance ().IsEnabled(id.ToString());
	}

}
