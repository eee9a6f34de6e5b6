/*
 * Plays the player's Spine animations on track 0 of the SkeletonAnimation found on the same
 * object. Each public setter compares the current AnimationName with a fixed string and starts its
 * clip only when that clip is not already playing, so calling a setter every frame does not
 * restart it. A GUNTYPE.HG argument picks the pistol clips, and the methods ending in Bottom play
 * the (B) clips. Some one-shot clips also attach a handler to AnimationState.End that switches to
 * a follow-up clip and then detaches itself through a matching Action. Start must run before any
 * setter is called.
 */
using Spine;
using Spine.Unity;
using System;
using UnityEngine;

public class PlayerAnimationChanger : MonoBehaviour
{
	/// <summary>
	/// Clips for guns other than GUNTYPE.HG and for the Bottom setters. Each clip's animation name
	/// must equal the string its setter compares against, for example "CHA_breathe" for
	/// CHA_breathe, or the guard never matches and the clip restarts on every call.
	/// </summary>
	public AnimationReferenceAsset CHA_attack;

	public AnimationReferenceAsset CHA_breathe;

	public AnimationReferenceAsset CHA_breathe_b;

	public AnimationReferenceAsset CHA_reload;

	public AnimationReferenceAsset CHA_walking;

	public AnimationReferenceAsset CHA_walking_back;

	public AnimationReferenceAsset CHA_running;

	public AnimationReferenceAsset CHA_running_b;

	public AnimationReferenceAsset CHA_walking_l;

	public AnimationReferenceAsset CHA_walking_r;

	public AnimationReferenceAsset CHA_wakling_side_b;

	public AnimationReferenceAsset CHA_death;

	public AnimationReferenceAsset CHA_Bomb_start;

	public AnimationReferenceAsset CHA_Bomb_start_b;

	public AnimationReferenceAsset CHA_Bomb_setup;

	public AnimationReferenceAsset CHA_Bomb_setup_b;

	public AnimationReferenceAsset CHA_Bomb_end;

	public AnimationReferenceAsset CHA_Bomb_end_b;

	public AnimationReferenceAsset CHA_Throw_start;

	public AnimationReferenceAsset CHA_Throw_breathe;

	public AnimationReferenceAsset CHA_Throw_end;

	public AnimationReferenceAsset CHA_Throw_end_b;

	public AnimationReferenceAsset CHA_Melee_Attack1;

	public AnimationReferenceAsset CHA_Melee_Attack2;

	public AnimationReferenceAsset CHA_Melee_Attack3;

	/// <summary>
	/// Pistol clips, used when a setter gets GUNTYPE.HG. Their names must match strings such as
	/// "CHA_attack(pistol)".
	/// </summary>
	public AnimationReferenceAsset CHA_attack_pistol;

	public AnimationReferenceAsset CHA_Bomb_start_pistol;

	public AnimationReferenceAsset CHA_Bomb_end_pistol;

	public AnimationReferenceAsset CHA_Throw_start_pistol;

	public AnimationReferenceAsset CHA_Throw_end_pistol;

	public AnimationReferenceAsset CHA_breathe_pistol;

	public AnimationReferenceAsset CHA_reload_pistol;

	public AnimationReferenceAsset CHA_running_pistol;

	public AnimationReferenceAsset CHA_walking_pistol;

