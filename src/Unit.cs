/*
 * Base behaviour for a Spine-animated 2D unit that owns its model, physics body, flash effect and
 * lobby status bar, and tracks HP, state, facing and the current animation. Create must run first,
 * because it caches the SkeletonAnimation, Rigidbody2D and flash components that SetDirection,
 * SetAnimation and FlashEffect use. Spawn then activates the unit at a transform and sets its
 * facing. Subclasses drive behaviour through ChangeState, which starts a coroutine for each state
 * and resets the state timer that UpdateUnit advances.
 */
using UnityEngine;
using Spine;

public class Unit : MonoBehaviour
{	
	public enum EAttackType
	{
		Null,
		Melee,
		Range,
	}

	public enum eState
	{
		Spawn,
		Idle,
		Run,
		TargetRun,
		BackRun,
		Attack,
		Damage,
		Stun,
		Death,	
		Skill,
		Result,
	}
	
	public enum eUnitDirection
	{
		LEFT,
		RIGHT,
	}
	
	protected SkeletonAnimation m_model = null;
	protected MeshRenderer m_modelRenderer = null;
	
	// 공격 가능한가?
	protected bool m_attackAble = false;
	
	// HP
	protected int m_curHp = 0;
		
	// 리지드 바디
	protected Rigidbody2D m_rigidbody2D = null;	
	
	// 플래시 효과
	protected ObjFlashEffect m_flashEffect = null;	
	
	// Sound
	protected AudioSource m_sound = null;	
	
	// 상태바
	protected GuiLobbyUnitBar m_guiLobbyUnitBar = null;	

	// 해드 본
	protected Transform m_tmHead = null;
	
	// 스폰 위치
	protected Transform m_tmSpawn = null;	
	protected Transform m_tmSpawnTarget = null;
	
	// 충돌 체크
	protected bool	m_unitCollision = false;
	
	protected Vector3 m_position = Vector3.zero;
	protected Vector3 m_scale = Vector3.one;
	protected Vector3 m_velocity = Vector3.zero;

	// 유닛 상태
	protected eState m_state = eState.Idle;
	
	// 디스포어 컬러
	protected Color m_curDespawnColor = Color.white;
	
	// 상태 타임.
	protected float m_stateTime = 0.0f;
	
	private eUnitDirection m_unitDirection = eUnitDirection.RIGHT;
	
	// 애니메이션.
	protected string m_curAni = string.Empty;
	
	public GuiLobbyUnitBar GuiLobbyUnitBar
	{
		get { return m_guiLobbyUnitBar; }
		set { m_guiLobbyUnitBar = value; }
	}
	
	public eState State
	{
		get { return m_state; }
		set { m_state = value; }
	}
	
	public SkeletonAnimation GetModel()
	{
		return m_model; 
	}

	public Transform TmHead
	{
		get { return m_tmHead; }
	}
	
	public int CurHp
	{
		get { return m_curHp; }
		set { m_curHp = value; }
	}
	
	/// <summary>
	/// A unit is alive only while its HP is above zero, so 0 or negative HP counts as dead.
	/// </summary>
	public bool isAlive()
	{
		if (m_curHp > 0)
		{
			return true;
		}
	
		return false;
	}
	
	public Vector3 GetPosition()
	{
		return this.gameObject.transform.position;
	}
	
	public void SetPosition(Vector3 pos)
	{
		this.gameObject.transform.position = pos;
		m_position = pos;
	}	
	
	/// <summary>
	/// Rotation is absolute: because it resets to identity first, calling SetRotate(90) twice still
	/// gives 90 degrees around Y, not 180.
	/// </summary>
	public void SetRotate(float rotate)
	{
		this.gameObject.transform.rotation = Quaternion.identity;
		this.gameObject.transform.Rotate(0, rotate, 0);
	}
		
	/// <summary>
	/// Destroy only deactivates the object, so a destroyed unit reports false here and can be
	/// spawned again.
	/// </summary>
	public bool isSpawn()
	{
		return this.gameObject.activeSelf;
	}
	
	public eUnitDirection GetDirection()
	{
		return m_unitDirection;
	}
	
	public void SetDirection(eUnitDirection dir)
	{
		m_unitDirection = dir;
		
		// Facing is stored as the sign of the model's x scale, negative for LEFT and positive for
		// RIGHT. The magnitude is kept, so calling twice with the same direction does not flip the
		// model back.
		if (dir == eUnitDirection.LEFT)
		{
			// Flip 하기.
			Vector3 scale = m_model.transform.localScale;
			if (scale.x > 0)
			{
				scale.x = scale.x * -1;				
			}
			m_model.transform.localScale = scale;
		}
		else if (dir == eUnitDirection.RIGHT)
		{
			// Flip 하기.
			Vector3 scale = m_model.transform.localScale;
			if (scale.x < 0)
			{
				scale.x = scale.x * -1;				
			}
			m_model.transform.localScale = scale;
		}
	}
	
	public void SetAnimation(string anim, bool loop)
	{
		// A name the skeleton data does not contain is ignored, leaving m_curAni and the playing
		// animation unchanged.
		if (m_model && HaveAnimation(anim))
		{
			m_curAni = anim;
			
			m_model.state.SetAnimation(0, anim, loop);
		}
	}
	
	public bool IsAniPlay()
	{
		if (string.IsNullOrEmpty(m_curAni))
		{
			return false;
		}	
		if (m_model == null || m_model.state == null || m_model.state.GetCurrent(0) == null)
		{
			return false;
		}
		// Returns true while track 0's elapsed time is below its end time; an empty name or a
		// missing track counts as not playing.
		if (m_model.state.GetCurrent(0).Time < m_model.state.GetCurrent(0).EndTime)
		{
			return true;
		}
		
		return false; 
	}

