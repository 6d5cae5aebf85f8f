/*
 * A samurai unit that drives its Animator flags for skill, attack and death, and raises the shared
 * attack and death events through EventManager. CastAbility emits one dust particle and starts the
 * skill animation on its first call, then reports false until SkillFinished has run.
 */
using System.Collections;
using UnityEngine;

public class SamuraiUnit : UnitBaseClass, IKillable
{
    private ParticleSystem bigDust;
    float InmuneTimer;
    bool SkillAnimationFinished;
    public override void Start()
    {
        bigDust = transform.FindChild("bigDust").GetComponent<ParticleSystem>();
    }

    public override void SkillFinished()
    {
        base.SkillFinished(); 
        SkillAnimationFinished = true;
    }
    public override bool CastAbility()
    {
        if (!UsedAbility)
        {
            UsedAbility = true;

            bigDust.Emit(1);
            Animator.SetBool("Skill", true);
        }
        // Each call before SkillFinished returns false, so a caller repeats CastAbility until the
        // animation ends, while UsedAbility stops the dust and the Animator flag from firing
        // again.
        if (!SkillAnimationFinished)
        {
            return false;
        }
        return true;
    }


    public override bool Attack()
    {
        if (IsDead)
        {
            IsAttacking = false;
        }
        else
        {
            IsAttacking = true;
        }

        Animator.SetBool("Attack", IsAttacking);
        HasAttacked = true;
        IsRunning = false;

        EventManager.OnAttackedTrigger();

        return true;

    }
    public override void AutoAttack(float waitTime)
    {
        StartCoroutine(QueueAutoAttack(waitTime));

    }
    IEnumerator QueueAutoAttack(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        Attack();
    }
    public override void Win()
    {
        base.Win();
    }

    void DodgeCounter()
    {
    }


    public override void OnHit()
    {
        UnitSound.PlayWounded();
        IsDead = true;
        // Death also turns off the trail display.
        DisplayTrail = false;
        Animator.SetBool("Dead", IsDead);
        EventManager.OnDeathTrigger();
    }

    public void Kill()
    {
        
    }
}
