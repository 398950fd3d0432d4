/*
 * Drives a character's body inside the station: it walks to props, plays their animation
 * sequences, swaps tools and shirt textures, and leaves for the next target. The walker's stop
 * event calls FiremanReachedTraget. That method starts StartUsingProp when the unit is parented to
 * a prop, or otherwise waits and reassigns a character still on standby. Setting newProp together
 * with moveToTarget and nextPropToUse makes Update stop all coroutines and run
 * StopUsingPropAndMove, which plays the prop's ending animation, frees the prop, claims the next
 * one and paths away. notLeavingAnyProb blocks new prop use while a departure is running, and a
 * timer in Update asks for a new job once a looping animation has run long enough.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FiremanOnStation : Unit
{
    private Vector3 _moveTarget;
    private MoveFiremanInStation _moveFireman;
    private MMFiremanAnimator _animator;
    public GameObject target;
    public Transform leftHandToolPoint;
    public Transform rightHandToolPoint;

    private Character _character;

    Transform firemanPelvis;
    
    Transform paramedicPelvis;

    /// <summary>
    /// The sauna textures are loaded from Resources, and the shirt textures are read at Start so
    /// that StopUsingPropAndMove can put the original shirt back.
    /// </summary>
    Texture firemanSauna;
    Texture firemanShirt;

    Texture paramedicSauna;
    Texture paramedicShirt;

    /// <summary>
    /// StopUsingPropAndMove clears this flag, which ends the PlayReactAnimation loop at its next
    /// check.
    /// </summary>
    private bool _playReactAnimations;

    /// <summary>
    /// While this is set, Update waits until Time.fixedTime reaches maxAnimLoopLength and then asks
    /// for a new job.
    /// </summary>
    private bool isAnimationLooping;
    /// <summary>
    /// StopUsingPropAndMove sets this so that a running StartUsingProp does not go on to the next
    /// animation of the sequence.
    /// </summary>
    private bool isChangingProp;

    /// <summary>
    /// True once a prop animation has actually started; StopUsingPropAndMove plays the ending
    /// animation only when it is set.
    /// </summary>
    private bool startedUsingProp;

    private float maxAnimLoopLength;

    #region Getters & Setters
    public Character MyCharacter
    {
        get
        {
            return _character;
        }
        set
        {
            _character = value;
        }
    }
    #endregion
    #region Start

    protected override void Awake()
    {
        // Fetched in Awake so the walker is already cached when Start subscribes to its stop event
        // and OnDisable unsubscribes.
        _moveFireman = GetComponent<MoveFiremanInStation>();
    }

    protected override void Start()
    {
        base.Start();

        _moveFireman.firemanStoppedWalking += FiremanReachedTraget;

        _animator = GetComponent<MMFiremanAnimator>();

        firemanPelvis = gameObject.transform.FindByName("Fireman_Pelvis", true, false);
        firemanSauna = (Texture)Resources.Load("Textures/fireman_sauna");
        // The current main texture is kept as the shirt to restore after the sauna or shower.
        firemanShirt = firemanPelvis.renderer.material.GetTexture("_MainTex");

        paramedicPelvis = gameObject.transform.FindByName("Fireman_Pelvis", true, false);
        paramedicSauna = (Texture)Resources.Load("Textures/paramedic_sauna");
        paramedicShirt = paramedicPelvis.renderer.material.GetTexture("_MainTex");

        MMCommandSystem.CharacterSelected += CharacterSelected;
    }

    void CharacterSelected(MMCommandSystem obj)
    {
        // Selected becomes true only for the unit whose character the command system selected, and
        // false for every other unit.
        Selected = MMCommandSystem.Instance.SelectedCharacter == MyCharacter;
    }

    #endregion
    #region OnDisable

    protected override void OnDisable()
    {
        // Unsubscribing here keeps a disabled unit from reacting to walker stops and selection
        // changes.
        _moveFireman.firemanStoppedWalking -= FiremanReachedTraget;
        MMCommandSystem.CharacterSelected -= CharacterSelected;
    }

    #endregion
    #region FiremanReachedTraget

    private void FiremanReachedTraget(MoveFiremanInStation obj)
    {
        // Being parented means the walk ended at a prop, so the prop is used; otherwise the
        // character waits for a standby spot. Neither branch runs while the unit is leaving a
        // prop.
        if (transform.parent != null && notLeavingAnyProb)
        {
            StartCoroutine(StartUsingProp());
        }
        else if(notLeavingAnyProb)
        {
            StartCoroutine(WaitAndMoveElsewhere());
        }

        // Keeps the character data's position in step with where the body stopped.
        MyCharacter.Position = this.transform.position;
    }

    private System.Collections.IEnumerator WaitAndMoveElsewhere()
    {
        yield return new WaitForSeconds(Config.TimeInSecondWhenCharacterStartsToWalkToAnotherPosition);
        // Checking again after the wait skips the reassignment for a character that was given
        // another job in the meantime.
        if (_character.CurrentAssignment == Character.Assignment.Standby)
        {
            ManagementModeManager.Instance.AssignCharacterToJob(_character, Character.Assignment.Standby);
        }
    }

    #endregion

	private System.Collections.IEnumerator StartUsingProp()
    {
        AnimationStartingPoint asp = transform.parent.GetComponent<AnimationStartingPoint>();

        if (asp == null)
        {
            Debug.LogError("Script \"AnimationStartingPoint\" is not attached props AnimationStartingPoint! Please attach that script to GameObject.");
            yield return null;
        }

        bool playAnimationOnlyOnce = false;

        isChangingProp = false;

        // Use same variable twice.
        AnimationStartingPoint.State aspState = AnimationStartingPoint.State.Start;
        // aspState is passed by ref: the starting point returns a clip and advances the state, and
        // the later call reuses the same variable to get the following step.
        string animationToPlay = asp.AnimationSequence(out playAnimationOnlyOnce, ref aspState);

        // Change fireman's shirt when using shower or sauna
        if (animationToPlay == "fireman_mm_use_sauna_02" || animationToPlay == "fireman_mm_use_showercubicle_01")
        {
            // Only the mesh present on this unit gets the sauna texture. The prop's particle
            // object, if it has one, is switched on here and switched off again in
            // StopUsingPropAndMove.
            if(transform.FindByName("paramedic_male01", true, false))
                paramedicPelvis.renderer.material.SetTexture("_MainTex", paramedicSauna);
            if(transform.FindByName("fireman_shirt_mesh", true, false))
                firemanPelvis.renderer.material.SetTexture("_MainTex", firemanSauna);
            if(MyCharacter.CurrentProp.GetGridObject().particleObject)
                MyCharacter.CurrentProp.GetGridObject().particleObject.SetActive(true);
        }

        if (MyCharacter.CurrentProp != null)
        {
            // Linking the prop back to this unit and remembering it as LastUsedProp lets
            // StopUsingPropAndMove release the prop and turn off its particles.
            MyCharacter.CurrentProp.fireman = this;
            MyCharacter.lastProp = MyCharacter.CurrentProp.Name;
            MyCharacter.LastUsedProp = MyCharacter.CurrentProp;
        }

        string lefthandtool = asp.leftHandToolName;
        string righthandtool = asp.rightHandToolName;

        if (!String.IsNullOrEmpty(lefthandtool))
        {
            ShowLeftHandTool(lefthandtool);
        }

        if (!String.IsNullOrEmpty(righthandtool))
        {
            ShowRightHandTool(righthandtool);
        }

        // Play animation only once
        if (playAnimationOnlyOnce && _animator != null)
        {
            // A single-use prop plays one clamped clip, then the tools are hidden and the
            // character's current assignment is requested again so that it moves on.
            _animator.PlayAnimation(
                animationToPlay,
                WrapMode.ClampForever,
                MMFiremanAnimator.MMAnimationState.UseProp);

            startedUsingProp = true;

            yield return new WaitForSeconds(_animator.CurrentAnimationLength);
            HideTools();
            // Character is using prop and stopped
            ManagementModeManager.Instance.AssignCharacterToJob(MyCharacter, MyCharacter.CurrentAssignment);
        }
        // Play animation trough sequence
        else if (_animator != null)
        {
            // At the start of a sequence the start clip plays once. The state then advances to the
            // main clip, unless a prop change began during the wait.
            if (aspState == AnimationStartingPoint.State.Start)
            {
                _animator.PlayAnimation(
                    animationToPlay,
                    WrapMode.ClampForever,
                    MMFiremanAnimator.MMAnimationState.UseProp);

                startedUsingProp = true;

                yield return new WaitForSeconds(_animator.CurrentAnimationLength);

                if (!isChangingProp)
                {
                    animationToPlay = asp.AnimationSequence(out playAnimationOnlyOnce, ref aspState);
                }
            }

            // Use this while, if firemen is not changing props
            if (!isChangingProp)
            {
                // The local PlayAnimation also arms the loop timer that Update checks.
                PlayAnimation(animationToPlay, WrapMode.Loop, MMFiremanAnimator.MMAnimationState.UseProp);

                // Play animation first real animation
                // Play react animations if prop has any and wait for their lengths
                if (asp.reactAnimationName.Length > 0)
                {
                    // React animations run in their own coroutine and interleave with the looping
                    // clip.
                    StartCoroutine(PlayReactAnimation(animationToPlay, _animator.CurrentAnimationLength, asp));
                }

                yield return new WaitForSeconds(_animator.CurrentAnimationLength);
            }
        }
    }
	
	/// <summary>
	/// Repeats a cycle: the use clip loops a random number of times, one random react clip plays
	/// once, and the loop resumes. For example, min 2, max 5 and a 1.5 s clip give 2, 3 or 4 loops,
	/// so a wait of 3, 4.5 or 6 seconds, because the integer Random.Range excludes its upper bound.
	/// </summary>
	private System.Collections.IEnumerator PlayReactAnimation(string animation, float animationLength, AnimationStartingPoint asp)
    {
        _playReactAnimations = true;

        // Play react animations if prop has any and wait for their lengths
        while (_playReactAnimations)
        {
            // Get random number of times to loop the current animation.
            int random = UnityEngine.Random.Range(
                asp.minNumberOfUseAnimationsBeforeReactAnimation,
                asp.maxNumberOfUseAnimationsBeforeReactAnimation);

            // Calculate how long we should wait until we change the animation to react animation.
            float waitBeforeReact = random * animationLength;
            
            // Wait until change
            yield return new WaitForSeconds(waitBeforeReact);
            
            // The flag is checked again after every wait because StopUsingPropAndMove may have
            // cleared it during that wait.
            if (_playReactAnimations)
            {
                // Get random react animation
                int randomReactAnim = UnityEngine.Random.Range(0, asp.reactAnimationName.Length);
                string reactToPlay = asp.reactAnimationName[randomReactAnim];
                
                // Play react animation ONLY once.
                _animator.PlayAnimation(
                    reactToPlay,
                    WrapMode.ClampForever,
                    MMFiremanAnimator.MMAnimationState.UseProp);
                
                // Wait until the react animation is over
                yield return new WaitForSeconds(_animator.CurrentAnimationLength);
            }
            
            if (_playReactAnimations)
            {
                // Play animation in loop
                _animator.PlayAnimation(
                    animation,
                    WrapMode.Loop,
                    MMFiremanAnimator.MMAnimationState.UseProp);
            }
        }
        
        // Break and do not change animation.
        yield break;
    }

    /// <summary>
    /// The steps run in order: claim the next prop, restore the shirts, detach from the old prop
    /// and play its ending clip, free the old prop and its particles, switch the character's prop,
    /// then path away. notLeavingAnyProb becomes true only at the very end, which re-enables the
    /// handling of arrivals.
    /// </summary>
    public IEnumerator StopUsingPropAndMove(Transform moveTarget, StationProp nextProp)
    {
        isAnimationLooping = false;
        isChangingProp = true;

        // Stop searching next singlereactanimation
        _playReactAnimations = false;

        // Stop playing react animations if playing
        StopCoroutine("PlayReactAnimation");

        // Lock new prop when fireman starts to leave
        LockProp(nextProp);

        // Captured before LastUsedProp is cleared, so that the old prop can still be freed and its
        // particles turned off below.
        StationProp propUsed = MyCharacter.LastUsedProp;

        MyCharacter.LastUsedProp = null;

        // change shirt back from sauna and shower textures
        if ((paramedicPelvis != null) && transform.FindByName("paramedic_male01", true, false))
        {
            paramedicPelvis.renderer.material.SetTexture("_MainTex", paramedicShirt);
        }

        if ((firemanPelvis != null) && transform.FindByName("fireman_shirt_mesh", true, false))
        {
            firemanPelvis.renderer.material.SetTexture("_MainTex", firemanShirt);
        }

        if (transform.parent != null)
        {
            AnimationStartingPoint previousASP = transform.parent.GetComponent<AnimationStartingPoint>();

            transform.parent = null;

            if (previousASP)
            {
                string endingAnimation = previousASP.StopUsingProp();
                // Play ending animation if the prop was not occupied so much time that startedAnimation is null (autoassignment)
                if (endingAnimation != null && startedUsingProp)
                {
                    // Play last animation of the sequence only once
                    _animator.PlayAnimation(endingAnimation,
                        WrapMode.ClampForever,
                        MMFiremanAnimator.MMAnimationState.UseProp);

                    // Wait for the last animation to happen
                    float length = _animator.CurrentAnimationLength;
                    yield return new WaitForSeconds(length);
                }

                if (propUsed != null)
                {
                    propUsed.fireman = null;
                }

                MyCharacter.lastProp = null;

                HideTools();
            }
        }
        if (propUsed != null && propUsed.GetGridObject().particleObject != null)
        {
            propUsed.GetGridObject().particleObject.SetActive(false);
        }

        MyCharacter.StopUsingCurrentProp();

        if (nextProp != null)
        {
            MyCharacter.StartUsingProp(nextProp);
        }

        MyCharacter.GoingToUseProp = null;

        // With a target, the unit is parented to it, so on arrival FiremanReachedTraget treats it
        // as a prop. Without one, the unit walks to a random free node and stays unparented, which
        // leads to the standby branch.
        if (moveTarget != null)
        {
            GetComponent<MoveFiremanInStation>().PathToTarget(moveTarget.position);
            transform.parent = moveTarget;
        }
        else
        {
            Vector3 targetPosition = GetFreeMoveTarget();
            // Vector3.zero means no free node was found, and in that case the unit does not path
            // anywhere.
            if (targetPosition != Vector3.zero)
            {
                _moveFireman.PathToTarget(targetPosition);
            }
            transform.parent = null;
        }

        startedUsingProp = false;
        notLeavingAnyProb = true;
    }

    /// <summary>
    /// Samples a random room outside the vehicle bay and a random node in it. The i &gt; 20 check
    /// ends the search after at most 22 tries, and Vector3.zero is returned if no free node turned
    /// up.
    /// </summary>
    private Vector3 GetFreeMoveTarget()
    {
        StationRoom random;
        Vector3 position = Vector3.zero;

        // Not stuck
        for (int i = 0; i < 10000; i++)
        {
            random = StationRoom.AllRooms[UnityEngine.Random.Range(0, StationRoom.AllRooms.Count)];
            if (random._areaType != StationRoom.Area.VehicleBay)
            {
                StationGrid.StationNode node = random.nodes[UnityEngine.Random.Range(0, random.nodes.Count)];
                if (node.IsFree())
                {
                    position = (Vector3)node.astarNode.position;
                    Debug.Log("stationroom " + random._areaType);
                    break;
                }
            }
            if (i > 20)
            {
                break;
            }
        }

        return position;
    }

    /// <summary>
    /// Locks prop if this fireman is walking to that prop
    /// </summary>
    /// <param name="prop">A Prop which will be locked to this character</param>
    public void LockProp(StationProp prop)
    {
        MyCharacter.GoingToUseProp = prop;
    }

    private bool notLeavingAnyProb = true;
    public bool newProp = false;
    public Transform moveToTarget;
    public StationProp nextPropToUse = null;

    private void Update()
    {
        // A requested prop change is taken only when no departure is already running. Stopping all
        // coroutines ends StartUsingProp and the react loop before leaving.
        if (notLeavingAnyProb && newProp)
        {
            notLeavingAnyProb = false;
            newProp = false;

            StopAllCoroutines();
            LockProp(nextPropToUse);
            StartCoroutine(StopUsingPropAndMove(moveToTarget, nextPropToUse));
        }

        // A false result from AssignCharacterToJob re-arms the timer for another 5 to 14 loops.
        if (isAnimationLooping && maxAnimLoopLength <= Time.fixedTime)
        {
            isAnimationLooping = false;

            // If character is still assigned to the same prop
            if (!ManagementModeManager.Instance.AssignCharacterToJob(_character, _character.CurrentAssignment))
            {
                maxAnimLoopLength = _animator.CurrentAnimationLength * UnityEngine.Random.Range(5, 15) + Time.fixedTime;
                isAnimationLooping = true;
            }
        }
    }

    private void PlayAnimation(string animation, WrapMode mode, MMFiremanAnimator.MMAnimationState state)
    {
        _animator.PlayAnimation(animation, mode, state);

        // Stop animation after X times looping
        if (mode == WrapMode.Loop)
        {
            // The integer Random.Range(5, 15) yields 5 to 14 loops. For example, a 2 s clip, a
            // roll of 7 and a fixedTime of 100 give a deadline of 114.
            maxAnimLoopLength = _animator.CurrentAnimationLength * UnityEngine.Random.Range(5, 15) + Time.fixedTime;
            isAnimationLooping = true;
        }
    }
    #region Tools

    private void ShowRightHandTool(string toolName)
    {
        // Enables the named child of the hand point and all its descendants; a missing point or
        // tool logs an error instead.
        if (rightHandToolPoint != null)
        {
            Transform tool = rightHandToolPoint.Find(toolName);
            if (tool != null)
            {
                // Activate parent && child tool components
                SetChildrenActiveRecursively(true, tool.gameObject, true);
            }
            else
            {
                Debug.LogError("Tool was not found from firemans right hand. " +
                               "Make sure parameter has right tool name.");
            }
        }
        else
        {
            Debug.LogError("Right hand palm is not set to fireman.");
        }
    }


    private void ShowLeftHandTool(string toolName)
    {
        // Same as the right hand, using the left hand point.
        if (leftHandToolPoint != null)
        {
            Transform tool = leftHandToolPoint.Find(toolName);
            if (tool != null)
            {
                // Activate parent component && child tool components recursively
                SetChildrenActiveRecursively(true, tool.gameObject, true);
            }
            else
            {
                Debug.LogError("Tool was not found from firemans left hand. " +
                               "Make sure parameter has correct tool name.");
            }
        }
        else
        {
            Debug.LogError("Left hand palm is not set to fireman.");
        }
    }

    public void HideTools()
    {
        // Hides every tool under both hand points and leaves the points themselves active.
        if (rightHandToolPoint)
        {
            SetChildrenActiveRecursively(false, rightHandToolPoint.gameObject);
        }

        if (leftHandToolPoint)
        {
            SetChildrenActiveRecursively(false, leftHandToolPoint.gameObject);
        }
    }

    private void SetChildrenActiveRecursively(bool state, GameObject go, bool parentActive = false)
    {
        // parentActive affects only go itself, while every descendant is always set to state.
        if (go != null)
        {
            if(parentActive)
                go.SetActive(state);

            foreach (Transform child in go.transform)
            {
                child.gameObject.SetActive(state);
                SetChildrenActiveRecursively(state, child.gameObject, false);
            }
        }
    }
    #endregion
    #region Override

    public override bool Selected
    {
        get { return selectionIndicator.activeInHierarchy; }

        set
        {
            // The indicator is toggled only when the value changes, but OnSelected fires on every
            // set, and isPressed is set only when selecting.
            if (selectionIndicator.activeInHierarchy != value)
            {
                selectionIndicator.SetActive(value);
            }

            if (value)
            {
                isPressed = true;
            }

            // Notifies command system or anything else that subscribes to the action
            OnSelected(value);
        }
    }

    #endregion
}
