/*
 * Keeps the orbit camera's target inside a region that follows the first maid's pelvis bone. Start
 * caches the UltimateOrbitCamera found on the main camera. Each frame, Update moves the region
 * center to the pelvis. LateUpdate, which runs after that, clamps the target to a sphere or box
 * chosen by m_limitType and then raises it to a floor height. Every correction goes through
 * SetTargetPos.
 */
using UnityEngine;

public class CameraOverLimiter : MonoBehaviour
{

	[SerializeField]
	private LimitType m_limitType;

	[SerializeField]
	private float	m_limitUnderY;

	private UltimateOrbitCamera m_uocCamera;

	private Vector3 m_cameraTargetPos;

	public Vector3 Center
	{
		get
		{
			return this.m_center;
		}
		set
		{
			this.m_center = value;
		}
	}


	public Vector3 Size
	{
		get
		{
			return this.m_size;
		}
		set
		{
			this.m_size = value;
		}
	}


	public LimitType limitType
	{
		get
		{
			return this.m_limitType;
		}

		set
		{
			this.m_limitType = value;
		}
	}

	public float LimitRadius
	{
		get
		{
			return this.m_limitRadius;
		}
		set
		{
			this.m_limitRadius = value;
		}
	}

	public float LimitUnderY
	{
		get
		{
			return m_limitUnderY;
		}
		set
		{
			m_limitUnderY = value;
		}
	}

	// Use this for initialization
	private void Start()
	{
		// Looked up once, and every later frame uses this cached reference.
		this.m_uocCamera = GameMain.Instance.MainCamera.GetComponent<UltimateOrbitCamera>();
		
		//最初のカメラターゲットの位置をストア
		if ( this.m_uocCamera != null )
			this.m_cameraTargetPos = this.m_uocCamera.target.transform.position;

	}
	
	// Update is called once per frame
	private void Update ()
	{
		// Maid index 0 drives the center. If she or her pelvis bone is missing, the center keeps
		// its last value, which is the serialized default at first.
		Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
		if( maid != null )
		{
			Transform pelvis_bone = maid.body0.GetBone( "Bip01 Pelvis" );
			if ( pelvis_bone != null )
				this.m_center = pelvis_bone.position;
		}

		this.m_cameraTargetPos = this.m_uocCamera.target.position;
	}
	
	private void LateUpdate()
	{
		// LimitType.None matches no case, so only the floor check below applies.
		switch( this.m_limitType )
		{
			case LimitType.Sphire:
				this.LimitSphire();
				break;
			case LimitType.Cuboid:
				this.LimitCuboid();
				break;
		}
		
		// カメラターゲットが地面にめり込まないように制限
		if( this.m_uocCamera.target.position.y < this.m_limitUnderY )
		{
			// This runs after the shape limit, so the floor wins. With a sphere, lifting y can
			// leave the target outside the radius until the next frame.
			Vector3 pos = this.m_uocCamera.target.position;
			pos.y = this.m_limitUnderY;
			this.m_uocCamera.SetTargetPos( pos );
		}
		
		this.m_cameraTargetPos = this.m_uocCamera.target.position;
	}

	//リセット
	public void ResetPosition()
	{
		// Snaps the target to the current center, which is the pelvis position from the latest
		// Update.
		if( this.m_uocCamera != null )
			this.m_uocCamera.SetTargetPos( this.m_center );
	}

	//球体での制限
	private void LimitSphire()
	{
		float distance = Vector3.Distance( this.m_center, this.m_uocCamera.target.position );
		if( distance > this.m_limitRadius )
		{
			// Moves the target back along the line to the center by the overshoot. Example: center
			// (0,0,0), radius 1, target (3,0,0) gives distance 3 and dist -2, so the target
			// becomes (3,0,0) + (-1,0,0)*2 = (1,0,0), on the surface.
			float dist = this.m_limitRadius - distance;
			Vector3 dir = ( this.m_center - this.m_uocCamera.target.position).normalized;
			Vector3 target = this.m_uocCamera.target.position + dir * Mathf.Abs(dist);
			
			this.m_uocCamera.SetTargetPos( target );
		}
		
		this.m_cameraTargetPos = this.m_uocCamera.target.position;
	}

	//直方体での制限
	private void LimitCuboid()
	{
		//sizeの値は直方体のまま
		float clampMaxX		= this.m_center.x + ( this.m_size.x / 2 );
		// Size is the full edge length, so half of it goes on each side. Example: center.x 0 and
		// size.x 2 clamp x to [-1, 1].
		float clampMinX		= this.m_center.x - ( this.m_size.x / 2 );
		float clampMaxY		= this.m_center.y + ( this.m_size.y / 2 );
		float clampMinY		= this.m_center.y - ( this.m_size.y / 2 );
		float clampMaxZ		= this.m_center.z + ( this.m_size.z / 2 );
		float clampMinZ		= this.m_center.z - ( this.m_size.z / 2 );
		
		Vector3 pos = this.m_uocCamera.target.position;
		pos.x = pos.x > clampMaxX ? clampMaxX : pos.x;
		pos.x = pos.x < clampMinX ? clampMinX : pos.x;
		pos.y = pos.y > clampMaxY ? clampMaxY : pos.y;
		pos.y = pos.y < clampMinY ? clampMinY : pos.y;
		pos.z = pos.z > clampMaxZ ? clampMaxZ : pos.z;
		pos.z = pos.z < clampMinZ ? clampMinZ : pos.z;
		
		//ターゲットに代入
		if( pos != this.m_uocCamera.target.position )
			this.m_uocCamera.SetTargetPos( pos );
	}

	/// <summary>
	/// Selects the clamp that LateUpdate applies. The floor limit applies in every mode.
	/// </summary>
	public enum LimitType
	{
		None,
		Sphire,
		Cuboid
	}


	/// <summary>
	/// Serialized defaults: the center is at the origin until a pelvis bone is found, the box is
	/// 1×1×1 and the radius is 1.
	/// </summary>
	[SerializeField]
	private Vector3 		m_center = Vector3.zero;

	[SerializeField]
	private Vector3			m_size = Vector3.one;

	[SerializeField]
	private float 			m_limitRadius = 1.0f;

}
