/*
 * A battle character runs as a state machine of coroutines. Most StateX methods loop while m_state
 * holds their state, call UpdateUnit each frame, then pass the new m_state to ChangeState. Idle
 * picks a random target once the attack cooldown has run out. Attack reads the character's FSM
 * table row and times movement, hit, projectile, effect and sound against m_stateTime. OnDamage
 * cuts the target's HP and plays feedback. Stats live in the shared PlayerInfo m_unitInfo,
 * refreshed through UnitManager.RefreshStat, and sides are told apart only by IsMine.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class UnitCharacter : Unit
{
    private bool m_isMine = false;
    private Unit m_targetMonster = null;
    private float m_currentAttackCoolTime = 0f;
    protected TableCharacter.Param m_dataCharacter = null;
    private GuiGameUnitBar m_uiGameUnitBar = null;
    protected PlayerInfo m_unitInfo = new PlayerInfo();
    private uint[] m_itemList = new uint[10];
    protected SyncInput m_syncInput = new SyncInput();

    public GuiGameUnitBar UiGameUnitBar
    {
        get { return m_uiGameUnitBar; }
        set { m_uiGameUnitBar = value; }
    }

    public bool IsMine()
    {
        return m_isMine;
    }

    public void SetMine(bool mine)
    {
        m_isMine = mine;
    }

    public Unit TargetMonster
    {
        get { return m_targetMonster; }
        set { m_targetMonster = value; }
    }

    public int GetLevel()
    {
        return m_unitInfo.level;
    }

    public void SetLevel(int value)
    {
        m_unitInfo.level = value;
    }
    
    public int GetExp()
    {
        return m_unitInfo.exp;
    }

    public void SetExp(int value)
    {
        m_unitInfo.exp = value;
    }

    public byte IsTeam()
    {
        return m_unitInfo.team;
    }

    public void SetTeam(byte value)
    {
        m_unitInfo.team = value;
    }

    public byte GetTeamPos()
    {
        return m_unitInfo.teamPos;
    }

    public byte TeamPvp
    {
        get { return m_unitInfo.teamPvp; }
        set { m_unitInfo.teamPvp = value; }
    }

    public byte TeamPvpPos
    {
        get { return m_unitInfo.teamPvpPos; }
    }

    public int GetHp()
    {
        return m_unitInfo.hp;
    }

    public TableCharacter.Param DataCharacter
    {
        get { return m_dataCharacter; }
    }

    public SyncInput SyncInput
    {
        get { return m_syncInput; }
    }

    public PlayerInfo GetUnitInfo()
    {
        return m_unitInfo;
    }

    /// <summary>
    /// Keeps the caller's PlayerInfo by reference, so later changes made by either holder are
    /// shared; m_curHp is read from hp only after RefreshStat has run on it, so the unit starts at
    /// that full value.
    /// </summary>
    public void SetUnitInfo(PlayerInfo unitInfo)
    {
        m_unitInfo = unitInfo;
        UnitManager.Instance().RefreshStat(m_unitInfo);
        m_curHp = m_unitInfo.hp;
    }

    /// <summary>
    /// The base Create runs first and the table row is stored afterwards; Spawn fails while
    /// m_dataCharacter is still null.
    /// </summary>
    public void Create(TableCharacter.Param dataCharacter)
    {
        Create();

        m_dataCharacter = dataCharacter;
    }
    
    public override void Destroy()
    {
        base.Destroy();

        // Destroys the whole GameObject in the same frame, after the base cleanup.
        DestroyImmediate(this.gameObject);
    }

    protected override void Reset()
    {
        base.Reset();

        m_targetMonster = null;
        m_currentAttackCoolTime = 0f;
        UnitManager.Instance().RefreshStat(m_unitInfo);
        // Restores full HP, with the same RefreshStat-then-read order as SetUnitInfo.
        m_curHp = m_unitInfo.hp;
    }

    protected override void Update()
    {
        base.Update();

    }

    protected override void UpdateUnit()
    {
        base.UpdateUnit();

        // Does nothing unless the current stage is a StageGame.
        StageGame stageGame = StageManager.Instance().CurrentStage as StageGame;
        if (stageGame != null)
        {
            if (isAlive() == true)
            {
                // The cooldown counts down only while Idle, so time spent attacking, running or
                // stunned does not shorten it; at 60 fps a 1.5 s cooldown loses about 0.0167 each
                // frame.
                if (m_state == eState.Idle && m_currentAttackCoolTime > 0f)
                    m_currentAttackCoolTime -= Time.deltaTime;
            }
            else
            {
                // Setting m_state directly makes the running state coroutine's loop end, and it
                // then hands over to Death through ChangeState.
                m_state = eState.Death;
            }
        }
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
    }

    public override bool Spawn(Transform tm, eUnitDirection dir)
    {
        // Reset runs before the base Spawn, so a respawned unit starts with no target, no cooldown
        // and full HP.
        Reset();

        if (base.Spawn(tm, dir) == false)
            return false;

        if (m_dataCharacter == null)
            return false;

        ChangeState(eState.Idle);
        return true;
    }

    /// <summary>
    /// Two units are enemies only when their IsMine values differ; the team byte is not consulted,
    /// and a null unit is never an enemy.
    /// </summary>
    public bool IsEnemy(UnitCharacter unit)
    {
        if (unit == null)
            return false;

        if ( this.IsMine() == true )
        {
            if ( unit.IsMine() == false ) 
                return true;
        }
        else
        {
            if (unit.IsMine() == true)
                return true;
        }

        return false;
    }

    public void OnDamage(TableFsm.Param dataFsm, UnitMonster monster)
    {
        if (dataFsm == null || monster == null)
            return;

        if (monster.isAlive() == true)
        {
            // A monster that is attacking or using a skill is not interrupted by the hit.
            if (monster.State != eState.Attack && monster.State != eState.Skill)
                monster.State = eState.Damage;

            // The defense comes from the monster's table row and the result is floored at 0, so a
            // strong defender takes 0 damage, not negative damage.
            int damage = m_unitInfo.atk - monster.DataMonster.Def;
            if (damage < 0)
                damage = 0;

            // Random.Range with ints excludes the maximum, so the roll is 0 to 100 and 31 of the
            // 101 values (0 to 30) count as critical.
            int critical = UnityEngine.Random.Range(0, 101);
            bool iscritical = false;
            if (critical <= 30) // 크리티컬 발생
            {
                iscritical = true;
                // Example: atk 100 against Def 40 gives 60, which becomes 102 to 138 on a critical
                // and 48 to 72 otherwise.
                damage = Mathf.FloorToInt(UnityEngine.Random.Range(damage * 1.7f, damage * 2.3f));
            }
            else
            {
                damage = Mathf.FloorToInt(UnityEngine.Random.Range(damage * 0.8f, damage * 1.2f));
            }

            monster.CurHp -= damage;
            if (monster.CurHp < 0)
                monster.CurHp = 0;

            if (iscritical == true)
            {
                // A critical hit always plays camera effect 1 instead of the FSM row's
                // DamageCameraFx.
                CamManager.Instance().PlayCamFx(1);
            }
            else
            {
                CamManager.Instance().PlayCamFx(dataFsm.DamageCameraFx);
            }

            GuiDamageNumber damageNum = DamageNumberManager.Instance().GetPool();
            if (damageNum != null)
            {
                damageNum.Play(monster, damage, iscritical);
            }

            // The HP bar uses the monster table's Hp as its maximum.
            monster.UiGameUnitBar.RefreshHp(monster.CurHp, monster.DataMonster.Hp);
        }

        // Sound and hit effect play even when the monster is already dead; the effect is placed at
        // the target's "Effect/Hit" child.
        SoundManager.Instance().PlaySfx(dataFsm.DamageSound);

        Transform tmEffect = monster.transform.Find("Effect/Hit");
        Effect effect = EffectManager.Instance().GetPool(dataFsm.DamageEffect);
        if (effect != null)
        {
            effect.Play(this, tmEffect);
        }
    }

    /// <summary>
    /// Same formula as the monster overload, but the defense comes from the target's character
    /// table row, not from its PlayerInfo.def.
    /// </summary>
    public void OnDamage(TableFsm.Param dataFsm, UnitCharacter hero)
    {
        if (dataFsm == null || hero == null)
            return;

        if (hero.isAlive() == true)
        {
            if (hero.State != eState.Attack && hero.State != eState.Skill)
                hero.State = eState.Damage;

            int damage = m_unitInfo.atk - hero.DataCharacter.Def;
            if (damage < 0)
                damage = 0;

            int critical = UnityEngine.Random.Range(0, 101);
            bool iscritical = false;
            if (critical <= 30) // 크리티컬 발생
            {
                iscritical = true;
                damage = Mathf.FloorToInt(UnityEngine.Random.Range(damage * 1.7f, damage * 2.3f));
            }
            else
            {
                damage = Mathf.FloorToInt(UnityEngine.Random.Range(damage * 0.8f, damage * 1.2f));
            }

            hero.CurHp -= damage;
            if (hero.CurHp < 0)
                hero.CurHp = 0;

            if (iscritical == true)
            {
                CamManager.Instance().PlayCamFx(1);
            }
            else
            {
                CamManager.Instance().PlayCamFx(dataFsm.DamageCameraFx);
            }

            GuiDamageNumber damageNum = DamageNumberManager.Instance().GetPool();
            if (damageNum != null)
            {
                damageNum.Play(hero, damage, iscritical);
            }

            // The bar's maximum is the target's PlayerInfo hp, and the skill UI is refreshed as
            // well, since a hero's HP has changed.
            hero.UiGameUnitBar.RefreshHp(hero.CurHp, hero.GetUnitInfo().hp);

            SingletonUi<GuiGameSkill>.Instance.Refresh();
        }

        SoundManager.Instance().PlaySfx(dataFsm.DamageSound);

        Transform tmEffect = hero.transform.Find("Effect/Hit");
        Effect effect = EffectManager.Instance().GetPool(dataFsm.DamageEffect);
        if (effect != null)
        {
            effect.Play(this, tmEffect);
        }
    }

    // 유니티 충돌체 처리(1)
    public void OnTriggerEnter2D(Collider2D collision)
    {

    }

    // 유니티 충돌체 처리(2)
    public void OnTriggerStay2D(Collider2D collision)
    {
        // Touching any monster, or a character on the other side, sets m_unitCollision; TargetRun
        // and the Attack move window read it to stop approaching, and the flag is cleared again on
        // entering Idle, Attack, TargetRun and BackRun.
        UnitMonster unitMonster = collision.GetComponent<UnitMonster>();
        if (unitMonster != null)
        {
            m_unitCollision = true;
        }

        UnitCharacter unitHero = collision.GetComponent<UnitCharacter>();
        if (unitHero != null)
        {
            if (this.IsMine() != unitHero.IsMine())
                m_unitCollision = true;
        }
    }

    // 유니티 충돌체 처리(3)
    public void OnTriggerExit2D(Collider2D collision)
    {

    }

    private void OnClick_Attack()
    {
        // Switches to Attack only from Idle; any other state ignores the click.
        if (m_state == eState.Idle)
            m_state = eState.Attack;
    }

    /// <summary>
    /// Varies the other unit's atk by ±20%, subtracts this unit's def and doubles the result on a
    /// critical, with no lower bound: atk 100 against def 30 gives 50 to 90, or 100 to 180 on a
    /// critical, and turns negative once def is larger than the roll.
    /// </summary>
    private int GetCalcDamage(PlayerInfo otherUnitInfo, bool critical)
    {
        float damage = 0f;
        damage = UnityEngine.Random.Range(otherUnitInfo.atk * 0.8f, otherUnitInfo.atk * 1.2f);
        damage -= m_unitInfo.def;
        if (critical == true)
        {
            damage *= 2.0f;
        }

        return Mathf.RoundToInt(damage);
    }

    //------------------------------------------------------------------------------
    // state

    protected IEnumerator StateIdle()
    {
        // The stage is looked up once on entry, and targets are only sought while its game state
        // is Play.
        StageGame stageGame = StageManager.Instance().CurrentStage as StageGame;
        SetAnimation("Idle", true);
        m_unitCollision = false;

        while (m_state == eState.Idle)
        {
            if (stageGame != null && stageGame.GetGameState() == StageGame.eGameState.Play)
            {
                if (m_currentAttackCoolTime <= 0f)
                {
                    Unit target = null;

                    // In a dungeon every character fights monsters; otherwise own characters
                    // target enemy heroes and the rest target own heroes.
                    if (UserInfoManager.Instance().m_eGameMode == EGameMode.GameMode_Dungeon)
                        target = UnitManager.Instance().GetRandomMonster();
                    else if (this.IsMine() == true)
                        target = UnitManager.Instance().GetRandomEnemyHero();
                    else
                        target = UnitManager.Instance().GetRandomHero();

                    if (target != null)
                    {
                        m_state = eState.Attack;
                        m_targetMonster = target;

                        // Indexing throws KeyNotFoundException if the table has no map for this
                        // HeroID or no "Attack" row.
                        Dictionary<string, TableFsm.Param> dicFsm = TableMgr.Instance().m_tableFsm.m_listMap[m_dataCharacter.HeroID];
                        TableFsm.Param dataFsm = dicFsm[eState.Attack.ToString()];
                        // A melee attack without built-in movement first runs to the target;
                        // ranged attacks and moving melee attacks start in place.
                        if (dataFsm.AttackType == EAttackType.Melee && dataFsm.IsMove == false)
                            m_state = eState.TargetRun;
                    }
                }

                if (isAlive() == false)
                    State = eState.Death;
            }

            UpdateUnit();
            yield return null;
        }

        // Hands over to whatever state the loop ended in.
        this.ChangeState(m_state);
    }

    protected IEnumerator StateAttack()
    {
        if (m_targetMonster == null)
        {
            // Without a target the attack is abandoned before the animation or cooldown starts.
            this.ChangeState(eState.Idle);
            yield break;
        }

        SetAnimation("Attack", false);
        m_unitCollision = false;

        // The cooldown is set when the attack starts, but UpdateUnit counts it down only once the
        // unit is back in Idle.
        m_currentAttackCoolTime = m_dataCharacter.AttackCoolTime;
        Dictionary<string, TableFsm.Param> dicFsm = TableMgr.Instance().m_tableFsm.m_listMap[m_dataCharacter.HeroID];
        // m_state is Attack here, so this reads the same row as Idle's lookup.
        TableFsm.Param dataFsm = dicFsm[m_state.ToString()];
        // Frame counts become seconds so they can be compared with m_stateTime; for example, 12
        // frames at a rate of 30 give 0.4 s.
        float moveStart = dataFsm.MoveStart / AppDef.ANI_FRAME_RATE;
        float moveEnd = dataFsm.MoveEnd / AppDef.ANI_FRAME_RATE;
        float backStart = dataFsm.BackStart / AppDef.ANI_FRAME_RATE;
        float backEnd = dataFsm.BackEnd / AppDef.ANI_FRAME_RATE;

        // One-shot flags, so the hit, effect, projectile and sound each fire at most once per
        // attack.
        bool enableAttack = true;
        bool enableEffect = true;
        bool enableProjectile = true;
        bool enableSound = true;

        Transform tmEffect = this.transform.Find("Effect/Attack");
        TableEffect.Param dataEffect = TableMgr.Instance().m_tableEffect.FindEffect(dataFsm.Effect);
        TableProjectile.Param dataProjectile = TableMgr.Instance().m_tableProjectile.FindProjectile(dataFsm.Projectile);

        while (m_state == eState.Attack)
        {
            if (m_targetMonster == null)
            {
                m_state = eState.Idle;
                break;
            }

            if (dataFsm.AttackType == EAttackType.Melee)
            {
                // move, back
                if (dataFsm.IsMove == true)
                {
                    // Moves toward the target only inside the move window and only until contact
                    // is made.
                    if (m_unitCollision == false && moveStart <= m_stateTime && moveEnd >= m_stateTime)
                    {
                        UpdateTargetRun(m_targetMonster.transform, dataFsm.MoveSpeed);  // target move
                    }
                    else if (backStart <= m_stateTime && backEnd >= m_stateTime)
                    {
                        // In the back window the unit returns to its spawn point.
                        UpdateTargetRun(m_tmSpawn, dataFsm.BackSpeed);  // spawn move
                    }
                }

                // 근접 타격
                if (enableAttack == true && m_stateTime >= dataFsm.CollisionStart)
                {
                    // CollisionStart is compared with m_stateTime as is, without the
                    // ANI_FRAME_RATE division used for the move windows.
                    enableAttack = false;

                    // The target may be a monster or a character, so both casts are tried and the
                    // one that succeeds takes the damage.
                    UnitMonster targetMonster = m_targetMonster as UnitMonster;
                    if (targetMonster != null)
                    {
                        this.OnDamage(dataFsm, targetMonster);
                    }

                    UnitCharacter targetHero = m_targetMonster as UnitCharacter;
                    if (targetHero != null)
                    {
                        this.OnDamage(dataFsm, targetHero);
                    }
                }
            }
            else if (dataFsm.AttackType == EAttackType.Range)
            {
                // 투사체
                if (enableProjectile == true && dataProjectile != null && (dataProjectile.DelayFrame / AppDef.ANI_FRAME_RATE) <= m_stateTime)
                {
                    // Projectile DelayFrame is converted to seconds, and the projectile is
                    // launched once from the "Effect/Attack" child.
                    enableProjectile = false;

                    Projectile projectile = ProjectileMgr.Instance().GetPool(dataFsm.Projectile);
                    if (projectile != null)
                    {
                        projectile.Play(this, m_targetMonster, tmEffect, dataFsm);
                    }
                }
            }

            // 이펙트
            if (enableEffect == true && dataEffect != null && (dataEffect.DelayFrame / AppDef.ANI_FRAME_RATE) <= m_stateTime)
            {
                // The attack effect plays once, after its own DelayFrame delay.
                enableEffect = false;

                Effect effect = EffectManager.Instance().GetPool(dataFsm.Effect);
                if (effect != null)
                {
                    effect.Play(this, tmEffect);
                }
            }

            // 상태 종료처리
            if (dataFsm.AttackType == EAttackType.Range)
            {
                if (this.IsAniPlay() == false)
                    m_state = eState.Idle;
            }
            else if (dataFsm.AttackType == EAttackType.Melee)
            {
                if (this.IsAniPlay() == false)
                {
                    if (dataFsm.IsMove == true)
                    {
                        // A moving melee attack with no back window (both frames 0) still needs
                        // BackRun to get home; with a back window it has already returned during
                        // the animation, so it goes straight to Idle.
                        if (dataFsm.BackStart == 0 && dataFsm.BackEnd == 0)
                        {
                            m_state = eState.BackRun;
                        }
                        else
                        {
                            m_state = eState.Idle;
                        }
                    }
                    else
                    {
                        // A melee attack that reached the target through TargetRun walks back
                        // through BackRun.
                        m_state = eState.BackRun;
                    }
                }
            }
            else
            {
                if (this.IsAniPlay() == false)
                    m_state = eState.Idle;
            }


            // sound
            if (enableSound == true && dataFsm.SoundStart <= m_stateTime)
            {
                // Sound start is also compared with m_stateTime without frame conversion.
                enableSound = false;
                SoundManager.Instance().PlaySfx(dataFsm.Sound);
            }

            UpdateUnit();
            yield return null;
        }

        this.ChangeState(m_state);
    }

    /// <summary>
    /// Plays the run animation and idles until other code changes m_state; this state does not move
    /// the unit.
    /// </summary>
    protected IEnumerator StateRun()
    {
        SetAnimation("Run", true);

        while (m_state == eState.Run)
        {
            UpdateUnit();
            yield return null;
        }

        this.ChangeState(m_state);
    }

    protected IEnumerator StateTargetRun()
    {
        SetAnimation("Run", true);
        m_unitCollision = false;

        Dictionary<string, TableFsm.Param> dicFsm = TableMgr.Instance().m_tableFsm.m_listMap[m_dataCharacter.HeroID];
        TableFsm.Param dataFsm = dicFsm[eState.Attack.ToString()];

        while (m_state == eState.TargetRun)
        {
            // Approaches at the Attack row's MoveSpeed until contact, then attacks; losing the
            // target returns the unit to Idle.
            if (m_unitCollision == false)
            {
                if (m_targetMonster != null)
                    UpdateTargetRun(m_targetMonster.transform, dataFsm.MoveSpeed);
                else
                    m_state = eState.Idle;
            }
            else
            {
                m_state = eState.Attack;
            }

            UpdateUnit();
            yield return null;
        }

        this.ChangeState(m_state);
    }

    protected IEnumerator StateBackRun()
    {
        SetAnimation("Run", true);
        m_unitCollision = false;

        Dictionary<string, TableFsm.Param> dicFsm = TableMgr.Instance().m_tableFsm.m_listMap[m_dataCharacter.HeroID];
        TableFsm.Param dataFsm = dicFsm[eState.Attack.ToString()];
        while (m_state == eState.BackRun)
        {
            UpdateTargetRun(m_tmSpawn, dataFsm.BackSpeed);

            // Uses Unity's Vector3 equality, which tolerates only a tiny difference, so the unit
            // stays in BackRun until it has actually reached the spawn point.
            if (this.transform.position == m_tmSpawn.position)
            {
                m_state = eState.Idle;
            }

            UpdateUnit();
            yield return null;
        }

        this.ChangeState(m_state);
    }

    protected IEnumerator StateDamage()
    {
        // 사망했다면 바로 리턴
        if (this.isAlive() == false)
        {
            m_state = eState.Death;
            this.ChangeState(m_state);
            yield break;
        }

        while (m_state == eState.Damage)
        {
            // Waits for the current animation to finish and then returns to Idle.
            if (this.IsAniPlay() == false)
                m_state = eState.Idle;

            UpdateUnit();
            yield return null;
        }

        this.ChangeState(m_state);
    }

    protected IEnumerator StateDeath()
    {
        SetAnimation("Die", false);

        StageGame stageGame = StageManager.Instance().CurrentStage as StageGame;
        // Renderer.material returns this renderer's own material instance, so the fade affects
        // only this unit.
        Material mat = m_modelRenderer.material;
        m_curDespawnColor = mat.GetColor("_Color");

        while (m_state == eState.Death)
        {
            mat = m_modelRenderer.material;
            if (mat != null)
            {
                if (m_curDespawnColor.a > 0f)
                {
                    // Alpha falls by 1 per second, so a fully opaque unit fades out in about one
                    // second, roughly 0.0167 per frame at 60 fps.
                    float alpha = 1f * Time.deltaTime;
                    alpha = m_curDespawnColor.a - alpha;
                    if (alpha < 0f)
                        alpha = 0f;
                    m_curDespawnColor.a = alpha;
                    mat.SetColor("_Color", m_curDespawnColor);

                    mat.SetFloat("_Emis", 0);
                }
                else
                {
                    // Once fully transparent, the unit is hidden and its HP bar goes back to the
                    // stage's pool.
                    this.gameObject.SetActive(false);

                    if (stageGame != null)
                    {
                        stageGame.AddGameUnitBarPool(m_uiGameUnitBar);
                    }
                }
            }

            UpdateUnit();
            yield return null;
        }

        this.ChangeState(m_state);
    }
}
