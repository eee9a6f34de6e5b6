/*
 * Plays zombie Spine animations on track 0 of this object's SkeletonAnimation. Each Set method
 * looks up the component lazily, so it works even if called before Start. Each Set method also
 * skips the call when the current animation name already matches, so calling it every frame does
 * not restart the clip. Attack and death play once; breath, walking and run loop.
 */
using UnityEngine;
using Spine.Unity;

public class ZombieAnimationChanger : MonoBehaviour
{
    /// <summary>
    /// These references are set from outside. The Set methods compare against fixed names, so each
    /// asset's animation must carry the name that its method checks.
    /// </summary>
    public Spine.Unity.AnimationReferenceAsset zombie_attack, zombie_Breath, zombie_dead, zombie_run, zombie_walking;

    SkeletonAnimation mySkeletonAnim = null;
    void Start()
    {
        mySkeletonAnim = GetComponent<SkeletonAnimation>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetAttack( )
    {
        // Another script may call this before Start has run.
        if (mySkeletonAnim == null)
        {
            mySkeletonAnim = GetComponent<SkeletonAnimation>();
        }

        if(mySkeletonAnim != null)
        {
            if( mySkeletonAnim.AnimationName != "zombie_attack" )
                mySkeletonAnim.AnimationState.SetAnimation(0, zombie_attack, false);
        }
    }

    public void SetBreathe()
    {
        if (mySkeletonAnim == null)
        {
            mySkeletonAnim = GetComponent<SkeletonAnimation>();
        }

        if (mySkeletonAnim != null)
        {
            if (mySkeletonAnim.AnimationName != "zombie_Breath" )
                mySkeletonAnim.AnimationState.SetAnimation(0, zombie_Breath, true);
        }
    }

    public void SetWalking()
    {
        if (mySkeletonAnim == null)
        {
            mySkeletonAnim = GetComponent<SkeletonAnimation>();
        }

        if (mySkeletonAnim != null)
        {
            if (mySkeletonAnim.AnimationName != "zombie_walking" )
                mySkeletonAnim.AnimationState.SetAnimation(0, zombie_walking, true);
        }
    }

    public void SetRunning()
    {
        if (mySkeletonAnim == null)
        {
            mySkeletonAnim = GetComponent<SkeletonAnimation>();
        }

        if (mySkeletonAnim != null)
        {
            if (mySkeletonAnim.AnimationName != "zombie_run" )
                mySkeletonAnim.AnimationState.SetAnimation(0, zombie_run, true);
        }
    }

    public void SetDeath()
    {
        if (mySkeletonAnim == null)
        {
            mySkeletonAnim = GetComponent<SkeletonAnimation>();
        }

        if (mySkeletonAnim != null)
        {
            // While death is the current animation, later calls do not replay it.
            if (mySkeletonAnim.AnimationName != "zombie_dead" )
                mySkeletonAnim.AnimationState.SetAnimation(0, zombie_dead, false);
        }
    }
}
