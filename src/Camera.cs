/// <summary>
/// カメラのパラメータ記録用クラス。
/// </summary>
public class Camera {

	//カメラ位置。ゲッタは戻り値をパラメータに使うときとかに。
	public Vector3_lite camera_position {
		get { return this.position; }
	}

	public Vector3_lite cameraPos { get { return this.position; } }

	public Vector3_lite playfield_position {
		get { return this.field_position; }
	}

	//注視されてる座標
	public Vector3_lite camera_rotpoint {
		get { return this.rotpoint; }
	}

	//カメラの角度
	public Vector3_lite camera_angle {
		get { return this.angle; }
	}

	//カメラ位置。
	private Vector3_lite position = new Vector3_lite(0f, 0f, -78.0f);
	/// <summary>
	/// The field position is 18 units in front of the camera position on Z: -60 against -78.
	/// </summary>
	private Vector3_lite field_position = new Vector3_lite(0f, 0f, -60.0f);

	//注視されてる座標
	private Vector3_lite rotpoint = new Vector3_lite(0f, 0f, 0f);

	//カメラの回転角度
	private Vector3_lite angle = new Vector3_lite(0f, 0f, 0f);

	/// <summary>
	/// Every property has only a getter, so the values come from the field initializers above.
	/// </summary>
	public Camera() {
	}
}
