/*
 * Simulates a springy bone. Each frame a simulated point is pulled toward a target point along
 * boneAxis, the bone turns to face it, and its scale can squash, stretch and narrow.
 * LateUpdateSelf does all of this. It is not a Unity message, so another component must call it
 * each frame after Awake has cached the rest rotation, the parent and the "_sub" child.
 * BlendValueON scales the whole effect. BlendValueON2, derived from m_fMuneYawaraka, blends
 * between the target and the simulated point. BlendValue shifts stiffness and offsets. The _sub
 * child's roll is updated even while the effect is off.
 */
using UnityEngine;

// ********************************************************************************
//
/// jiggleBone
/**
 \brief
 ゆれ物実装用
*/
//
// ********************************************************************************

public class jiggleBone : MonoBehaviour
{
	public bool debugMode = false;

	public float BlendValue = 0.0f;				// 移動値
	public float BlendValue2 = 0.0f;			// 移動値
	public float MuneYori = 0.0f;				//胸中心への寄り率
	public float MuneUpDown = 0.0f;				//胸中心への寄り率
	public float MuneYori_f = 0.0f;				//胸中心への寄り率
	public float MuneUpDown_f = 0.0f;			//胸中心への寄り率
	private Quaternion defQtn;					// 初期持ち回転値
	public bool m_bEnableScaleX = false;		// ScaleX機能
	public float m_fMuneScaleRate = 0.0f;		// BlendValueからScaleXへの変換レート
	private Transform m_trParent = null;		// 親ボーンTrans
	private Transform m_trSub = null;			// Sub回転用
	public bool boWarpInit = false;				// Warp初回時処理
	private float m_fBackBlendValueON2;			// ON2の前回値

	private Vector3 dynamicPos = new Vector3 ();		// more responsive jigglebone
	public bool boBRA = true;
	public float BlendValueON = 1.0f;
	public float BlendValueON2 = 1.0f;
	public Vector3 boneAxis = new Vector3(-1.0f, 0.0f, 0.0f);		// local pointer to the target
	public float targetDistance = 0.7f;				// length of the jigglebone
	public float[] bStiffness = { 0.22f, 0.055f };
	public float[] bStiffnessBRA = { 0.27f, 0.070f };
	public float bMass = 0.4f;					// dynamic equation
	public float bDamping = 0.3f;				// friction of the jigglebone
	public float bGravity = 0.1f;				// 重力
	private Vector3 force = new Vector3 ();             // spring force
	private Vector3 acc = new Vector3 ();             // acceleration
	private Vector3 vel = new Vector3 ();             // velocity	
	public bool SquashAndStretch = true;
	public float sideStretch = -0.2f;				// Squash and stretch for the plane  with normal [0,1,0]
	public float frontStretch = 0.3f;				// Squash and stretch for the plane  with normal [1,0,0] or [0,0,1]
	public float MuneL_y = 1.0f;
	public float m_fMuneYawaraka = 0.5f;		// 揺れ具合(胸の柔らかさ)
	public float m_fLimitRot = 0.3f;
	public float m_fLimitRotDecay = 0.8f;
	public float m_fScaleX = 1.0f;				// jigglebone Scale(X)
	public float m_fScaleDotRateLimit = 0.8f;	// これ以上傾いてたらScaleX減少
	public float m_fScaleMinus = 0.2f;			// ScaleX減少値


	void Awake()
	{
		//最初に移動する座標に、ジグルボーンを移動し、保存
		Vector3 nowBonePosM = transform.position + transform.TransformDirection(new Vector3(boneAxis.x * targetDistance, boneAxis.y * targetDistance, boneAxis.z * targetDistance));
		// Starting at the target avoids a jump on the first frame. With the default boneAxis
		// (-1,0,0) and targetDistance 0.7, the point is 0.7 units along local -X.
		// TransformDirection ignores scale, so the distance stays 0.7 in world units.
		dynamicPos = nowBonePosM;

		defQtn = transform.localRotation;

		if (transform.name == "Mune_R")
		{
			// -1 mirrors both the roll passed to Rotate and the sign of the _sub offset for the
			// right side.
			MuneL_y = -1.0f;
		}

		m_trParent = transform.parent;

		// "自身の名前" + "_sub" のトランスフォームを探して保存
		m_trSub = transform.Find(transform.name + "_sub");
		if(null == m_trSub) NDebug.Assert("transform.name の下に" + transform.name + "_sub がありません。", false);
	}