	/// <summary>
	/// Builds every End handler and its detaching Action once. All setters dereference
	/// mySkeletonAnim, so none may be called before this method runs.
	/// </summary>
	private void Start()
	{
		this.mySkeletonAnim = base.GetComponent<SkeletonAnimation>();
		// Runs on AnimationState.End after a non-pistol attack. It resets the speed set by
		// SetAttack to 1, switches to the looping breathe clip unless it is already current, and
		// then removes itself. The TrackEntry argument is ignored, so any entry that ends triggers
		// it.
		this.ForcedAnimBreathe = delegate(TrackEntry a)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_breathe") != 0)
			{
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_breathe, true);
			}
			this.AfterRemoveBreathe();
		};
		// Pistol counterpart of the handler above. It settles on the looping CHA_breathe_pistol
		// clip.
		this.ForcedAnimBreathe_Pistol = delegate(TrackEntry a)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_breathe(pistol)") != 0)
			{
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_breathe_pistol, true);
			}
			this.AfterRemoveBreathe_pistol();
		};
		// Runs after the bomb start clip ends and loops the setup clip.
		this.ForcedAnimSetUp = delegate(TrackEntry a)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_2(setup)") != 0)
			{
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Bomb_setup, true);
			}
			this.AfterRemoveSetUp();
		};
		// Bottom counterpart of the handler above. It loops CHA_Bomb_setup_b and detaches through
		// AfterRemoveSetUp_B.
		this.ForcedAnimSetUp_B = delegate(TrackEntry a)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_2(setup)(B)") != 0)
			{
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Bomb_setup_b, true);
			}
			this.AfterRemoveSetUp_B();
		};
		// Unlike the other handlers, this one plays its follow-up clip once (loop false) rather
		// than looping it.
		this.ForcedAnimThrow_Breathe = delegate(TrackEntry a)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_shot_2(breathe)") != 0)
			{
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Throw_breathe, false);
			}
			this.AfterRemoveThrow_Breathe();
		};
		// Leaves the animation alone. It marks the linked PlayerManager dead only when UserInfo is
		// set, then detaches itself.
		this.ForcedAnimThrow_Death = delegate(TrackEntry a)
		{
			if (this.UserInfo != null)
			{
				this.UserInfo.isDead = true;
			}
			this.AfterRemoveThrow_Death();
		};
		// Each Action removes one subscription of its paired handler. The handlers call them from
		// inside their own bodies so that each subscription fires once.
		this.AfterRemoveBreathe = delegate()
		{
			this.mySkeletonAnim.AnimationState.End -= this.ForcedAnimBreathe;
		};
		this.AfterRemoveBreathe_pistol = delegate()
		{
			this.mySkeletonAnim.AnimationState.End -= this.ForcedAnimBreathe_Pistol;
		};
		this.AfterRemoveSetUp = delegate()
		{
			this.mySkeletonAnim.AnimationState.End -= this.ForcedAnimSetUp;
		};
		this.AfterRemoveSetUp_B = delegate()
		{
			this.mySkeletonAnim.AnimationState.End -= this.ForcedAnimSetUp_B;
		};
		this.AfterRemoveThrow_Breathe = delegate()
		{
			this.mySkeletonAnim.AnimationState.End -= this.ForcedAnimThrow_Breathe;
		};
		this.AfterRemoveThrow_Death = delegate()
		{
			this.mySkeletonAnim.AnimationState.End -= this.ForcedAnimThrow_Death;
		};
	}

	private void Update()
	{
	}

	/// <summary>
	/// _scale sets AnimationState.TimeScale for every track, not just this clip. For example, 2
	/// plays the attack at double speed until the End handler sets the scale back to 1. If the
	/// attack is already current, nothing happens and no extra handler is attached.
	/// </summary>
	public void SetAttack(float _scale, GUNTYPE _type)
	{
		// With HG, when the pistol attack is already current, the inner guard fails and control
		// leaves the method without reaching the non-pistol branch.
		if (_type == GUNTYPE.HG)
		{
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_attack(pistol)") != 0)
			{
				this.mySkeletonAnim.AnimationState.TimeScale = _scale;
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_attack_pistol, false);
				this.mySkeletonAnim.AnimationState.End += this.ForcedAnimBreathe_Pistol;
				return;
			}
		}
		else if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_attack") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = _scale;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_attack, false);
			this.mySkeletonAnim.AnimationState.End += this.ForcedAnimBreathe;
		}
	}

	/// <summary>
	/// Resets TimeScale to 1 so that a sped-up attack does not carry its speed into the idle loop.
	/// Most later setters do the same.
	/// </summary>
	public void SetBreathe(GUNTYPE _type)
	{
		if (_type == GUNTYPE.HG)
		{
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_breathe(pistol)") != 0)
			{
				this.mySkeletonAnim.AnimationState.TimeScale = 1f;
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_breathe_pistol, true);
				return;
			}
		}
		else if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_breathe") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_breathe, true);
		}
	}

	/// <summary>
	/// The Bottom setters take no gun type. Each drives its (B) clip through the same
	/// guard-then-set pattern.
	/// </summary>
	public void SetBreathe_Bottom()
	{
		if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_breathe(B)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_breathe_b, true);
		}
	}

	/// <summary>
	/// Plays once (loop false) and attaches no follow-up handler.
	/// </summary>
	public void SetReload(GUNTYPE _type)
	{
		if (_type == GUNTYPE.HG)
		{
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_reload(pistol)") != 0)
			{
				this.mySkeletonAnim.AnimationState.TimeScale = 1f;
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_reload_pistol, false);
				return;
			}
		}
		else if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_reload") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_reload, false);
		}
	}

	public void SetWalking(GUNTYPE _type)
	{
		if (_type == GUNTYPE.HG)
		{
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_walking(pistol)") != 0)
			{
				this.mySkeletonAnim.AnimationState.TimeScale = 1f;
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_walking_pistol, true);
				return;
			}
		}
		else if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_walking") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_walking, true);
		}
	}

	public void SetWalking_Bottom()
	{
		// The guard string "CHA_walking+back(B)" is paired with the CHA_walking_back asset, so
		// that asset's animation name must match it.
		if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_walking+back(B)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_walking_back, true);
		}
	}

	public void SetRunning(GUNTYPE _type)
	{
		if (_type == GUNTYPE.HG)
		{
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_running(pistol)") != 0)
			{
				this.mySkeletonAnim.AnimationState.TimeScale = 1f;
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_running_pistol, true);
				return;
			}
		}
		else if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_running") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_running, true);
		}
	}

	public void SetRunning_Bottom()
	{
		if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_running(B)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_running_b, true);
		}
	}

	public void SetWalking_Side_Left()
	{
		if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_walking_side_L") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_walking_l, true);
		}
	}

	public void SetWalking_Side_Right()
	{
		if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_walking_side_R") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_walking_r, true);
		}
	}

	/// <summary>
	/// The asset field is spelled CHA_wakling_side_b, and its clip name must match
	/// "CHA_walking_side_L+R(B)".
	/// </summary>
	public void SetWalking_Side_Bottom()
	{
		if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_walking_side_L+R(B)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_wakling_side_b, true);
		}
	}

	/// <summary>
	/// Plays once. Neither a handler nor UserInfo.isDead is touched here.
	/// </summary>
	public void SetDeath()
	{
		if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_death") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_death, false);
		}
	}

	/// <summary>
	/// Both branches attach ForcedAnimSetUp, so the pistol start clip also leads into the shared
	/// CHA_Bomb_setup loop.
	/// </summary>
	public void SetPlantBomb(GUNTYPE _type)
	{
		if (_type == GUNTYPE.HG)
		{
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_1(start)(pistol)") != 0)
			{
				this.mySkeletonAnim.AnimationState.TimeScale = 1f;
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Bomb_start_pistol, false);
				this.mySkeletonAnim.AnimationState.End += this.ForcedAnimSetUp;
				return;
			}
		}
		else if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_1(start)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Bomb_start, false);
			this.mySkeletonAnim.AnimationState.End += this.ForcedAnimSetUp;
		}
	}

	/// <summary>
	/// Attaches ForcedAnimSetUp_B, so this start clip leads into the CHA_Bomb_setup_b loop.
	/// </summary>
	public void SetPlantBomb_Bottom()
	{
		if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_1(start)(B)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Bomb_start_b, false);
			this.mySkeletonAnim.AnimationState.End += this.ForcedAnimSetUp_B;
		}
	}

	/// <summary>
	/// Ends the bomb sequence with a one-shot clip and no follow-up handler.
	/// </summary>
	public void SetPlantBomb_End(GUNTYPE _type)
	{
		if (_type == GUNTYPE.HG)
		{
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_3(end)(pistol)") != 0)
			{
				this.mySkeletonAnim.AnimationState.TimeScale = 1f;
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Bomb_end_pistol, false);
				return;
			}
		}
		else if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_3(end)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Bomb_end, false);
		}
	}

	public void SetPlantBomb_End_Botton()
	{
		if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_3(end)(B)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Bomb_end_b, false);
		}
	}

	/// <summary>
	/// For both gun types, the start clip is followed by a single play of CHA_Throw_breathe through
	/// ForcedAnimThrow_Breathe.
	/// </summary>
	public void SetThrow_Start(GUNTYPE _type)
	{
		if (_type == GUNTYPE.HG)
		{
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_shot_1(start)(pistol)") != 0)
			{
				this.mySkeletonAnim.AnimationState.TimeScale = 1f;
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Throw_start_pistol, false);
				this.mySkeletonAnim.AnimationState.End += this.ForcedAnimThrow_Breathe;
				return;
			}
		}
		else if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_shot_1(start)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Throw_start, false);
			this.mySkeletonAnim.AnimationState.End += this.ForcedAnimThrow_Breathe;
		}
	}

	public void SetThrow_End(GUNTYPE _type)
	{
		if (_type == GUNTYPE.HG)
		{
			if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_shot_3(end)(pistol)") != 0)
			{
				this.mySkeletonAnim.AnimationState.TimeScale = 1f;
				this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Throw_end_pistol, false);
				return;
			}
		}
		else if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_shot_3(end)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Throw_end, false);
		}
	}

	public void SetThrow_End_Bottom()
	{
		if (this.mySkeletonAnim.AnimationName.CompareTo("CHA_Bomb_shot_3(end)(B)") != 0)
		{
			this.mySkeletonAnim.AnimationState.TimeScale = 1f;
			this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Throw_end_b, false);
		}
	}

	/// <summary>
	/// Has no name guard, so every call restarts the swing from its first frame.
	/// </summary>
	public void SetMeleeAttack1()
	{
		this.mySkeletonAnim.AnimationState.TimeScale = 1f;
		// Sets an empty animation with a 0.01 s mix, and the next line replaces it at once with
		// the melee clip.
		this.mySkeletonAnim.AnimationState.SetEmptyAnimation(0, 0.01f);
		this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Melee_Attack1, false);
	}

	public void SetMeleeAttack2()
	{
		this.mySkeletonAnim.AnimationState.TimeScale = 1f;
		this.mySkeletonAnim.AnimationState.SetEmptyAnimation(0, 0.01f);
		this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Melee_Attack2, false);
	}

	public void SetMeleeAttack3()
	{
		this.mySkeletonAnim.AnimationState.TimeScale = 1f;
		this.mySkeletonAnim.AnimationState.SetEmptyAnimation(0, 0.01f);
		this.mySkeletonAnim.AnimationState.SetAnimation(0, this.CHA_Melee_Attack3, false);
	}

	/// <summary>
	/// Cached in Start, and read by every setter and handler.
	/// </summary>
	private SkeletonAnimation mySkeletonAnim;

	/// <summary>
	/// These hold delegate instances so that the same object can be added with += and later removed
	/// with -=.
	/// </summary>
	private Spine.AnimationState.TrackEntryDelegate ForcedAnimBreathe;

	private Spine.AnimationState.TrackEntryDelegate ForcedAnimBreathe_Pistol;

	private Spine.AnimationState.TrackEntryDelegate ForcedAnimSetUp;

	private Spine.AnimationState.TrackEntryDelegate ForcedAnimSetUp_B;

	private Spine.AnimationState.TrackEntryDelegate ForcedAnimThrow_Breathe;

	private Spine.AnimationState.TrackEntryDelegate ForcedAnimThrow_Death;

	private Spine.AnimationState.TrackEntryDelegate ForcedAnimThrow_End;

	private Spine.AnimationState.TrackEntryDelegate ForcedAnimThrow_End_B;

	private Action AfterRemoveBreathe;

	private Action AfterRemoveBreathe_pistol;

	private Action AfterRemoveSetUp;

	private Action AfterRemoveSetUp_B;

	private Action AfterRemoveThrow_Breathe;

	private Action AfterRemoveThrow_Death;

	private Action AfterRemoveThrow_End;

	private Action AfterRemoveThrow_End_B;

	/// <summary>
	/// Read only by ForcedAnimThrow_Death, which checks it for null.
	/// </summary>
	public PlayerManager UserInfo;
}
