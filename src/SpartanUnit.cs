/*
 * A spartan unit with the same attack, delayed auto-attack and death handling as the samurai, but
 * CastAbility sets the skill flag once and reports success at once, without waiting for the
 * animation.
 */
using System.Collections;
using UnityEngine;

public class SpartanUnit : UnitBaseClass, IKillable
{

    public override void Start()
    {
    }


    public override bool CastAbility()
    {
        if (!UsedAbility)
        {

            UsedAbility = true;
            Animator.SetBool("Skill", true);
        }

        return true;
    }



    public override bool Attack()
    {
        // A dead unit still counts as having attacked and fires the attack event; only the
        // Animator's Attack flag is cleared.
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

    public override void OnHit()
    {
        UnitSound.PlayWounded();
        IsDead = true;
        Animator.SetBool("Dead", IsDead);
        EventManager.OnDeathTrigger();
    }
    public void Kill()
    {
        
    }
}