	bool HaveAnimation(string anim)
	{
		if (m_model && m_model.state.Data.SkeletonData.FindAnimation(anim) != null)
		{
			return true;
		}
		return false;
	}
	
	public void OnAnimationStart(Spine.AnimationState state, int trackIndex) 
	{
	
	}

	public void OnAnimationEnd (Spine.AnimationState state, int trackIndex) 
	{
	
	}

	public void OnAnimationComplete (Spine.AnimationState state, int trackIndex, int loopCount) 
	{
		
	}

	public void OnAnimationEvent (Spine.AnimationState state, int trackIndex, Spine.Event e) 
	{
		
	}
	
	void Awake()
	{
		
	}
		
	void Start()
	{
		 m_tmHead = this.transform.Find("Ui/Head");		
	}
	
	protected virtual void Reset()
	{
		StopAllCoroutines();
		
		m_curDespawnColor = Color.white;
		m_stateTime = 0.0f;
		
	}

	public void FlashEffect(bool enable)
	{
		if(m_flashEffect == null)
		{
			return;
		}

		m_flashEffect.enabled = enable;
	}
	
	public void Create()
	{
		m_curDespawnColor = Color.white;
				
		m_rigidbody2D = this.gameObject.GetComponent<Rigidbody2D>();
        // An existing Rigidbody2D is reused. Either way, gravity and rotation are turned off and
        // collision detection is set to continuous.
        if (m_rigidbody2D == null)
		{
			m_rigidbody2D = this.gameObject.AddComponent<Rigidbody2D>();	
		}
        m_rigidbody2D.gravityScale = 0;
		m_rigidbody2D.fixedAngle = true;
		m_rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
		m_rigidbody2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
				
		m_flashEffect = this.gameObject.GetComponent<ObjFlashEffect>();
		// The flash effect is configured and disabled only when it is newly added; an existing one
		// keeps its own settings.
		if (m_flashEffect == null)
		{
			m_flashEffect = this.gameObject.AddComponent<ObjFlashEffect>();
			m_flashEffect.SetEmis(1.0f);
			m_flashEffect.enabled = false;
		}
		
		m_modelRenderer = this.gameObject.GetComponent<MeshRenderer>();
				
		m_model = GetComponent<SkeletonAnimation>();		
		
		m_position = this.gameObject.transform.position;
		m_scale = this.transform.localScale;
		
		if (m_model != null)
		{					
			m_model.state.Start += OnAnimationStart;
			m_model.state.End += OnAnimationEnd;
			m_model.state.Complete += OnAnimationComplete;
			m_model.state.Event += OnAnimationEvent;
		}
	}
	
	public virtual void SetVisible(bool visible)
	{
		this.gameObject.SetActive(visible);
		
		// The status bar follows visibility only in the lobby stage; in other stages it is left as
		// it is.
		if (StageManager.Instance().CurrentStageID == eStage.Lobby && m_guiLobbyUnitBar != null)
		{
			if (visible)
			{
				m_guiLobbyUnitBar.Open();
			}
			else
			{
				m_guiLobbyUnitBar.Close();
			}
		}
	}
	
	public virtual void Destroy()
	{		
		this.gameObject.SetActive(false);
	}
			
	protected virtual void Update()
	{
				
	}

	public virtual bool Spawn(Transform tm, eUnitDirection dir)
	{
		this.gameObject.SetActive(true);
		SetVisible(true);
		FlashEffect(false);
		
		SetPosition(tm.position);
		SetDirection(dir);
				
		// The position is copied at spawn time, but the spawn transform itself is kept so that
		// later code can refer to it.
		m_tmSpawn = tm;		
		return true;
	}
					
	protected bool GetCalcCritical(PlayerInfo otherUnitInfo)
	{
		// Random.Range with integer arguments excludes the upper bound, so the roll runs from 1 to
		// 100 and a criRate of 25 gives a 25% chance of a critical hit.
		if ( Random.Range(1, 101) <= otherUnitInfo.criRate)
		{
			return true;
		}
		
		return false;
	}
	
	protected void ChangeState(eState state)
	{
		m_stateTime = 0.0f;
		m_state = state;
		
		// The coroutine is found by name, so state Attack starts the method StateAttack.
		// Coroutines from earlier states are not stopped here.
		StartCoroutine("State"+state.ToString());
	}

	protected virtual void UpdateUnit()
	{			
		m_stateTime += Time.deltaTime;		
	}
	
	protected void UpdateTargetRun(Transform tmTarget, float speed)
	{
		m_velocity = tmTarget.position - this.transform.position;
		m_velocity.Normalize();

		Vector3 nextPos = this.transform.position + m_velocity * (speed * Time.deltaTime);
		
		Vector3 tmTargetDir = tmTarget.position - this.transform.position;
		Vector3 nextTargetDir = tmTarget.position - nextPos;	
		
		tmTargetDir.Normalize();
		nextTargetDir.Normalize();
		
		// If this step would pass the target, the direction to the target reverses after the move,
		// so the unit snaps onto the target instead of overshooting. For example, a unit 0.3 away
		// with a 0.5 step lands exactly on the target.
		if (tmTargetDir == nextTargetDir)
		{
			this.gameObject.transform.position = nextPos;	
		}
		else
		{
			this.transform.position = tmTarget.position;
		}	
	}
}