	public void LateUpdateSelf()
	{
		if (0.0f < BlendValueON)
		{
			// Softness above 0.5 makes the point heavier and less damped: 0.75 gives fTmp 0.5,
			// bMass 0.95 and bDamping 0.155. Below 0.5 only BlendValueON2 falls, e.g. 0.25 gives
			// 0.5.
			if (0.5f <= m_fMuneYawaraka)
			{
				float fTmp = (m_fMuneYawaraka - 0.5f) / 0.5f;
				bMass = 0.4f + (1.5f - 0.4f) * fTmp;
				bDamping = 0.3f - (0.3f - 0.01f) * fTmp;
				BlendValueON2 = 1.0f;
			}
			else
			{
				float fTmp = (m_fMuneYawaraka / 0.5f);
				bMass = 0.4f;
				bDamping = 0.3f;
				BlendValueON2 = fTmp;
			}
			//reset the target position
			transform.localRotation = defQtn;

			// このjigglebone用ボーンへのvectorを算出
			Vector3 worldBoneTarget = transform.TransformDirection(new Vector3(boneAxis.x * targetDistance, boneAxis.y * targetDistance, boneAxis.z * targetDistance));

			// The rotation was first reset to defQtn, so the target and up vector do not include
			// last frame's look rotation.
			Vector3 upVector = transform.TransformDirection(new Vector3(0, 1, 0));

			//ジグルボーンのベクトルを移動させる位置を算出。
			Vector3 nowBonePos = transform.position + transform.TransformDirection(new Vector3(boneAxis.x * targetDistance, boneAxis.y * targetDistance, boneAxis.z * targetDistance));
			float fSubtleMove = 0.5f;
			float fSubtleMove_BRA = bStiffness[1];
			float fSubtleMove_BRA1 = bStiffness[0];
			// BRA mode uses the bStiffnessBRA pair and a 0.7 exponent instead of 0.5.
			if (boBRA)
			{
				fSubtleMove_BRA = bStiffnessBRA[1];
				fSubtleMove_BRA1 = bStiffnessBRA[0];
				fSubtleMove = 0.7f;
			}
			//BlendValueに応じて硬さを補間する
			float mom = Mathf.Pow(BlendValue / 1.3f, fSubtleMove);
			// Stiffness blends from index 0 at BlendValue 0 to index 1 at BlendValue 1.3, with mom
			// = (BlendValue / 1.3)^exponent. For BRA with BlendValue 0.65, mom ≈ 0.616 and
			// stiffness ≈ 0.147.
			force.x = (nowBonePos.x - dynamicPos.x) * (fSubtleMove_BRA * mom + (1.0f - mom) * fSubtleMove_BRA1);
			acc.x = force.x / bMass;
			vel.x += acc.x * (1.0f - bDamping);
			force.y = (nowBonePos.y - dynamicPos.y) * (fSubtleMove_BRA * mom + (1.0f - mom) * fSubtleMove_BRA1);
			// Gravity acts only on world Y, 0.01 per frame with the default bGravity 0.1.
			force.y -= bGravity / 10.0f;
			acc.y = force.y / bMass;
			vel.y += acc.y * (1.0f - bDamping);
			force.z = (nowBonePos.z - dynamicPos.z) * (fSubtleMove_BRA * mom + (1.0f - mom) * fSubtleMove_BRA1);
			acc.z = force.z / bMass;
			vel.z += acc.z * (1.0f - bDamping);

			//前回値と異なる場合は揺れ物計算のリセット
			if (m_fBackBlendValueON2 != BlendValueON2)
			{
				force = Vector3.zero;
				acc = Vector3.zero;
				vel = Vector3.zero;
				m_fBackBlendValueON2 = BlendValueON2;
			}

			// Snaps the point onto the target with no motion for this one frame. The flag is
			// cleared at the end of the active branch.
			if (boWarpInit == true)
			{
				force = Vector3.zero;
				acc = Vector3.zero;
				vel = Vector3.zero;
				dynamicPos = nowBonePos = transform.position + transform.TransformDirection(new Vector3(boneAxis.x * targetDistance, boneAxis.y * targetDistance, boneAxis.z * targetDistance));
			}

			Vector3 tmpDynamicPos = dynamicPos;
			tmpDynamicPos += force;
			tmpDynamicPos += vel;
			// Projects the predicted point onto the 0.7-long target direction. If it is also 0.7
			// away, the 0.3 limit trips beyond about 52°, and force and velocity shrink by 0.8
			// before being applied.
			if (Vector3.Dot(tmpDynamicPos - transform.position, nowBonePos - transform.position) < m_fLimitRot)
			{
				force *= m_fLimitRotDecay;
				vel *= m_fLimitRotDecay;
			}
			dynamicPos += force;
			dynamicPos += vel;

			// Slerps between the two positions: BlendValueON2 0 pins the point to the target, and
			// 1 uses the simulated point fully.
			dynamicPos = Vector3.Slerp(nowBonePos, dynamicPos, BlendValueON2);			// ON2のラストスムース処理

			transform.LookAt(dynamicPos, upVector);

			// After LookAt, adds a fixed 90° yaw plus yaw and roll offsets scaled by BlendValue.
			transform.Rotate(0, 90 - MuneYori * BlendValue, -MuneUpDown * MuneL_y * BlendValue);

			Quaternion qtn = transform.localRotation;						// 現状の回転値を退避
			// BlendValueON 0 keeps the rest rotation, and 1 keeps the full jiggle rotation.
			transform.localRotation = Quaternion.Slerp(defQtn, qtn, BlendValueON);

			if (SquashAndStretch)
			{
				Vector3 difvec = dynamicPos - nowBonePos;

				// squash and stretch = Hook's law over a world space axis with zero rest distance
				float val = difvec.magnitude;

				float SasX;
				// Axes with a zero boneAxis component use sideStretch, the others frontStretch.
				// With the defaults and an offset of 0.1, X becomes 1.03 and Y and Z 1.02.
				if (boneAxis.x == 0)
					SasX = 1 + (-val) * sideStretch;
				else
					SasX = 1 + (val) * frontStretch;

				float SasY;
				if (boneAxis.y == 0)
					SasY = 1 + (-val) * sideStretch;
				else
					SasY = 1 + (val) * frontStretch;

				float SasZ;
				if (boneAxis.z == 0)
					SasZ = 1 + (-val) * sideStretch;
				else
					SasZ = 1 + (val) * frontStretch;

				// localScale is overwritten every frame while SquashAndStretch is on, replacing
				// scale set elsewhere.
				transform.localScale = new Vector3(SasX, SasY, SasZ);

				// jigglebone Scale(X)
				if (m_bEnableScaleX)
				{
					// 親ボーンの向きを確認
					float fDot = Vector3.Dot( Vector3.up, m_trParent.up );
					// Narrowing applies only when the parent's up is within about 37° of world up
					// (dot ≥ 0.8) and BlendValue exceeds 0.7. Dot 0.9, BlendValue 1.0 and
					// BlendValueON 1 give a rate of 0.5 and m_fScaleX 0.95. Dot 1 with BlendValue
					// 1.3 gives 0.8.
					if( m_fScaleDotRateLimit <= fDot ){
						if( 0.7f < BlendValue )
						{
							m_fMuneScaleRate = ( BlendValue - 0.7f ) / ( 1.3f - 0.7f );
							m_fScaleX = 1.0f - m_fScaleMinus * ( ( fDot - m_fScaleDotRateLimit ) / ( 1.0f - m_fScaleDotRateLimit ) ) * m_fMuneScaleRate * BlendValueON;
						}
						else
						{
							m_fScaleX = 1.0f;
						}
					}else{
						m_fScaleX = 1.0f;
					}
					// Multiplies the squash X just computed, leaving Y and Z as they are.
					transform.localScale = new Vector3(transform.localScale.x * m_fScaleX, transform.localScale.y, transform.localScale.z);
				}
			}
			if (debugMode)
			{
				Debug.DrawRay(transform.position, worldBoneTarget, Color.blue);
				Debug.DrawRay(transform.position, upVector, Color.green);
				Debug.DrawRay(nowBonePos, Vector3.up * 0.2f, Color.yellow);
				Debug.DrawRay(dynamicPos, Vector3.up * 0.2f, Color.red);
			}

			if (boWarpInit == true) boWarpInit = false;
		}
		else
		{
			// Makes the next active frame reset all motion and warp the point to the target.
			m_fBackBlendValueON2 = -1.0f;
			boWarpInit = true;
		}

		//SubProp
		Transform tr = transform.parent;
		// 0 when the parent's up is vertical, 1 when it is horizontal.
		float dotY = 1 - Mathf.Abs(Vector3.Dot(tr.up, Vector3.down));
		float offsetRad = dotY * -MuneL_y * 0.8f;
		offsetRad += BlendValue2 * (BlendValue * 0.5f);
		float fBlendCapped = BlendValue;
		if (fBlendCapped > 1.0f)
		{
			fBlendCapped = 1.0f;
		}
		// For the left side with a horizontal parent, BlendValue2 0, BlendValue 1 and BlendValueON
		// 1, this gives -0.8 + π ≈ 2.34. With BlendValueON 0 only π remains.
		offsetRad = offsetRad * fBlendCapped * BlendValueON;
		offsetRad += Mathf.PI;
		// EulerRotation takes radians, so π is a half turn about local Z.
		m_trSub.localRotation = Quaternion.EulerRotation(0, 0, offsetRad);
	}
}
