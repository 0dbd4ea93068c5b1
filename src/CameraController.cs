/*
 * Moves the scene camera each frame toward a followed transform, keeping it inside the current
 * room's camera-limit box, and adds a decaying random shake and an optional smooth wobble on top.
 * Follow must be called before LateUpdate does anything. LateUpdate computes the next position,
 * updates the shake and wobble offsets, then hands the position to MoveTo. MoveTo clamps it
 * through applyLimits and writes the result, plus both offsets, to the camera; the shake offset is
 * also copied to a UI rect.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	public RectTransform	m_ShakeUIRectTransform;

	public bool wobble {
		get;
		set;
	}

	private Vector2	m_ShakeOffset = Vector2.zero;
	private Vector2	m_WobbleOffset = Vector2.zero;
	/// <summary>
	/// Seconds a shake lasts; it is also the divisor that scales the shake strength down to zero.
	/// </summary>
	private float	m_shakeTimerMax = .8f;
	private Vector2 m_Position;
	private Vector2 m_TargetPosition;
	private Vector2 m_CameraPosition;
	private Transform m_Followed;
	private float m_FollowSpeed;
	private float m_shakeTimer;
	private float m_WobbleTimer;

	public void Follow(Transform follow, float speed) {
		m_FollowSpeed = speed;
		m_Followed = follow;
	}

	public void MoveTo(Transform cameraPosition) {
		MoveTo(cameraPosition.position);		
	}

	/// <summary>
	/// True only while following and at least one unit away from the last clamped target.
	/// </summary>
	public bool isPanInProgress() {
		return m_Followed != null && Vector2.Distance(m_CameraPosition, m_TargetPosition) >= 1;
	}

	public void shake(){
		m_shakeTimer = m_shakeTimerMax;
	}

	public void MoveTo(Vector3 cameraPosition) {
		m_CameraPosition = applyLimits(cameraPosition);
		// The UI element receives the same shake offset as the camera, so the two shake together.
		m_ShakeUIRectTransform.anchoredPosition = m_ShakeOffset;
		Game.sceneCamera.transform.position = new Vector3(m_CameraPosition.x, m_CameraPosition.y, Game.sceneCamera.transform.position.z) + (Vector3)m_WobbleOffset + (Vector3)m_ShakeOffset;
	}

	/// <summary>
	/// Returns the position unchanged when there is no room list or the current room has no limit
	/// collider.
	/// </summary>
	public Vector2 applyLimits(Vector2 cameraPosition) {
		if (RoomList.Instance == null)
			return cameraPosition;

		BoxCollider2D limitCamera = RoomList.currentRoom.m_CameraLimit;
		if (limitCamera != null) {
			// The view is taken as 144 units tall and as wide as that times the aspect ratio; at
			// 16:9 that is 256 units.
			float screenSizeY = 2f * 72f;
			float screenSizeX =  screenSizeY * Camera.main.aspect;
			// The collider's world-space bounds are its transform position plus its offset, minus
			// or plus half its size.
			Vector2 limitMin = (Vector2)limitCamera.transform.position + new Vector2(limitCamera.offset.x - limitCamera.size.x / 2f, limitCamera.offset.y - limitCamera.size.y / 2f);
			Vector2 limitMax = (Vector2)limitCamera.transform.position + new Vector2(limitCamera.offset.x + limitCamera.size.x / 2f, limitCamera.offset.y + limitCamera.size.y / 2f);

			cameraPosition.x = limitCameraCoord(cameraPosition.x, screenSizeX, limitMin.x, limitMax.x);
			cameraPosition.y = limitCameraCoord(cameraPosition.y, screenSizeY, limitMin.y, limitMax.y);
		}

		return cameraPosition;
	}

	/// <summary>
	/// Nothing moves, shakes or wobbles unless a followed transform is set.
	/// </summary>
	void LateUpdate() {
		if (m_Followed != null) {
			// The step is follow speed × 80 units per second; at speed 1 and 60 fps the camera
			// moves about 1.33 units per frame.
			float speed = m_FollowSpeed * 80f;
			m_TargetPosition = applyLimits(m_Followed.transform.position);
			Vector2 newPosition = Vector2.MoveTowards(m_CameraPosition, m_TargetPosition, Time.deltaTime * speed);

			if (m_shakeTimer > 0){
				m_shakeTimer = Mathf.MoveTowards(m_shakeTimer, 0, Time.deltaTime);

				float shakeForce = 5;
				// Each frame picks a new random direction of up to 5 units per axis.
				m_ShakeOffset = new Vector2( Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * shakeForce;
				// The strength falls linearly with the remaining time. On the frame the timer
				// reaches 0 the factor is 0, so the offset ends at zero.
				m_ShakeOffset *= m_shakeTimer / m_shakeTimerMax;
			}

			Vector2 wobbleTarget = Vector2.zero;
			if (wobble) {
				m_WobbleTimer += Time.deltaTime * 3f;
				float wobbleStrength = 8;
				wobbleTarget = new Vector2(Mathf.Sin(m_WobbleTimer + 1f) * Random.Range(.8f, 1.2f), Mathf.Cos(m_WobbleTimer * 1.2f) * Random.Range(.8f, 1.2f)) * wobbleStrength;
			}
			// Eases toward the target every frame, so switching wobble off glides back to no
			// offset instead of snapping.
			m_WobbleOffset = Vector2.Lerp(m_WobbleOffset, wobbleTarget, Time.deltaTime * 6f);

			MoveTo(newPosition);
		}
	}

	/// <summary>
	/// Limits one axis so the view stays inside [limitMin, limitMax]. If the box is narrower than
	/// the view, the camera is centred on it: limits 0..100 with a view of 144 give 50. Otherwise
	/// the centre is clamped half a view from each edge: limits 0..400 give a range of 72..328.
	/// </summary>
	private float limitCameraCoord(float v, float screenSize, float limitMin, float limitMax) {
		if (limitMax - limitMin < screenSize ) {
			v = (limitMax + limitMin) / 2f;
		} else {
			v = Mathf.Clamp(v, limitMin + screenSize / 2f, limitMax - screenSize / 2f);
		}
		return v;
	}
}
