/*
 * Drives a monster through coroutine states. Spawn walks to a target position, Idle waits out the
 * attack cooldown and picks a random hero, and Attack, TargetRun and BackRun perform melee or
 * ranged attacks timed by frame values from the FSM table; Damage and Death play reactions and a
 * fade-out. Each state coroutine loops once per frame while m_state keeps its value, calls
 * UpdateUnit each pass, and hands the new m_state to ChangeState on exit. The FSM table's Attack
 * row, looked up by the monster's Character, feeds several states, and OnTriggerStay2D sets the
 * contact flag the run logic checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitMonster : Unit
{
    // Common
    protected MonsterInfo		m_monsterInfo				= new MonsterInfo();
	protected TableMonster.Param			m_dataMonster;

    private UnitCharacter		m_targetHero;
    /// <summary>
    /// Seconds left before Idle may start another attack: set to AttackCoolTime when Attack begins
    /// and reduced only while Idle.
    /// </summary>
    private float				m_currentAttackCoolTime;

	/// <summary>
	/// Destination of the Spawn walk and the return point for melee back-movement and BackRun.
	/// </summary>
	private Transform			m_targetSpawnPos;

	private GuiGameUnitBar								m_uiGameUnitBar;

    public GuiGameUnitBar UiGameUnitBar { get { return m_uiGameUnitBar; } set { m_uiGameUnitBar = value; } }

	public Transform TargetSpawnPos {
		set {
			m_targetSpawnPos = value;
		}
	}
    
	public TableMonster.Param DataMonster { get { return m_dataMonster; } }

    public UnitMonster()
    {
    }

	/// <summary>
	/// Must run before Spawn, which fails while m_dataMonster is null; it fills stats and full HP
	/// and enters Spawn.
	/// </summary>
	public void Create( TableMonster.Param dataUnit )
    {
        Create();
        
        m_monsterInfo.hp                = dataUnit.Hp;
        m_monsterInfo.atk               = dataUnit.Atk;
        m_monsterInfo.def               = dataUnit.Def;
        m_monsterInfo.criRate           = dataUnit.CriRate;

        m_dataMonster = dataUnit;        
        m_curHp = dataUnit.Hp;

		m_state				= eState.Spawn;
		ChangeState( m_state );
    }

    public override void Destroy()
    {
        base.Destroy();
		// Runs after base cleanup and removes the GameObject immediately instead of at frame end.
		DestroyImmediate( gameObject );
    }

    protected override void Reset()
    {
        base.Reset();
        
        // HP returns to the base value that Create copied from the table.
        m_curHp                     = m_monsterInfo.hp;
        m_targetHero                = null;
        m_currentAttackCoolTime     = 0;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void UpdateUnit()
    {
        base.UpdateUnit();

		// A dead unit is moved straight to Death by writing m_state, which ends whatever state
		// loop is running on its next check.
		if ( isAlive() )
        {
			if ( m_state == eState.Idle )
            {
                if ( 0 < m_currentAttackCoolTime )
                    m_currentAttackCoolTime -= Time.deltaTime;
            }
        }
		else
		{
			m_state = eState.Death;
		}
    }

    public override bool Spawn( Transform tm, eUnitDirection dir )
    {
        if ( false == base.Spawn( tm, dir ) )
            return false;

		if ( m_dataMonster == null )
			return false;

		return true;
	}

	public void OnDamage( TableFsm.Param dataFsm, UnitCharacter hero )
    {
        if ( dataFsm == null || hero == null )
            return;
        
        if ( hero.isAlive() )
        {
            // A hero already attacking or using a skill keeps that state and only loses HP.
            if ( hero.State != eState.Attack && hero.State != eState.Skill )
                hero.State = eState.Damage;

            // Damage is Atk minus the hero's def, floored at zero, then scaled: Random.Range(0,
            // 101) gives 0 to 100, so values up to 30 (31 of 101 cases) are critical and scale by
            // 1.7 to 2.3, others by 0.8 to 1.2. For example Atk 50 and def 20 give 30, then 51 to
            // 69 on a critical or 24 to 36 otherwise after flooring.
            int damage = m_dataMonster.Atk - hero.GetUnitInfo().def;
            if ( damage < 0 )
                damage = 0;

			int rate = UnityEngine.Random.Range( 0, 101 );
            bool isCritical = false;
			if ( rate <= 30 )
            {
                isCritical = true;

				damage = Mathf.FloorToInt( UnityEngine.Random.Range( damage * 1.7f, damage * 2.3f ) );
            }
            else
            {
				damage = Mathf.FloorToInt( UnityEngine.Random.Range( damage * 0.8f, damage * 1.2f ) );
            }

            hero.CurHp -= damage;
            if ( hero.CurHp < 0 )
                hero.CurHp = 0;
            
			if ( isCritical )
			{
				CamManager.Instance().PlayCamFx( 1 );
			}
			else
			{
				CamManager.Instance().PlayCamFx( dataFsm.DamageCameraFx );
			}

            GuiDamageNumber guiDamageNumber = DamageNumberManager.Instance().GetPool();
			if ( guiDamageNumber != null )
				guiDamageNumber.Play( hero, damage, isCritical );

			hero.UiGameUnitBar.RefreshHp( hero.CurHp, hero.GetUnitInfo().hp );
			SingletonUi<GuiGameSkill>.Instance.Refresh();
		}
        
		// Sound and hit effect play even when the hero was already dead; only the HP change and UI
		// refresh are skipped.
		SoundManager.Instance().PlaySfx( dataFsm.DamageSound );

		Transform tmEffect = hero.transform.Find( "Effect/Hit" );
		Effect effect = EffectManager.Instance().GetPool( dataFsm.DamageEffect );
		if ( effect != null )
			effect.Play( this, tmEffect );
    }

	public void OnTriggerStay2D( Collider2D collision )
    {
		UnitCharacter unit = collision.GetComponent<UnitCharacter>();
		if ( unit != null )
        {
			// Any overlap with a UnitCharacter sets the flag; the Idle, Attack, TargetRun and
			// BackRun states clear it on entry so earlier contact does not count.
			m_unitCollision = true;
        }
    }

    protected IEnumerator StateSpawn()
    {
		SetAnimation( "Run", true );

		// Moves at 5 units per second and snaps onto the target when the next step would pass it:
		// with 0.02 left and a 0.08 step, arrivalDir points back, the directions differ, so the
		// unit is placed on the target and goes Idle. Without a target the loop only ends when
		// UpdateUnit moves a dead unit to Death.
		while ( m_state == eState.Spawn )
		{
			if ( m_targetSpawnPos != null )
			{
				if ( m_targetSpawnPos.transform.position == transform.position )
				{
					m_state = eState.Idle;
				}

				m_velocity = m_targetSpawnPos.transform.position - transform.position;
				m_velocity.Normalize();

				Vector3 arrivalPos = transform.position + ( m_velocity * 5f * Time.deltaTime );

				Vector3 moveDir = m_targetSpawnPos.transform.position - transform.position;
				Vector3 arrivalDir = m_targetSpawnPos.transform.position - arrivalPos;

				moveDir.Normalize();
				arrivalDir.Normalize();

				if ( moveDir == arrivalDir )
				{
					gameObject.transform.position = arrivalPos;
				}
				else
				{
					transform.position = m_targetSpawnPos.transform.position;
					m_state = eState.Idle;
				}
			}

			UpdateUnit();

			yield return null;
        }

		ChangeState( m_state );
    }

    protected IEnumerator StateIdle()
    {
		SetAnimation( "Idle", true );
		m_unitCollision = false;

		// Attacks are chosen only while the current stage is a StageGame in Play state.
		StageGame stageGame = StageManager.Instance().CurrentStage as StageGame;
		
		while ( m_state == eState.Idle )
		{
			if ( stageGame != null && stageGame.GetGameState() == StageGame.eGameState.Play )
			{
				if ( m_currentAttackCoolTime <= 0 )
				{
					UnitCharacter targetHero = UnitManager.Instance().GetRandomHero();
					if ( targetHero != null )
					{
						m_state = eState.Attack;
						m_targetHero = targetHero;

						// 이동을 안하는 근접공격 타입이면 타겟까지 달려가도록
						Dictionary<string, TableFsm.Param> dicFsm = TableMgr.Instance().m_tableFsm.m_listMap[ m_dataMonster.Character ];
						// A missing Character entry or Attack row makes these dictionary indexers
						// throw.
						TableFsm.Param dataFsm = dicFsm[ eState.Attack.ToString() ];
						if ( EAttackType.Melee == dataFsm.AttackType && false == dataFsm.IsMove )
						{
							m_state = eState.TargetRun;
						}
					}
				}

				if ( isAlive() == false )
				{
					State = eState.Death;
				}
			}

			UpdateUnit();

			yield return null;
        }

		ChangeState( m_state );
    }

    protected IEnumerator StateAttack()
    {
		if ( m_targetHero == null )
        {
			ChangeState( eState.Idle );
			yield break;
		}

        SetAnimation( "Attack", false );
        m_unitCollision = false;

        // The cooldown restarts when the attack begins, not when it ends.
        m_currentAttackCoolTime = m_dataMonster.AttackCoolTime;

		Dictionary<string, TableFsm.Param> dicFsm = TableMgr.Instance().m_tableFsm.m_listMap[ m_dataMonster.Character ];
		TableFsm.Param dataFsm = dicFsm[ m_state.ToString() ];

        // Table values are frame counts; dividing by ANI_FRAME_RATE turns them into times compared
        // with m_stateTime.
        float moveStart     = dataFsm.MoveStart / AppDef.ANI_FRAME_RATE;
        float moveEnd       = dataFsm.MoveEnd / AppDef.ANI_FRAME_RATE;
        float backStart     = dataFsm.BackStart / AppDef.ANI_FRAME_RATE;
        float backEnd       = dataFsm.BackEnd / AppDef.ANI_FRAME_RATE;

        // Each flag lets its action happen once per Attack entry: the damage hit, the effect and
        // the projectile.
        bool enableAttack = true;

        bool enableEffect =  true;
        bool enableProjectile = true;

        Transform tmEffect = transform.Find( "Effect/Attack" );

		TableEffect.Param dataEffect = TableMgr.Instance().m_tableEffect.FindEffect( dataFsm.Effect );
		TableProjectile.Param dataProjectile = TableMgr.Instance().m_tableProjectile.FindProjectile( dataFsm.Projectile );

		while ( m_state == eState.Attack )
		{
			if ( dataFsm.AttackType == EAttackType.Melee )
            {
				// 움직임이 가능하면
				if ( dataFsm.IsMove )
				{
					// 타겟으로 뛰는중
					if ( m_unitCollision == false && moveStart <= m_stateTime && moveEnd >= m_stateTime )
					{
						// 전속력 이동
						UpdateTargetRun( m_targetHero.transform, dataFsm.MoveSpeed );
					}
					// 원래 자리로 돌아오고 있는 중
					else if ( backStart <= m_stateTime && backEnd >= m_stateTime )
					{
						UpdateTargetRun( m_targetSpawnPos, dataFsm.BackSpeed );
					}
				}

				// 마치 칼을 휘두르는 시간에 맞춰 공격
				if ( enableAttack )
                {
					// Melee damage lands on the first frame m_stateTime reaches CollisionStart.
					if ( m_stateTime >= dataFsm.CollisionStart )
                    {
						enableAttack = false;
						OnDamage( dataFsm, m_targetHero );
					}
				}
			}
			else if ( dataFsm.AttackType == EAttackType.Range )
			{
				// 투사체 발사기
				if ( enableProjectile && dataProjectile != null && dataProjectile.DelayFrame / AppDef.ANI_FRAME_RATE <= m_stateTime )
				{
					enableProjectile = false;
					Projectile projectile = ProjectileMgr.Instance().GetPool( dataFsm.Projectile );
					if ( projectile != null )
					{
						projectile.Play( this, m_targetHero, tmEffect, dataFsm );
					}
				}
			}
			
			// 이펙트 발사.
			if ( enableEffect && dataEffect != null && dataEffect.DelayFrame / AppDef.ANI_FRAME_RATE <= m_stateTime )
			{
				enableEffect = false;
				Effect effect = EffectManager.Instance().GetPool( dataFsm.Effect );
				if ( effect != null )
					effect.Play( this, tmEffect );
			}

			// Range는 상관없이 애니메이션 끝나면 끝
			if ( dataFsm.AttackType == EAttackType.Range )
            {
				// attack 끝남
				if ( false == IsAniPlay() )
					m_state = eState.Idle;
			}
			// 근접 공격
			else if ( dataFsm.AttackType == EAttackType.Melee )
            {
				// attack 끝났을 때
				if ( false == IsAniPlay() )
				{
					// 이동 가능
					if ( dataFsm.IsMove )
					{
						// back 구간이 없으면 돌아가기
						if ( 0 == dataFsm.BackStart && 0 == dataFsm.BackEnd )
						{
							// A moving melee attack with no back window walks home through
							// BackRun, while one with a window already returned during Attack; a
							// non-moving melee reached its target through TargetRun, so it also
							// goes to BackRun.
							m_state = eState.BackRun;
						}
						else
						{
							m_state = eState.Idle;
						}
					}
					// 이동 안했을 때
					else
					{
						m_state = eState.BackRun;
					}
				}
			}
			// 기타 상식
			else
			{
				if ( false == IsAniPlay() )
					m_state = eState.Idle;
			}

            UpdateUnit();
            yield return null;
        }

        ChangeState( m_state );
    }

    protected IEnumerator StateRun()
    {
		// With no target or already standing on it the loop is skipped and Idle goes to
		// ChangeState; otherwise the unit steps at 5 units per second and snaps onto the hero as
		// in StateSpawn.
		if ( m_targetHero == null )
        {
			m_state = eState.Idle;
        }
		else if ( m_targetHero.transform.position == transform.position )
        {
            m_state = eState.Idle;
        }

		while ( m_state == eState.Run )
        {
			m_velocity = m_targetHero.transform.position - transform.position;
            m_velocity.Normalize();

            Vector3 arrivalPos = transform.position + ( m_velocity * 5f * Time.deltaTime );

			Vector3 moveDir = m_targetHero.transform.position - transform.position;
			Vector3 arrivalDir = m_targetHero.transform.position - arrivalPos;

            moveDir.Normalize();
            arrivalDir.Normalize();

            if ( moveDir == arrivalDir )
            {
                gameObject.transform.position = arrivalPos;
            }
            else
            {
				transform.position = m_targetHero.transform.position;
                m_state = eState.Idle;
            }

            UpdateUnit();
            yield return null;
        }

		ChangeState( m_state );
    }
    
    protected IEnumerator StateTargetRun()
    {
		SetAnimation( "Run", true );
		m_unitCollision = false;

		Dictionary<string, TableFsm.Param> dicFsm = TableMgr.Instance().m_tableFsm.m_listMap[ m_dataMonster.Character ];
		TableFsm.Param dataFsm = dicFsm[ eState.Attack.ToString() ];

        // Chases the target at the Attack row's MoveSpeed until OnTriggerStay2D reports contact,
        // then switches to Attack.
        while ( m_state == eState.TargetRun )
        {
            // 닿으셨음?
            if ( m_unitCollision == false )
			{
				// 전속력 이동
				UpdateTargetRun( m_targetHero.transform, dataFsm.MoveSpeed );
            }
			else
			{
				m_state = eState.Attack;
			}

			UpdateUnit();

			yield return null;
		}

		ChangeState( m_state );
	}

	protected IEnumerator StateBackRun()
	{
		SetAnimation( "Run", true );
		m_unitCollision = false;

		Dictionary<string, TableFsm.Param> dicFsm = TableMgr.Instance().m_tableFsm.m_listMap[ m_dataMonster.Character ];
		TableFsm.Param dataFsm = dicFsm[ eState.Attack.ToString() ];

        // Walks back at BackSpeed and ends in Idle once the position equals m_targetSpawnPos under
        // Unity's approximate Vector3 equality.
        while ( m_state == eState.BackRun )
        {
			// 전속력 이동
			UpdateTargetRun( m_targetSpawnPos, dataFsm.BackSpeed );

			// 원래 자리로 돌아오고 있는 중
			if ( transform.position == m_targetSpawnPos.position )
			{
				m_state = eState.Idle;
			}
			UpdateUnit();

            yield return null;
        }

        ChangeState( m_state );
    }

    protected IEnumerator StateDamage()
    {
		// 공격당해서 죽을 때는 애니메이션 패스.
		if ( isAlive() == false )
        {
			m_state = eState.Death;
			ChangeState( m_state );
			yield break;
		}

		SetAnimation( "Damage", false );
        FlashEffect( true );
        
		while ( m_state == eState.Damage )
        {
            // damage 끝남
			if ( false == IsAniPlay() )
			{
				// Returns to Idle when the non-looping Damage animation ends.
				State = eState.Idle;
			}
			UpdateUnit();

            yield return null;
        }

        ChangeState( m_state );
    }

    protected IEnumerator StateDeath()
    {
		SetAnimation( "Die", false );

		StageGame stageGame = StageManager.Instance().CurrentStage as StageGame;

		Material mat = m_modelRenderer.material;
		m_curDespawnColor = mat.GetColor( "_Color" );

		while ( m_state == eState.Death )
        {
			mat = m_modelRenderer.material;

			if ( mat != null )
			{
				if ( m_curDespawnColor.a > 0 )
				{
					// Alpha drops by one per second, so from 1 it reaches 0 after about a second,
					// roughly 0.0167 per frame at 60 fps; the material is re-read each frame and
					// emission is zeroed.
					float alpha = 1.0f * Time.deltaTime;
					alpha = m_curDespawnColor.a - alpha;

					if ( alpha < 0 )
						alpha = 0;

					m_curDespawnColor.a = alpha;
					mat.SetColor( "_Color", m_curDespawnColor );
					mat.SetFloat( "_Emis", 0 );
				}
				else
				{
					// Runs on every frame that finds alpha at zero while m_state is still Death.
					UnitManager.Instance().AddToPoolMonster( this );

					if ( stageGame != null )
						stageGame.AddGameUnitBarPool( m_uiGameUnitBar );
				}
			}
            UpdateUnit();
            yield return null;
        }

        ChangeState( m_state );
	}
}
