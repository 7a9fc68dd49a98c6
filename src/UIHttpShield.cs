/*
 * Puts a blocking layer over the UI while an HTTP request runs. GlobalHttpUIShield is a lazily
 * created singleton: ShieldStart pushes the Http window on the main UI controller when one exists,
 * otherwise on the game controller, and the UIHttpShield component on that window sets the
 * Shielding flag. An end call either pops the layer at once, or, for a status code that
 * CanShieldRemove rejects, keeps it up with an error panel until OnSureClick pops it. The flag
 * turns a repeated start or end into a no-op.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalHttpUIShield
{
	// 全局控制http遮罩的类
	private bool isShielding;

	public GlobalHttpUIShield()
	{}

	private static GlobalHttpUIShield gusIst = null;

	public static GlobalHttpUIShield GetInstance() {
		if (gusIst == null)
		{
			gusIst = new GlobalHttpUIShield();
			gusIst.isShielding = false;
		}
		return gusIst;
	}

	public bool Shielding
	{
		get { return isShielding;}
		set { isShielding = value; }
	}

	// 开始网络请求，盖住所有ui
	public void ShieldStart(bool needLoadingImage = false)
	{
		// Shielding is set to true by OnShieldStart, not here; a second start before an end
		// returns early.
		if (isShielding)
		{
			return;
		}

		// 根据情况选择使用UImain 还是UIgame层级的遮罩
		if (UIMainController.GetInstance() == null)
		{
			Debug.Log("KF__ Shield Start");
			UIGameController.GetInstance().PushHttp();
		}
		else
		{
			Debug.Log("KF__ Shield Start");
			UIMainController.GetInstance().PushHttp();
		}
		// 启动菊花遮罩处理  
		UIBaseWindow http = UIWindowManager.GetInstance().GetWindow (UIType.Http);
		// needLoadingImage decides whether the spinning loadingImage is shown.
		http.GetComponent<UIHttpShield> ().OnShieldStart(needLoadingImage);
	}

	public void ShieldEndWithOutStatusCode() {
		if (!isShielding)
		{
			return;
		}
		// Pops with no status check and clears the flag.
		UIBaseWindow http = UIWindowManager.GetInstance().GetWindow (UIType.Http);
		http.GetComponent<UIHttpShield> ().OnShieldEndNow();
	}

	// 结束网络请求，检查返回值，然后决定是否弹出错误页面
	public void ShieldEndWithStatusCode(BrareRa.ResponseData data)
	{
		if (!isShielding)
		{
			return ;
		}
		Debug.Log("KF__ Shield End  22");
		// 检查请求的返回值，然后对遮罩进行处理  
		UIBaseWindow http = UIWindowManager.GetInstance().GetWindow (UIType.Http);
		http.GetComponent<UIHttpShield> ().OnShieldEnd(data);
	}
}

public class UIHttpShield : UIBaseWindow {
	private Text tipText ;
	private GameObject errorPanelGo ;
	private GameObject sureBtnGo ;
	private Image loadingImage;
	private bl_LoadingEffect loadingGo;
	private BrareRa.StatusCode endCode;
	private bool localRotate = false;

	private void Awake() {
		tipText = GameUtility.FindDeepChild<Text>(gameObject,"Text-Tip") ;
		errorPanelGo = GameUtility.FindDeepChild(gameObject,"ErrorPanel").gameObject;
		sureBtnGo = GameUtility.FindDeepChild(gameObject,"Button-Sure").gameObject;
		loadingGo = bl_LoadingUtils.GetLoading(1001);		// 开启等待图
		loadingImage = GameUtility.FindDeepChild<Image>(gameObject,"loadingImage");

		EventTriggerListener.OnClickAdd(sureBtnGo, OnSureClick);
	}

	public void OnSureClick() {
		AudioManager.defaultManager.PlayEffect(EffectType.Button);
		// An invalid login clears every window on the active controller and reloads the Loading
		// scene; any other code only pops the shield.
		if (endCode == BrareRa.StatusCode.LOGIN_INVALID)  // 登录信息无效,直接返回第0场景
		{
			// 登录无效后，所有弹出的遮罩都弹出。
			if (UIMainController.GetInstance() != null) {
				UIMainController.GetInstance().PopHttp () ;
				UIMainController.GetInstance ().Clear ();
			} else {
				UIGameController.GetInstance().PopHttp();
				UIGameController.GetInstance().Clear ();
			}
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Loading");
		}
		// 需要点击的都需要弹出一个遮罩，所以这里只需要弹出菊花遮罩
		else if (UIMainController.GetInstance() != null) {
			UIMainController.GetInstance().PopHttp () ;
		}
		else {
			UIGameController.GetInstance().PopHttp();
		}
	}

	/// <summary>
	/// Resets the window for a new request: the error panel hides, loadingImage shows at zero
	/// rotation only when asked for, and the loading effect is switched on if it was found.
	/// </summary>
	public void OnShieldStart(bool localRotate = false) {
		if (loadingGo != null) {
			loadingGo.isLoading = true;
		}
		loadingImage.gameObject.SetActive(false);
		this.localRotate = localRotate;
		if (this.localRotate) {
			loadingImage.gameObject.SetActive(true);
			loadingImage.transform.localEulerAngles = Vector3.zero;
		}
		errorPanelGo.SetActive(false);

		GlobalHttpUIShield.GetInstance ().Shielding = true;
	}

	public void OnShieldEnd(BrareRa.ResponseData data) {
		// The code is kept so that OnSureClick can tell a login failure apart from other errors.
		endCode = (BrareRa.StatusCode)data.code;
		localRotate = false;
		loadingImage.gameObject.SetActive(false);
		// 如果状态码合法
		if (BrareRa.HttpHelper.CanShieldRemove(endCode))
		{
			// 如果状态码合法，或不需要弹出菊花遮罩，直接弹出
			if (UIMainController.GetInstance() != null) {
				UIMainController.GetInstance().PopHttp () ;
			}
			else {
				UIGameController.GetInstance().PopHttp();
			}
		}
		else
		{
			// 如果状态码不合法，显示错误面板
			errorPanelGo.SetActive(true);
			// 获取错误信息，显示在面板上
			tipText.text = BrareRa.HttpHelper.LogError(data);
		}
		// The flag is cleared on both branches, so a new ShieldStart can push again even while the
		// error panel still waits for its button.
		if (loadingGo != null) {
			loadingGo.isLoading = false;
		}
		GlobalHttpUIShield.GetInstance ().Shielding = false;
	}

	public void OnShieldEndNow() {
		if (UIMainController.GetInstance() != null) {
			UIMainController.GetInstance().PopHttp () ;
		}
		else {
			UIGameController.GetInstance().PopHttp();
		}
		if (loadingGo != null) {
			loadingGo.isLoading = false;
		}
		GlobalHttpUIShield.GetInstance ().Shielding = false;
	}

	public override void OnWindowEnable ()
	{
	}

	/// <summary>
	/// Spins loadingImage 5.5 degrees clockwise per frame, so its speed follows the frame rate;
	/// when it is not rotating, it is hidden every frame.
	/// </summary>
	private void Update(){
		// 网络等待转圈
		if (localRotate) {
			loadingImage.transform.Rotate(new Vector3(0,0,-5.5f));
		} else {
			loadingImage.gameObject.SetActive(false);
		}
	}
}
