/*
 * Drives a humanoid actor that walks by root motion, aims and fires a weapon, plants its feet with
 * IK and runs its own combat AI. Awake creates its own Animator, NavMeshAgent, voice source,
 * shadow and two free helper transforms, targetMove and targetLook, that the rest of the class
 * steers toward. The agent only plans paths: FixedUpdate turns its desired velocity into animator
 * parameters and yaw, Update blends per-layer weights into finalState, and OnAnimatorIK uses
 * finalState to place the weapon, hands, gaze and feet and to set the body's height. A coroutine
 * started in Start loops over scripted command jobs, enemy and cover selection and firing bursts,
 * and SetCommandNode feeds it commands. While a HumanPayload is attached, navigation and root
 * motion stop and the body is pinned to the payload's points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using System.Linq;
using System;

/// <summary>
/// Builds on Actor and relies on its inherited state, such as isDeath, actorTag, _enamyTags,
/// headPoint, health and the DeathForce call, alongside the fields declared here.
/// </summary>
public class Human : Actor
{
    /* 
    -----------------------------------------------
        HUMAN EDITOR
    -----------------------------------------------
    */
    public HumanSetup setup = new HumanSetup();
    /// <summary>
    /// When true, the added components stay visible in the Inspector, the AI coroutine is never
    /// started, Space fires the weapon from Update, and hand, gaze and foot IK run no matter how
    /// far the camera is.
    /// </summary>
    public bool setupMode = false;

    /* 
    -----------------------------------------------
        PRIVATE ATTRIBUTES
    -----------------------------------------------
    */

    /*
    WEAPON */
    Weapon currentWeapon;

    /*
    COMPONENTS */
    Animator animator;

    //REF TARGET HANDLER
    Transform targetMove;
    /// <summary>
    /// targetMove and targetLook are separate scene objects with no parent, so they stay at the
    /// world points the AI or commands put them at while the body moves; OnDestroy removes them
    /// along with the body.
    /// </summary>
    Transform targetLook;

    //FOR MOVE TO ANIM
    bool moveFlag = false;
    /// <summary>
    /// rotateState uses two thresholds, turning on above 25 degrees of yaw error and off below 10,
    /// so the "rotate" parameter does not flicker while the error hovers around a single value.
    /// </summary>
    bool rotateState = false;

    /*
    TALKING */
    HUD_Talking hudTalking;

    /*
    REFERENCE JOINT */
    Transform leftHandJoint;
    /// <summary>
    /// Bone transforms are read from the avatar once in Awake; the right hand doubles as the eye
    /// point for IsSeen and as the anchor for weapon placement.
    /// </summary>
    Transform rightHandJoint;
    /// <summary>
    /// Set twice: Awake points it at the fixForward child, then Start replaces it with a child of
    /// the right hand bone, which OnAnimatorIK resets and offsets every IK pass.
    /// </summary>
    Transform rightHandJointPlace;
    Transform headJoint;
    Transform spinJoint;
    /// <summary>
    /// Child of the body whose rotation OnAnimatorIK rewrites to point mostly toward targetLook;
    /// weapon torso offsets are applied in its frame and WeaponLookAtAngle compares the gun against
    /// it.
    /// </summary>
    Transform fixForward;
    Transform leftFootJoint;
    /// <summary>
    /// The foot bones' parents supply the leg's right axis, which OnAnimatorIK crosses with the
    /// ground normal to tilt each foot on slopes.
    /// </summary>
    Transform leftFootJointParent;
    Transform rightFootJoint;
    Transform rightFootJointParent;

    /*
    ANIMATION STATE */
    HumanAnimState currentAnimState_layer1 = null;
    /// <summary>
    /// HumanAnimState targets for the "Main" layer (layer1) and the "Ovveride" layer (layer2), set
    /// by EnterHumanAnimState; while one is null, Update blends that layer's weights toward 1.
    /// </summary>
    HumanAnimState currentAnimState_layer2 = null;
    /// <summary>
    /// Climbs quickly toward 1 while grounded (rate 12) and sinks slowly toward 0 in the air (rate
    /// 2); it scales how fast the body height is pulled onto the ground and how fast it drops when
    /// falling.
    /// </summary>
    float groundedWeight = 0;

    /*
    NAV MESH AGENT */
    NavMeshAgent navMeshAgnet;

    /*
    SOUND FIXTURE */
    AudioSource vocalFx;

    //AEL TO GROUND SYSTEM
    public bool isGrounded { get; private set; }

    //HUMAN PAYLOAD
    HumanPayload payload;
    /// <summary>
    /// hasPayload, payload and payLoadMatchinGun change together in SetPayload and GetPayload;
    /// every frame callback checks hasPayload before touching navigation, root motion or the usual
    /// IK.
    /// </summary>
    bool hasPayload;
    MatchinGun payLoadMatchinGun;
    /// <summary>
    /// Moves toward 1 at one unit per second while a payload is held and the human is alive, else
    /// toward 0; it weights every payload hand, foot and gaze goal, so attaching eases in over one
    /// second.
    /// </summary>
    float payLoadWeight;

    //VISUALIZER
    float rotAngleSmooth;
    float animToAngle;
    /// <summary>
    /// Signed yaw error in degrees between the body and the direction it wants to face;
    /// rotAngleSmooth follows it only while standing, and four times that value feeds the
    /// "rotAngle" parameter.
    /// </summary>
    float rotAngle;

    /// <summary>
    /// Ranges 0.5 to 1 by distance to targetMove and feeds the "moveSpeed" parameter.
    /// </summary>
    float animationMoveSpeed;
    Vector3 myPositionF;

    //DASH rusult;
    Vector3 dirToTarget;
    Quaternion forwardFixRoattion;

    Transform shadowTransform;
    SpriteRenderer shadowRenderer;
    /// <summary>
    /// Recoil offset: Fire moves weaponLagValueTemp toward the weapon's limitLag, FixedUpdate
    /// passes it by ref to SRUtil.FSpring with target 0, and the Fight pose pulls the gun back
    /// along its forward axis by weaponLagValue.
    /// </summary>
    float weaponLagValue = 0;
    float weaponLagValueTemp = 0;
    /// <summary>
    /// Ranges 0 to 1: it is 0 when targetMove is within 0.03 units and 1 from 2 units on, scaling
    /// how strongly the path direction reaches the animator.
    /// </summary>
    float animationDirSpeed = 0;
    Vector3 nDir;
    /// <summary>
    /// lDir is the agent's desired velocity expressed in the body's frame, x on the right axis and
    /// y on the forward axis, smoothed over time; x drives "lr" and y drives "fb".
    /// </summary>
    Vector2 lDir;

    /// <summary>
    /// One layer's set of blended weights; two instances track the two animator layers and
    /// finalState holds their combination used by movement and IK.
    /// </summary>
    [Serializable]
    public class _HumanAnimState
    {
        public float blendSpeed = 2f;
        public float locomotionWeight;
        public float lookAtWeight;
        public float rightHandIkWeight;
        public float leftHandIkWeight;
        public float autoWeaponAnimationWeight;
        public float rotateToTargetWeight;
        public bool hasFalling;
        public bool asLocalcutScene;
    }
    /// <summary>
    /// Rebuilt every Update: gaze, both hand IK and weapon weights are products of the two layers,
    /// so either layer at 0 turns them off, while turning, locomotion, falling and cutscene values
    /// come from layer1 alone.
    /// </summary>
    _HumanAnimState finalState = new _HumanAnimState();
    _HumanAnimState humanState_layer1 = new _HumanAnimState();
    _HumanAnimState humanState_layer2 = new _HumanAnimState();

    /// <summary>
    /// Creates every runtime component before any other callback runs; the bones are read only
    /// after the Animator has its avatar, and the agent starts disabled because Start syncs its
    /// position before enabling it.
    /// </summary>
    void Awake()
    {
        //Init === CREATE ANIMATOR
        base.Awake();
        // The Animator is added in code, so its avatar comes from setup and its controller from
        // ShareResources; AlwaysAnimate keeps IK and ground snapping running while the character
        // is off screen.
        animator = gameObject.AddComponent<Animator>();
        animator.avatar = setup.avatar;
        animator.runtimeAnimatorController = ShareResources.instacnce.baseChracterAnimContorl;
        animator.updateMode = AnimatorUpdateMode.Normal;
        animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        if (!setupMode)
        {
            animator.hideFlags = HideFlags.HideInInspector;
        }

        //CREATE NAV MESH
        navMeshAgnet = gameObject.AddComponent<NavMeshAgent>();
        navMeshAgnet.angularSpeed = 6000f;
        navMeshAgnet.autoBraking = true;
        navMeshAgnet.stoppingDistance = 0.3f;
        navMeshAgnet.radius = 0.4f;
        navMeshAgnet.height = 2f;
        navMeshAgnet.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
        navMeshAgnet.autoRepath = true;
        // With updatePosition and updateRotation off, the agent never moves the transform; it only
        // plans paths, and FixedUpdate copies the body's position back into it each step.
        navMeshAgnet.updatePosition = false;
        navMeshAgnet.updateRotation = false;
        // Left off until Start, after nextPosition has been set to the body's position.
        navMeshAgnet.enabled = false;
        if (!setupMode)
        {
            navMeshAgnet.hideFlags = HideFlags.HideInInspector;
        }

        //INIT SOUND FXTUE
        var vocalFxSource = Instantiate(ShareResources.instacnce.sfxVocalSourcePerfab, transform);
        vocalFxSource.transform.localPosition = Vector3.zero;
        vocalFxSource.transform.localRotation = Quaternion.identity;
        this.vocalFx = vocalFxSource.GetComponent<AudioSource>();

        //FIX FORWARD
        var forwardFixGameObject = new GameObject("fixForward");
        // fixForward sits at the body's origin with identity local rotation so its only job is the
        // rotation OnAnimatorIK assigns.
        forwardFixGameObject.transform.SetParent(transform);
        rightHandJointPlace = forwardFixGameObject.transform;
        forwardFixGameObject.transform.localPosition = Vector3.zero;
        forwardFixGameObject.transform.localRotation = Quaternion.identity;
        this.fixForward = forwardFixGameObject.transform;

        myPositionF = transform.position;

        //TARGET HANDLER
        var targetMoveObject = new GameObject("targetMove");
        // Starting targetMove at the body keeps the agent from walking anywhere until a command or
        // cover moves it.
        targetMoveObject.transform.position = transform.position;
        targetMove = targetMoveObject.transform;

        // targetLook is positioned in Start, once the head bone can be read.
        var targetLookObject = new GameObject("targetLook");
        targetLook = targetLookObject.transform;

        //SHADOW
        var shadowObject = Instantiate(ShareResources.instacnce.characterShadow);
        // The shadow is not parented; OnAnimatorIK moves it under the body each IK pass and OnLand
        // and OnFall toggle its renderer.
        shadowTransform = shadowObject.transform;
        shadowRenderer = shadowObject.GetComponent<SpriteRenderer>();
        // Rotating -90 degrees on x lays the sprite flat on the ground.
        shadowTransform.rotation = Quaternion.Euler(-90, 0, 0);

        //FIND  DAMAGE COLLIDER
        foreach (DamageCollider comp in GetComponentsInChildren<DamageCollider>(true))
        {
            // The search includes inactive children, so colliders enabled later still report hits
            // to this actor.
            comp.actor = this;

        }
        //GET JONT WEAPON
        leftHandJoint = animator.GetBoneTransform(HumanBodyBones.LeftHand);
        // setup.avatar must be a humanoid avatar with these bones; the foot parents are read right
        // away and the others are used every frame.
        rightHandJoint = animator.GetBoneTransform(HumanBodyBones.RightHand);
        headJoint = animator.GetBoneTransform(HumanBodyBones.Head);
        spinJoint = animator.GetBoneTransform(HumanBodyBones.Spine);
        leftFootJoint = animator.GetBoneTransform(HumanBodyBones.LeftFoot);
        // leftFootJointParent is the foot's parent bone, whose right axis orients the left foot
        // IK.
        leftFootJointParent = leftFootJoint.parent;
        rightFootJoint = animator.GetBoneTransform(HumanBodyBones.RightFoot);
        rightFootJointParent = rightFootJoint.parent;

        //CHARACTER MODE
        animator.SetInteger("character_mode", setup.humanType == HumanType.Normal ? 0 : 1);
    }

    /// <summary>
    /// Runs after every Awake: spawns a random weapon for Normal humans, adds the right-hand
    /// anchor, syncs and enables the agent, randomises custom visuals, then starts the AI loop
    /// unless in setupMode.
    /// </summary>
    void Start()
    {
        //TEST SURVIEL
        if (setup.humanType == HumanType.Normal && setup.weaponPerfabs.Count > 0)
        {
            // Random.Range with integers excludes the upper bound, so every prefab index can be
            // drawn; the weapon has no parent and OnAnimatorIK places it each pass.
            currentWeapon = Instantiate(setup.weaponPerfabs[UnityEngine.Random.Range(0, setup.weaponPerfabs.Count)], transform.position, transform.rotation).GetComponent<Weapon>();
        }
        //REF JOINT HAND
        var rightHandPlace = new GameObject("p");
        // The new child "p" sits at the right hand bone and becomes rightHandJointPlace, replacing
        // the fixForward reference from Awake.
        rightHandPlace.transform.SetParent(rightHandJoint);
        rightHandJointPlace = rightHandPlace.transform;
        rightHandPlace.transform.localPosition = Vector3.zero;
        rightHandPlace.transform.localRotation = Quaternion.identity;

        //HEAD POINT
        headPoint = headJoint;

        //NAVMESH
        navMeshAgnet.nextPosition = transform.position;
        // Enabling only after nextPosition matches the body keeps the agent from starting its path
        // at a stale spot.
        navMeshAgnet.enabled = true;

        //CREATE HEATHBAR HUD
        if (setup.hudHeathbar)
        {
            // Heath bar HUD creation is handed this actor once at start.
            HUD_HEATHBAR_SYSTEM.Make(this);
        }

        //CUSTOM CHARACTER
        myPositionF = transform.position;
        // Initial gaze: four units ahead of the head, so the body does not turn before the AI
        // picks a target.
        targetLook.position = headJoint.position + transform.forward * 4;
        targetMove.position = transform.position;
        // Goes through SetTargetMove so the freshly enabled agent restarts its path at the body.
        SetTargetMove(targetMove.position);
        foreach (var g in setup.visualize.items)
        {
            // Items with no renderers are skipped entirely.
            if (g.renderers.Length > 0)
            {
                // One material and one on/off roll are drawn per item and shared by all of its
                // renderers.
                var material = g.materials.Length > 0 ? g.materials[UnityEngine.Random.Range(0, g.materials.Length)] : null;
                // Random.Range(0, 100) yields 0 to 99, so existPersent 100 always shows the item,
                // 0 never does, and 30 shows it on 30 of 100 rolls.
                bool active = UnityEngine.Random.Range(0, 100) < g.existPersent;
                foreach (var comp in g.renderers)
                {
                    if (comp)
                    {
                        comp.enabled = active;
                        if (material) comp.material = material;
                    }
                }
            }
        }

        //INIT AI PROCESS
        if(!setupMode )StartCoroutine("AI_Process");
    }
    /// <summary>
    /// Defining this callback hands root motion to this method instead of letting the Animator move
    /// the body.
    /// </summary>
    void OnAnimatorMove()
    {
        // With a payload the animation's root motion is ignored, so the pose pinned in Update and
        // LateUpdate is not shifted.
        if (!hasPayload)
        {
            this.transform.position += animator.deltaPosition;
            this.transform.eulerAngles += animator.deltaRotation.eulerAngles;
        }
    }
    /// <summary>
    /// Converts agent data and distance to targetMove into animator parameters and yaw each physics
    /// step; with a payload it zeroes locomotion and reports grounded instead.
    /// </summary>
    void FixedUpdate()
    {
        // Holding a payload freezes locomotion parameters so the rider or gunner pose does not try
        // to walk.
        if (hasPayload)
        {
            animator.SetFloat("fb", 0);
            animator.SetFloat("lr", 0);
            animator.SetFloat("rotAngle", 0);
            animator.SetBool("move", false);
            animator.SetFloat("moveSpeed", 0);
            animator.SetBool("rotate", false);
            animator.SetBool("grounded", true);
        }
        else
        {
            //DIR
            Vector3 fDir = transform.forward;
            // fDir and rDir are the body's own axes used to express the path direction as forward
            // and lateral parts.
            Vector3 rDir = transform.right;

            //CREATE DIST FROM 2TARGET[AI_TARGET & AI_PointToGoNEXT]
            Vector3 t_dir = targetMove.position;
            // Both points are flattened to y = 0 so height differences never count as distance to
            // the goal.
            t_dir.y = 0;
            Vector3 ai_dir = transform.position;
            ai_dir.y = 0;

            // distInterval is the horizontal distance to targetMove and drives both animation
            // speed factors below.
            var distInterval = Vector3.Distance(ai_dir, t_dir);
            myPositionF = Vector3.Lerp(myPositionF, ai_dir, Time.fixedDeltaTime * Mathf.Lerp(10, 40, Mathf.InverseLerp(0, 0.6f, distInterval)));

            //DASH SPEED
            navMeshAgnet.speed = 5;
            // Agent tuning is reapplied every step, replacing the angularSpeed set in Awake; with
            // updatePosition off these values only shape the agent's simulated motion and desired
            // velocity.
            navMeshAgnet.acceleration = 1;
            navMeshAgnet.angularSpeed = 4;

            //UPDATE ANIM SPEED FROM POS MOVE
            animationMoveSpeed = Mathf.Lerp(0.5f, 1, Mathf.InverseLerp(0, 4, distInterval));
            // Example: at distInterval 2, moveSpeed is Lerp(0.5, 1, 0.5) = 0.75 and
            // animationDirSpeed is already 1; at 1.015 units animationDirSpeed is about 0.5.
            animationDirSpeed = Mathf.Lerp(0.0f, 1f, Mathf.InverseLerp(0.03f, 2, distInterval));

            //CREATE ANIM DIR IN CHARACTER WORLD
            nDir = navMeshAgnet.desiredVelocity;
            // The desired velocity is projected on the body's right and forward axes, scaled by
            // animationDirSpeed and maxSpeed, and eased in at rate 5; for example velocity (0,0,5)
            // straight ahead with both factors 1 targets lDir (0, 5).
            lDir = Vector3.Lerp(lDir, new Vector2(Vector3.Dot(rDir, nDir), Vector3.Dot(fDir, nDir)) * animationDirSpeed * maxSpeed, Time.fixedDeltaTime * 5);

            //RESULT CHECK MOVE
            float velocity = navMeshAgnet.desiredVelocity.magnitude;
            // Hysteresis: agent velocity above 0.01 starts as moving, but a desired speed under
            // 0.001 cancels it; when the agent is still, a desired speed above 0.03 starts
            // movement.
            moveFlag = navMeshAgnet.velocity.magnitude > 0.01f;
            if (moveFlag)
            {
                if (velocity < 0.001f)
                {
                    moveFlag = false;
                }
            }
            else
            {
                if (velocity > 0.03f)
                {
                    moveFlag = true;
                }
            }

            // Facing vectors are measured from the head bone, so targetMove and targetLook are
            // compared from eye height.
            Vector3 targetHead = animator.GetBoneTransform(HumanBodyBones.Head).position;
            Vector3 selfE = transform.eulerAngles;
            Vector3 moveDir = nDir.normalized;

            Vector3 selfEuler;
            float rotY;

            // Normal humans always blend direction to targetMove with a four-unit pull toward
            // targetLook; zombies face their path while moving and only blend toward targets when
            // standing.
            if (setup.humanType == HumanType.Normal)
            {
                // When targetMove is far away the first term dominates and the body faces its
                // goal; when targetMove is at its feet the four-unit gaze term dominates.
                selfEuler = targetMove.position - targetHead + (targetLook.position - targetHead).normalized * 4;
            }
            else
            {
                // Zombies turn along the path direction whenever moveFlag is set.
                if (moveFlag)
                {
                    selfEuler = moveDir;
                }
                else
                {
                    selfEuler = targetMove.position - targetHead + (targetLook.position - targetHead).normalized;
                }
            }

            // Atan2(x, z) gives yaw in degrees with 0 on +z; a vector (1, 0, 0) yields 90.
            rotY = Mathf.Atan2(selfEuler.x, selfEuler.z) * Mathf.Rad2Deg;

            // DeltaAngle returns the shortest signed difference in the range -180 to 180, so a
            // body at 350 facing 10 gets +20, not -340.
            rotAngle = Mathf.DeltaAngle(selfE.y, rotY);
            float speedRotTo = 0;
            // speedRotTo is a turning rate in degrees per second, scaled by
            // finalState.rotateToTargetWeight, so a state with weight 0 stops all turning.
            if (moveFlag)
            {
                //MOVE ROT
                if (setup.humanType == HumanType.Normal)
                {
                    // Moving Normal humans turn at up to 250 degrees per second; zombies turn at
                    // 60.
                    speedRotTo = 250 * finalState.rotateToTargetWeight;
                }
                else
                {
                    speedRotTo = (60) * finalState.rotateToTargetWeight;
                }
            }
            else
            {
                if (setup.humanType == HumanType.Normal)
                {
                    // Standing still, turning speed follows the y part of the animation's own root
                    // rotation, so the body only turns in place while a turn clip produces
                    // rotation.
                    speedRotTo = Mathf.Abs(animator.deltaRotation.y) * 40 * finalState.rotateToTargetWeight;
                }
                else
                {
                    speedRotTo = Mathf.Abs(animator.deltaRotation.y) * 10f * finalState.rotateToTargetWeight;
                }
                // rotAngleSmooth chases the yaw error at 500 degrees per second and freezes while
                // moving, holding its last value.
                rotAngleSmooth = Mathf.MoveTowards(rotAngleSmooth, rotAngle, Time.fixedDeltaTime * 500 * finalState.rotateToTargetWeight);
            }
            // MoveTowardsAngle caps each step at speedRotTo times the step length and wraps across
            // 0 and 360.
            selfE.y = Mathf.MoveTowardsAngle(selfE.y, rotY, Time.fixedDeltaTime * speedRotTo);
            transform.eulerAngles = selfE;

            //SET ANIMATION
            if (rotateState)
            {
                // Leave the rotate state once the error drops under 10 degrees.
                if (Mathf.Abs(rotAngle) < 10)
                {
                    rotateState = false;
                }
            }
            else
            {
                if (Mathf.Abs(rotAngle) > 25)
                {
                    rotateState = true;
                }
            }

            // groundedWeight is read later by OnAnimatorIK for height snapping and fall speed.
            if (isGrounded)
            {
                groundedWeight = Mathf.Lerp(groundedWeight, 1, Time.fixedDeltaTime * 12);
            }
            else
            {
                groundedWeight = Mathf.Lerp(groundedWeight, 0, Time.fixedDeltaTime * 2);
            }

            // Parameters are set every step from the values computed above.
            animator.SetFloat("fb", lDir.y);
            animator.SetFloat("lr", lDir.x);
            animator.SetFloat("rotAngle", rotAngleSmooth * 4);
            animator.SetBool("move", moveFlag);
            animator.SetFloat("moveSpeed", animationMoveSpeed);
            animator.SetBool("rotate", rotateState);
            animator.SetBool("grounded", isGrounded);

            // Only Normal humans carry weapons, so the recoil spring runs only for them.
            if (setup.humanType == HumanType.Normal)
            {
                if (currentWeapon != null)
                {
                    // Springs weaponLagValue back to 0 using the weapon's own stiffness and
                    // damping, with weaponLagValueTemp carried between calls.
                    weaponLagValue = SRUtil.FSpring(weaponLagValue, 0, ref weaponLagValueTemp, currentWeapon.lagSpring, currentWeapon.lagDamping);
                }
                else
                {
                    // With no weapon any leftover lag eases to 0 at rate 10.
                    weaponLagValue = Mathf.Lerp(weaponLagValue, 0, Time.fixedDeltaTime * 10);
                }
            }

            //SET POS
            Vector3 ringPosition = navMeshAgnet.nextPosition;
            // The agent's simulated position takes the body's x and z but keeps its own y, so path
            // planning starts from where root motion actually put the body.
            ringPosition.x = ai_dir.x;
            ringPosition.z = ai_dir.z;
            navMeshAgnet.nextPosition = ringPosition;
        }

        //HUMAN STYLE UPDATE
        animator.SetBool("holster", setup.style != HumanSetup.Style.Fight);
    }
    //REMOVE
    void OnDestroy()
    {
        // Base cleanup runs first; then the unparented helper objects, the shadow and the weapon
        // are destroyed, since they would otherwise outlive the body.
        base.OnDestroy();
        if (targetLook) GameObject.Destroy(targetLook.gameObject);
        if (targetMove) GameObject.Destroy(targetMove.gameObject);
        if (shadowTransform) GameObject.Destroy(shadowTransform.gameObject);
        if (currentWeapon) GameObject.Destroy(currentWeapon.gameObject);
    }
    //UPDATE IK HANDLER SYSTEM
    void Update()
    {
        // Pausing freezes weight blending, destinations and payload pinning, and during a local
        // cutscene targetMove is held at the body so the agent does not pull it away.
        if (GameManager.P.pause) return;

        //INTERLERP WEIGHT
        if (finalState.asLocalcutScene) targetMove.position = transform.position;

        //UPDATE NAV MESH AGENT
        if (navMeshAgnet.enabled)
        {
            // The destination follows targetMove every frame but only while the agent is enabled,
            // which excludes payload and death.
            navMeshAgnet.destination = targetMove.position;
        }

        //OVERRIDE ANIM STATE
        if (currentAnimState_layer1)
        {
            // Each weight moves toward its target by blendSpeed units per second; with blendSpeed
            // 2 a full 0 to 1 change takes half a second. The Main layer also carries locomotion,
            // turning, falling and cutscene values.
            humanState_layer1.blendSpeed = currentAnimState_layer1.blendSpeed;
            humanState_layer1.lookAtWeight = Mathf.MoveTowards(humanState_layer1.lookAtWeight, currentAnimState_layer1.lookAtWeight, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.leftHandIkWeight = Mathf.MoveTowards(humanState_layer1.leftHandIkWeight, currentAnimState_layer1.leftHandIkWeight, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.rightHandIkWeight = Mathf.MoveTowards(humanState_layer1.rightHandIkWeight, currentAnimState_layer1.rightHandIkWeight, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.autoWeaponAnimationWeight = Mathf.MoveTowards(humanState_layer1.autoWeaponAnimationWeight, currentAnimState_layer1.autoWeaponAnimationWeight * (animationDirSpeed > 3 ? 0 : 1), Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.rotateToTargetWeight = Mathf.MoveTowards(humanState_layer1.rotateToTargetWeight, currentAnimState_layer1.rotateToTargetWeight, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.locomotionWeight = Mathf.MoveTowards(humanState_layer1.locomotionWeight, currentAnimState_layer1.locomotion, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.hasFalling = currentAnimState_layer1.hasFalling;
            humanState_layer1.asLocalcutScene = currentAnimState_layer1.localCutscene;
        }
        else
        {
            // With no Main state every weight heads to 1 at the default speed, falling is allowed
            // and the cutscene flag is off.
            humanState_layer1.blendSpeed = 2;
            humanState_layer1.lookAtWeight = Mathf.MoveTowards(humanState_layer1.lookAtWeight, 1, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.leftHandIkWeight = Mathf.MoveTowards(humanState_layer1.leftHandIkWeight, 1, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.rightHandIkWeight = Mathf.MoveTowards(humanState_layer1.rightHandIkWeight, 1, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.autoWeaponAnimationWeight = Mathf.MoveTowards(humanState_layer1.autoWeaponAnimationWeight, 1, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.rotateToTargetWeight = Mathf.MoveTowards(humanState_layer1.rotateToTargetWeight, 1, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.locomotionWeight = Mathf.MoveTowards(humanState_layer1.locomotionWeight, 1, Time.deltaTime * humanState_layer1.blendSpeed);
            humanState_layer1.hasFalling = true;
            humanState_layer1.asLocalcutScene = false;
        }
        // The Ovveride layer blends only the gaze, hand IK and weapon weights; its other fields
        // are not combined into finalState.
        if (currentAnimState_layer2)
        {
            humanState_layer2.blendSpeed = currentAnimState_layer2.blendSpeed;
            humanState_layer2.lookAtWeight = Mathf.MoveTowards(humanState_layer2.lookAtWeight, currentAnimState_layer2.lookAtWeight, Time.deltaTime * humanState_layer2.blendSpeed);
            humanState_layer2.leftHandIkWeight = Mathf.MoveTowards(humanState_layer2.leftHandIkWeight, currentAnimState_layer2.leftHandIkWeight, Time.deltaTime * humanState_layer2.blendSpeed);
            humanState_layer2.rightHandIkWeight = Mathf.MoveTowards(humanState_layer2.rightHandIkWeight, currentAnimState_layer2.rightHandIkWeight, Time.deltaTime * humanState_layer2.blendSpeed);
            humanState_layer2.autoWeaponAnimationWeight = Mathf.MoveTowards(humanState_layer2.autoWeaponAnimationWeight, currentAnimState_layer2.autoWeaponAnimationWeight * (animationDirSpeed > 3 ? 0 : 1), Time.deltaTime * humanState_layer2.blendSpeed);
        }
        else
        {
            humanState_layer2.blendSpeed = 2;
            humanState_layer2.lookAtWeight = Mathf.MoveTowards(humanState_layer2.lookAtWeight, 1, Time.deltaTime * humanState_layer2.blendSpeed);
            humanState_layer2.leftHandIkWeight = Mathf.MoveTowards(humanState_layer2.leftHandIkWeight, 1, Time.deltaTime * humanState_layer2.blendSpeed);
            humanState_layer2.rightHandIkWeight = Mathf.MoveTowards(humanState_layer2.rightHandIkWeight, 1, Time.deltaTime * humanState_layer2.blendSpeed);
            humanState_layer2.autoWeaponAnimationWeight = Mathf.MoveTowards(humanState_layer2.autoWeaponAnimationWeight, 1, Time.deltaTime * humanState_layer2.blendSpeed);
        }

        //FINAL RESULT
        finalState.lookAtWeight = humanState_layer1.lookAtWeight * humanState_layer2.lookAtWeight;
        // Multiplying the layers means a value of 0.5 on each yields 0.25.
        finalState.leftHandIkWeight = humanState_layer1.leftHandIkWeight * humanState_layer2.leftHandIkWeight;
        finalState.rightHandIkWeight = humanState_layer1.rightHandIkWeight * humanState_layer2.rightHandIkWeight;
        finalState.autoWeaponAnimationWeight = humanState_layer1.autoWeaponAnimationWeight * humanState_layer2.autoWeaponAnimationWeight;
        // Turning, locomotion, falling and cutscene values bypass layer2 and come from the Main
        // layer only.
        finalState.rotateToTargetWeight = humanState_layer1.rotateToTargetWeight;
        finalState.locomotionWeight = humanState_layer1.locomotionWeight;
        finalState.hasFalling = humanState_layer1.hasFalling;
        finalState.asLocalcutScene = humanState_layer1.asLocalcutScene;

        // In setupMode Space fires the current weapon for manual testing.
        if (setupMode)
        {
            if (currentWeapon && Input.GetKeyDown(KeyCode.Space))
            {
                Fire();
            }
        }

        // The body is pinned to the payload point here and again in LateUpdate, so animation and
        // IK running in between cannot leave it off the point.
        if (hasPayload)
        {
            transform.rotation = payload.point.rotation;
            transform.position = payload.point.position;
        }

        // Death also drops payLoadWeight to 0, releasing the limbs from the payload grips over one
        // second.
        payLoadWeight = Mathf.MoveTowards(payLoadWeight, hasPayload && !isDeath ? 1 : 0, Time.deltaTime);
    }

    /// <summary>
    /// Reapplies the payload pin after animation has run this frame.
    /// </summary>
    private void LateUpdate()
    {
        //ACTIVE PAYLOAD POS
        if (hasPayload)
        {
            transform.rotation = payload.point.rotation;
            transform.position = payload.point.position;
        }
    }
    /// <summary>
    /// Scene view only: blue shows the right-hand anchor's forward, white links the agent to
    /// targetMove, green links the head to targetLook.
    /// </summary>
    void OnDrawGizmos()
    {
        if (rightHandJointPlace)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawRay(rightHandJointPlace.position, rightHandJointPlace.forward);
        }
        // targetMove and targetLook exist only after Awake, so these checks keep edit-mode drawing
        // away from objects not yet created.
        if (targetMove)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(navMeshAgnet.nextPosition, targetMove.position);
            Gizmos.DrawSphere(targetMove.position, 0.1f);
        }
        if (targetLook)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(headJoint.position, targetLook.position);
            Gizmos.DrawSphere(targetLook.position, 0.1f);
        }
    }
    /// <summary>
    /// Called once per IK-enabled animator layer; the layer name picks the work: "IK" places the
    /// weapon, right hand and gaze, "IK2" places the left hand, feet and body height, or all
    /// payload grips.
    /// </summary>
    void OnAnimatorIK(int id)
    {
        var deltaTime = Time.deltaTime;

        // Distance to GameCamera.instance, which must exist, decides level of detail.
        var animName = animator.GetLayerName(id);
        var distanceOfCamera = Vector3.Distance(transform.position, GameCamera.instance.transform.position);
        // Foot IK runs within 5 units of the camera, gaze and hand IK within 20, and everything in
        // setupMode.
        bool onIkShow = distanceOfCamera < 5 || setupMode;
        bool onEyeShow = distanceOfCamera < 20 || setupMode;
        bool onHandleShow = distanceOfCamera < 20 || setupMode;


        //CATCH PAYLOAD
        if (hasPayload)
        {
            // With a payload only the "IK2" pass binds all four limbs to the payload points, and
            // the return skips the usual weapon, foot and ground work on both layers.
            switch (animName)
            {
                case "IK2":
                    animator.SetIKPosition(AvatarIKGoal.LeftHand, payload.leftHand.position);
                    animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, payLoadWeight);
                    animator.SetIKRotation(AvatarIKGoal.LeftHand, payload.leftHand.rotation);
                    animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, payLoadWeight);

                    animator.SetIKPosition(AvatarIKGoal.RightHand, payload.rightHand.position);
                    animator.SetIKPositionWeight(AvatarIKGoal.RightHand, payLoadWeight);
                    animator.SetIKRotation(AvatarIKGoal.RightHand, payload.rightHand.rotation);
                    animator.SetIKRotationWeight(AvatarIKGoal.RightHand, payLoadWeight);

                    animator.SetIKPosition(AvatarIKGoal.LeftFoot, payload.leftFoot.position);
                    animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, payLoadWeight);
                    animator.SetIKRotation(AvatarIKGoal.LeftFoot, payload.leftFoot.rotation);
                    animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, payLoadWeight);

                    animator.SetIKPosition(AvatarIKGoal.RightFoot, payload.rightFoot.position);
                    animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, payLoadWeight);
                    animator.SetIKRotation(AvatarIKGoal.RightFoot, payload.rightFoot.rotation);
                    animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, payLoadWeight);


                    //CAN'T AIM
                    if (payLoadMatchinGun)
                    {
                        //LOOK OBJECT
                        animator.SetLookAtPosition(payLoadMatchinGun.target.position);
                        // Weight arguments are overall, body 0.2, head 1, eyes 1, so the gunner
                        // mostly turns the head toward the machine gun's target.
                        animator.SetLookAtWeight(payLoadWeight, 0.2f, 1, 1);
                    }
                    break;
            }
            return;
        }


        // Normal IK per layer name; other layer names do nothing.
        switch (animName)
        {
            //IK._LAYER
            case "IK":
                //HAND IK PLACE
                rightHandJointPlace.localPosition = Vector3.zero;
                // The anchor is reset to the hand bone before each adjustment, so
                // handForwardAdjust and handPlacePosAdjust are applied fresh instead of piling up
                // every frame.
                rightHandJointPlace.localEulerAngles = setup.handForwardAdjust;
                rightHandJointPlace.position = rightHandJointPlace.TransformPoint(setup.handPlacePosAdjust);

                //CHANGE HAND BASE GUN
                if (setup.humanType == HumanType.Normal)
                {
                    if (currentWeapon)
                    {

                        //CHANGE WEAPON PLACE
                        var weaponSetup = setup.weaponsSetup.Find((o) => o.type == currentWeapon.type);
                        // Find returns the first setup with a matching weapon type; without one
                        // the weapon is not placed and no hand IK is set this pass.
                        if (weaponSetup != null)
                        {
                            //CONVERT LOOK TO RIGHT HAND
                            var dirToLookRight = (targetLook.position - rightHandJoint.position).normalized;
                            var lookBackWeight = Mathf.InverseLerp(-1, 0, Vector3.Dot(dirToLookRight, transform.forward));
                            // Blends body forward toward the hand-to-gaze direction by 0.8 times
                            // GetLookBackWeight, so a target behind the body leaves fixForward on
                            // the body's forward.
                            var lookAtDir = Vector3.Lerp(transform.forward, dirToLookRight, 0.8f * GetLookBackWeight()).normalized;
                            // fixForward keeps the body's up axis so the aimed gun does not roll.
                            fixForward.rotation = Quaternion.LookRotation(lookAtDir, transform.up);

                            //GUN HOLSTER POS ROT
                            if (setup.style == HumanSetup.Style.Holster)
                            {
                                // The weapon has no parent, so the local angles assigned below are
                                // world angles: the bone's world angles plus the holster offset.
                                var spineBaseBone = animator.GetBoneTransform(weaponSetup.holsterBaseBone);
                                currentWeapon.transform.position = spineBaseBone.TransformPoint(weaponSetup.holster_offsetGunPosition);
                                currentWeapon.transform.localEulerAngles = spineBaseBone.eulerAngles + weaponSetup.holster_offsetGunRotation;
                            }

                            //GUN PATROL
                            if (setup.style == HumanSetup.Style.Patrol)
                            {
                                var spineBaseBone = animator.GetBoneTransform(weaponSetup.patrolBaseBone);
                                currentWeapon.transform.position = spineBaseBone.TransformPoint(weaponSetup.patrol_offsetGunPosition);
                                currentWeapon.transform.localEulerAngles = spineBaseBone.eulerAngles + weaponSetup.patrol_offsetGunRotation;

                            }

                            // Fight pose blends two placements by autoWeaponAnimationWeight: at 0
                            // the gun follows the animated hand, at 1 it floats at the torso bone
                            // aimed by fixForward.
                            if (setup.style == HumanSetup.Style.Fight)
                            {
                                //TORSO GUN POS ROT
                                var spineBaseBone = animator.GetBoneTransform(weaponSetup.baseBone);
                                // Hand placement subtracts the gun's root-to-grip offset so the
                                // grip lands on the hand bone; torso placement applies
                                // offsetGunPosition in fixForward's frame and pulls back by the
                                // recoil lag.
                                currentWeapon.transform.position = Vector3.Lerp(rightHandJoint.position - (currentWeapon.mainHandPoint.position - currentWeapon.transform.position),
                                                                                    spineBaseBone.position + fixForward.TransformDirection(weaponSetup.offsetGunPosition) - currentWeapon.transform.forward * weaponLagValue,
                                                                                 finalState.autoWeaponAnimationWeight);
                                // The (-90, 0, 90) rotation turns the hand bone's axes into the
                                // gun's axes before blending with fixForward, and
                                // offsetGunRotation is added on the Euler angles afterwards.
                                currentWeapon.transform.rotation = Quaternion.Euler(Quaternion.Lerp(rightHandJoint.rotation * Quaternion.Euler(new Vector3(-90, 0, 90)),
                                                                                                     fixForward.rotation,
                                                                                                     finalState.autoWeaponAnimationWeight).eulerAngles + weaponSetup.offsetGunRotation);
                            }

                            //CAN'T AIM
                            if (onHandleShow && setup.style != HumanSetup.Style.Holster)
                            {
                                //IK IMPLEMENT
                                animator.SetIKPosition(AvatarIKGoal.RightHand, currentWeapon.mainHandPoint.position + currentWeapon.transform.TransformDirection(weaponSetup.offsetRightHandPosition));
                                // The right hand is pulled onto the gun's main grip, so whichever
                                // pose the gun took above, the hand follows it; Holster style
                                // skips this and keeps the animated hand.
                                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, finalState.rightHandIkWeight);
                                // (0, 0, -90) maps the grip point's axes onto the hand's, after
                                // the per-weapon rotation offset.
                                Quaternion lookt = Quaternion.Euler(currentWeapon.mainHandPoint.eulerAngles + weaponSetup.offsetRightHandRotation + new Vector3(0, 0, -90));
                                animator.SetIKRotation(AvatarIKGoal.RightHand, lookt);
                                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, finalState.rightHandIkWeight);
                            }
                        }
                    }
                }



                //LOOK DIR
                if (onEyeShow)
                {
                    // Gaze weight fades with GetLookBackWeight so the head does not twist toward
                    // targets behind the body.
                    animator.SetLookAtPosition(targetLook.position);
                    // Weight arguments are overall, body 0.2, head 1, eyes 1 and clamp 0.3, which
                    // limits how far the gaze can bend from the animated pose.
                    animator.SetLookAtWeight(finalState.lookAtWeight * GetLookBackWeight(), 0.2f, 1, 1, 0.3f);
                }

                break;

            // Second IK layer: left hand onto the weapon's secondary grip, then foot placement and
            // ground snapping.
            case "IK2":
                if (setup.style != HumanSetup.Style.Holster && currentWeapon)
                {
                    var weaponSetup = setup.weaponsSetup.Find((o) => o.type == currentWeapon.type);
                    if (weaponSetup != null)
                    {

                        var spineBaseBone = animator.GetBoneTransform(weaponSetup.baseBone);
                        // Weapons without a secondary grip leave the left hand animated.
                        if (onHandleShow && currentWeapon.secHandPoint)
                        {
                            animator.SetIKPosition(AvatarIKGoal.LeftHand, currentWeapon.secHandPoint.position + currentWeapon.transform.TransformDirection(weaponSetup.offsetLeftHandPosition));
                            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, finalState.leftHandIkWeight);
                            // (0, 90, 180) added to the per-weapon offset maps the grip's axes
                            // onto the left hand's.
                            Quaternion look2 = currentWeapon.secHandPoint.rotation * Quaternion.Euler(weaponSetup.offsetLeftHandRotation + new Vector3(0, 90, 180));
                            animator.SetIKRotation(AvatarIKGoal.LeftHand, look2);
                            animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, finalState.leftHandIkWeight);
                        }

                    }
                }

                //ADJUST LEG
                Vector3 adjustTargetPoint = transform.position;
                // adjustTargetPoint starts at the body and becomes the new body position once the
                // foot rays have been cast.
                RaycastHit hit, hit2;
                bool target1 = false, target2 = false;

                //LEFT LEG
                Vector3 nLeftHeadL = transform.up;
                // The heel point is 0.1 below the foot bone; the left ray runs from 1 + 12 times
                // deltaTime above it to the same distance below, about 1.2 units each way at 60
                // frames per second.
                Vector3 leftHeel = leftFootJoint.position - nLeftHeadL * 0.1f;
                // Only colliders on characterGroundMask count as ground.
                if (Physics.Linecast(leftHeel + nLeftHeadL * (deltaTime * 12f + 1f), leftHeel - nLeftHeadL * (deltaTime * 12f + 1f), out hit, GameManager.P.characterGroundMask))
                {
                    target1 = true;
                    if (onIkShow)
                    {
                        // InverseLerp(0.02, 0, gap) gives weight 1 when the heel touches or sinks
                        // into the ground, 0.5 at one centimetre above, and 0 from two centimetres
                        // up, so lifted feet keep their animation.
                        float weightIK = Mathf.InverseLerp(0.02f, 0f, leftHeel.y - hit.point.y);
                        // The foot target sits 0.12 above the hit so the ankle, not the sole,
                        // lands on the ground point.
                        animator.SetIKPosition(AvatarIKGoal.LeftFoot, hit.point + nLeftHeadL * 0.12f);
                        animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, weightIK);
                        // Forward lies in the ground plane, perpendicular to the leg's right axis,
                        // so the foot tilts with slopes; rotation also fades with
                        // locomotionWeight.
                        Quaternion qLFoot = Quaternion.LookRotation(Vector3.Cross(hit.normal, leftFootJointParent.right));
                        animator.SetIKRotation(AvatarIKGoal.LeftFoot, qLFoot);
                        animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, weightIK * finalState.locomotionWeight);
                    }
                    // Body height starts from the higher of the body and the left-foot hit.
                    adjustTargetPoint.y = Mathf.Max(adjustTargetPoint.y, hit.point.y);

                }

                //RIGHT LEG
                Vector3 nRightHeadL = transform.up;
                // Same steps for the right foot.
                Vector3 rightHeel = rightFootJoint.position - nRightHeadL * 0.1f;
                // The right ray starts only 12 times deltaTime above the heel, so it reaches much
                // less far upward than the left one.
                if (Physics.Linecast(rightHeel + nRightHeadL * deltaTime * 12f, rightHeel - nRightHeadL * (deltaTime * 12f + 1f), out hit2, GameManager.P.characterGroundMask))
                {
                    target2 = true;
                    if (onIkShow)
                    {
                        float weightIK = Mathf.InverseLerp(0.02f, 0f, rightHeel.y - hit2.point.y);
                        animator.SetIKPosition(AvatarIKGoal.RightFoot, hit2.point + nRightHeadL * 0.12f);
                        animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, weightIK);
                        var qRFoot = Quaternion.LookRotation(Vector3.Cross(hit2.normal, rightFootJointParent.right));
                        animator.SetIKRotation(AvatarIKGoal.RightFoot, qRFoot);
                        animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, weightIK * finalState.locomotionWeight);
                    }
                }


                //SET GROUNDED
                if (!hasPayload)
                {
                    // Height eases at 6 times groundedWeight per second: with both feet hitting,
                    // toward the lower hit, then toward the right hit; with only the left, toward
                    // it.
                    if (target1 && target2)
                    {
                        adjustTargetPoint.y = Mathf.Lerp(adjustTargetPoint.y, Mathf.Min(hit.point.y, hit2.point.y), Time.deltaTime * groundedWeight * 6);
                    }
                    else if (target1)
                    {
                        adjustTargetPoint.y = Mathf.Lerp(adjustTargetPoint.y, hit.point.y, Time.deltaTime * groundedWeight * 6);
                    }

                    // The right-foot step runs after the branch above, so with both hits the
                    // height is eased twice in one pass.
                    if (target2)
                    {
                        adjustTargetPoint.y = Mathf.Lerp(adjustTargetPoint.y, hit2.point.y, Time.deltaTime * groundedWeight * 6);

                    }

                    // Landing and falling are edge-triggered: OnLand or OnFall and the "Fall"
                    // trigger fire once per change, and the dead skip all of it.
                    if (!isDeath)
                    {
                        if (target1 || target2)
                        {
                            if (!isGrounded)
                            {
                                isGrounded = true;
                                OnLand();
                            }
                        }
                        else
                        {
                            if (isGrounded)
                            {
                                isGrounded = false;
                                if (finalState.hasFalling) animator.SetTrigger("Fall");
                                OnFall();
                            }
                            // With no ground under either foot the body sinks by (1 -
                            // groundedWeight) times 15 times deltaTime; with groundedWeight 0.5
                            // and deltaTime 0.02 that is 0.15 units, growing as groundedWeight
                            // decays.
                            if (!isGrounded && finalState.hasFalling) adjustTargetPoint.y -= (1 - groundedWeight) * (deltaTime * 15);
                        }
                    }

                    // This is where the body's height is set, since neither the agent nor
                    // FixedUpdate moves it vertically.
                    transform.position = adjustTargetPoint;

                    //FIX SHADOW
                    shadowTransform.position = adjustTargetPoint + new Vector3(0, 0.05f, 0);
                }

                break;
        }
    }
    //CHANGE GREETING
    public void EnterHumanAnimState(HumanAnimState currentState, int layer)
    {


        //TAKING HOOK
        if (currentState.showTalkingHud)
        {
            // Entering any state flagged to show talking opens the talking HUD.
            TalkingStart();
        }

        // The layer's name chooses the slot: "Main" fills layer1 and "Ovveride" fills layer2; any
        // other layer gets only the talking hook.
        var layerName = animator.GetLayerName(layer);
        if (layerName == "Main")
        {
            currentAnimState_layer1 = currentState;
        }
        else if (layerName == "Ovveride")
        {
            currentAnimState_layer2 = currentState;
        }
    }
    /// <summary>
    /// Cancels a pending hide from an earlier line and creates the HUD only when none exists,
    /// pinned to the head bone.
    /// </summary>
    void TalkingStart()
    {
        // The string must match the TakingEnd method name, which Say schedules with Invoke.
        CancelInvoke("TakingEnd");
        if (!hudTalking)
        {
            hudTalking = Instantiate(ShareResources.instacnce.hudTalkingPerfab).GetComponent<HUD_Talking>();
            hudTalking.target = headJoint;
            hudTalking.Show();
        }
    }
    /// <summary>
    /// Scheduled by Say after a clip's length and cancelled by TalkingStart; it hides the HUD
    /// without clearing the reference.
    /// </summary>
    void TakingEnd()
    {
        if (hudTalking)
        {
            //KILL HUD
            hudTalking.Hide();
        }
    }
    //EXIT GREETING
    public void ExitHumanAnimState(HumanAnimState currentState, int layer)
    {
        //EXIT TALK HOOK
        var layerName = animator.GetLayerName(layer);
        // Only Ovveride-layer exits can hide the talking HUD, and only when the exiting state is
        // not itself a talking state.
        if (layerName == "Ovveride")
        {
            //EXIT HOOK
            if (!currentState.showTalkingHud)
            {
                TakingEnd();
            }
        }

        // The slot is cleared only if it still holds this state, so a later state entered before
        // an earlier one exits is kept; the Main slot is never cleared here.
        if (currentAnimState_layer2 == currentState)
        {
            currentAnimState_layer2 = null;
        }
    }
    //CREATE PAY LOAD
    public void SetPayload(HumanPayload payload)
    {
        // A second SetPayload while one is held is ignored; GetPayload must come first.
        if (!hasPayload)
        {
            //KILL LAST PAYLOAD
            GetPayload();

            // Links payload and human both ways and clears the payload's fps link, so one payload
            // has one user.
            payload.human = this;
            payload.fps = null;
            hasPayload = true;
            this.payload = payload;

            // The agent is switched off so it stops planning while the body rides the payload, and
            // the carried weapon is hidden.
            navMeshAgnet.enabled = false;
            if (currentWeapon)
            {
                currentWeapon.gameObject.SetActive(false);
            }

            //ACTIVE INTERACTIVE OBJECT
            if (this.payload.interactiveObject != null)
            {
                this.payload.interactiveObject.Show();
                // Only a MatchinGun interactive object enables the machine-gun branches in Fire
                // and AI_Shotting.
                if (this.payload.interactiveObject is MatchinGun)
                {
                    payLoadMatchinGun = (MatchinGun)this.payload.interactiveObject;
                }
            }

            // The payload's animation type picks the seated or standing pose trigger; other types
            // set none.
            switch (payload.anim)
            {
                case HumanPayload.AnimationType.Sit:
                    animator.SetTrigger("CarPos");
                    break;
                case HumanPayload.AnimationType.Stand:
                    animator.SetTrigger("ToStand");
                    break;
            }
        }
    }
    //KILL PAY LOAD
    public void GetPayload()
    {
        // Releases the payload: unlinks it, disables the machine gun component, re-enables the
        // agent, stands the body up and shows the weapon again; does nothing when no payload is
        // held.
        if (hasPayload)
        {
            payload.human = null;
            if (payLoadMatchinGun)
            {
                // The machine gun component is disabled before the reference is dropped.
                payLoadMatchinGun.enabled = false;
            }
            payLoadMatchinGun = null;

            hasPayload = false;
            payload = null;
            // Re-enabling the agent lets Update resume setting destinations from targetMove.
            navMeshAgnet.enabled = true;
            animator.SetTrigger("ToStand");
            if (currentWeapon)
            {
                currentWeapon.gameObject.SetActive(true);
            }
        }
    }

    //CAL TO POS
    public Vector3 GetPosition()
    {
        return transform.position;
    }
    public Quaternion GetRotation()
    {
        return transform.rotation;
    }
    //CALL TO RELLY
    public void SetPosition(Vector3 pos)
    {
        // targetMove moves too, otherwise the agent would walk the body back to its old goal.
        transform.position = pos;
        targetMove.position = pos;
    }
    public void SetRotation(Quaternion rot)
    {
        transform.rotation = rot;
        targetMove.rotation = rot;
    }
    /// <summary>
    /// Returns 1 when targetLook is roughly ahead of the body and 0 when it is behind, using only
    /// horizontal directions from the right hand.
    /// </summary>
    float GetLookBackWeight()
    {
        Vector3 dirToTarget = targetLook.position - rightHandJoint.position;
        dirToTarget.y = 0;
        dirToTarget.Normalize();
        Vector3 f = transform.forward;
        f.y = 0;
        f.Normalize();
        // Dot 0.4 or more (within about 66 degrees) gives 1, -0.8 or less gives 0, and a target at
        // 90 degrees (dot 0) gives 0.67.
        return Mathf.InverseLerp(-0.8f, 0.4f, Vector3.Dot(dirToTarget, f));
    }

    /// <summary>
    /// Every hit plays the "Damage" trigger; a voice line plays without the talking HUD.
    /// </summary>
    public override void OnDamage(Bullet bullet)
    {
        // Random.Range(0, 100) yields 0 to 99, so values 51 to 99 speak: 49 chances in 100.
        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            Say("Damage", false);
        }
        animator.SetTrigger("Damage");
    }
    /// <summary>
    /// Death stops navigation and the AI, picks a death animation and schedules removal of the body
    /// and the weapon.
    /// </summary>
    public override void OnDeath(bool isForce)
    {
        //DISABLE NAVMESH
        navMeshAgnet.enabled = false;

        //TALKING
        Say("Die", false);

        // A forced death always uses deathId 20; otherwise an integer 0 to 5 is drawn.
        if (isForce)
        {
            animator.SetInteger("deathId", 20);
        }
        else
        {
            animator.SetInteger("deathId", UnityEngine.Random.Range(0, 6));
        }
        animator.SetTrigger("Death");

        //KILL AI
        StopCoroutine("AI_Process");

        //DYNAMIC OBJECT EVENT
        var etc_dynamic = GetComponent<node_dyncmic_event>();
        // An optional node_dyncmic_event on the same object is told about the death.
        if (etc_dynamic)
        {
            etc_dynamic.OnDeath();
        }

        //SET DEATH
        Destroy(gameObject, UnityEngine.Random.Range(5f, 10f));
        //DESTROY GUN
        if (currentWeapon)
        {
            // The weapon goes after 4 seconds and the body after 5 to 10, and OnDestroy then
            // removes the helper objects.
            Destroy(currentWeapon.gameObject,4);
        }
    }
    /// <summary>
    /// On landing the shadow reappears unless the human rides a payload; falling always hides it.
    /// </summary>
    void OnLand()
    {
        shadowRenderer.enabled = !hasPayload;
    }
    void OnFall()
    {
        shadowRenderer.enabled = false;
    }
    /// <summary>
    /// Sets targetMove and restarts the agent so it drops any old path and plans the new goal
    /// afresh.
    /// </summary>
    void SetTargetMove(Vector3 point)
    {
        targetMove.position = point;
        if (!hasPayload)
        {
            // Toggling is skipped with a payload so the agent stays off until GetPayload.
            navMeshAgnet.enabled = false;
            navMeshAgnet.enabled = true;
        }
    }
    void SetTargetRotation(Vector3 point)
    {
        targetLook.position = point;
    }
    /// <summary>
    /// Public entry for death used by the Death command; the work is done by the inherited
    /// DeathForce.
    /// </summary>
    public void Death()
    {
        DeathForce();
    }
    /// <summary>
    /// Reload, Stand and Crouch only fire animator triggers and do nothing once dead.
    /// </summary>
    void Reload()
    {
        if (!isDeath)
        {
            animator.SetTrigger("Reload");
        }
    }
    /// <summary>
    /// True while the current state on the Ovveride layer is tagged "Reload"; callers wait one
    /// physics step after the trigger so the transition has begun before polling.
    /// </summary>
    bool IsReloading()
    {
        return animator.GetCurrentAnimatorStateInfo(animator.GetLayerIndex("Ovveride")).IsTag("Reload");
    }
    void Stand()
    {
        if (!isDeath)
        {
            animator.SetTrigger("ToStand");
        }
    }
    void Crouch()
    {
        if (!isDeath)
        {
            animator.SetTrigger("ToCrouch");
        }
    }
    /// <summary>
    /// Fires either the payload machine gun or the hand weapon toward targetLook;
    /// additiveDamagedPersent is added after the accuracy clamp.
    /// </summary>
    void Fire(float additiveDamagedPersent = 0f)
    {
        // The machine-gun branch still builds its ray from the hand weapon's aim transform, so it
        // expects currentWeapon to exist, though hidden.
        if (hasPayload && payLoadMatchinGun)
        {
            //MACHINE GUN FIRE
            float distance = (payLoadMatchinGun.target.position - payLoadMatchinGun.transform.position).magnitude;
            Vector3 fireDir = (targetLook.position - currentWeapon.aimTransform.position).normalized;
            Ray fireRay = new Ray(currentWeapon.aimTransform.position, fireDir);
            // Penalty is 0 up to 10 units and 0.5 from 200 units; for the machine gun the distance
            // is from the gun to its own target.
            float distancePenalty = Mathf.Lerp(0, 0.5f, Mathf.InverseLerp(10, 200, distance));
            // Difficulty 0 gives accuracy 0.1 and 1 gives 0.9; with difficulty 0.5 and distance
            // 105 the value is 0.5 - 0.25 = 0.25, clamped to 0.04 to 1 before the bonus.
            float accuracy = Mathf.Lerp(0.1f, 0.9f, GameManager.P.reslutDifficulty);
            payLoadMatchinGun.Fire(fireRay, this, Mathf.Clamp(accuracy - distancePenalty, 0.04f, 1f) + additiveDamagedPersent, actorTag);
        }
        else if (currentWeapon)
        {
            //WEAPON FIRE
            float distance = (targetLook.position - currentWeapon.aimTransform.position).magnitude;
            Vector3 fireDir = (targetLook.position - currentWeapon.aimTransform.position).normalized;
            Ray fireRay = new Ray(currentWeapon.aimTransform.position, fireDir);
            float distancePenalty = Mathf.Lerp(0, 0.5f, Mathf.InverseLerp(10, 200, distance));
            float accuracy = Mathf.Lerp(0.1f, 0.9f, GameManager.P.reslutDifficulty);
            currentWeapon.Fire(fireRay, this, Mathf.Clamp(accuracy - distancePenalty, 0.04f, 1f) + additiveDamagedPersent, actorTag);
            // Each hand-weapon shot moves the recoil value lagPower of the way toward limitLag,
            // which FixedUpdate then springs back.
            weaponLagValueTemp = Mathf.Lerp(weaponLagValueTemp, currentWeapon.limitLag, currentWeapon.lagPower);
        }
    }
    /// <summary>
    /// Crossfades to the state "LocalCutscne.&lt;name&gt;" on the Main layer; duration is
    /// CrossFade's normalized transition length.
    /// </summary>
    public void LocalCutscene(string name, float duration)
    {
        // The state must exist under that sub-state machine name in the controller.
        animator.CrossFade("LocalCutscne." + name, duration, animator.GetLayerIndex("Main"));
    }
    public void LocalUpBodyCutscene(string name, float duration)
    {
        animator.CrossFade("LocalCutscne." + name, duration, animator.GetLayerIndex("Ovveride"));
    }

    /// <summary>
    /// Per-human configuration edited in the Inspector; style also changes at runtime through the
    /// holster and equip coroutines and commands.
    /// </summary>
    [Serializable]
    public class HumanSetup
    {
        public Style style = Human.HumanSetup.Style.Fight;
        public Human.HumanType humanType = Human.HumanType.Normal;
        public Avatar avatar;
        public Vector3 handForwardAdjust;
        public Vector3 handPlacePosAdjust;
        public Vector3 ik_hand_rot_offset;
        public List<GameObject> weaponPerfabs;

        /// <summary>
        /// One entry per weapon type with three placements: the Fight torso pose and hand offsets,
        /// the Holster bone pose and the Patrol bone pose.
        /// </summary>
        [Serializable]
        public class WeaponSetup
        {
            public Weapon.WeaponType type;
            public HumanBodyBones baseBone;
            public Vector3 offsetGunPosition;
            public Vector3 offsetGunRotation;
            public Vector3 offsetRightHandPosition;
            public Vector3 offsetRightHandRotation;
            public Vector3 offsetLeftHandPosition;
            public Vector3 offsetLeftHandRotation;
            [Space(20)]
            public HumanBodyBones holsterBaseBone;
            public Vector3 holster_offsetGunPosition;
            public Vector3 holster_offsetGunRotation;
            [Space(20)]
            public HumanBodyBones patrolBaseBone;
            public Vector3 patrol_offsetGunPosition;
            public Vector3 patrol_offsetGunRotation;
        }

        /// <summary>
        /// Looked up by weapon type each IK pass; a weapon type without an entry is neither placed
        /// nor gripped.
        /// </summary>
        public List<WeaponSetup> weaponsSetup = new List<WeaponSetup>();

        public VisualizeSetup visualize = new VisualizeSetup();
        public bool hudHeathbar = true;
        /// <summary>
        /// Fight places the gun by hand and torso blend with both hand IK; Patrol and Holster hang
        /// it on a bone, and only Holster also drops hand IK. The "holster" animator flag is set
        /// whenever the style is not Fight.
        /// </summary>
        public enum Style
        {
            Fight,
            Patrol,
            Holster
        };
    }

    /// <summary>
    /// Lists optional body parts whose renderers Start randomly shows or hides and may give a
    /// random material.
    /// </summary>
    [Serializable]
    public class VisualizeSetup
    {
        [Serializable]
        public class Item
        {
            public string name = string.Empty;
            public Renderer[] renderers;
            public Material[] materials;
            /// <summary>
            /// Percent chance, 0 to 100, that an item's renderers stay enabled.
            /// </summary>
            [Range(0, 100)] public int existPersent = 100;
        }
        public List<Item> items = new List<Item>();
    }

    /// <summary>
    /// Holster, HolsterAndHide and Equip run as coroutines, so the style changes only after the
    /// animation delay.
    /// </summary>
    public void Holster()
    {
        StartCoroutine(_holster());
    }
    public void HolsterAndHide()
    {
        StartCoroutine(_holsterAndHide());
    }

    /// <summary>
    /// Plays the holster animation, hides the weapon after 0.8 seconds and then marks the style
    /// Holster; without a weapon the style changes at once, and an existing Holster style skips
    /// everything.
    /// </summary>
    IEnumerator _holsterAndHide()
    {
        if (setup.style != HumanSetup.Style.Holster)
        {
            if (currentWeapon)
            {
                animator.SetTrigger("Holster_heavy");
                yield return new WaitForSeconds(0.8f);
                // The weapon may have been destroyed during the wait, so it is checked again.
                if (currentWeapon)
                {
                    currentWeapon.gameObject.SetActive(false);
                }
            }

            setup.style = HumanSetup.Style.Holster;

        }
    }

    /// <summary>
    /// Like _holsterAndHide but leaves the weapon visible on its holster bone.
    /// </summary>
    IEnumerator _holster()
    {
        if (setup.style != HumanSetup.Style.Holster)
        {
            if (currentWeapon)
            {
                animator.SetTrigger("Holster_heavy");
                yield return new WaitForSeconds(0.8f);
            }

            setup.style = HumanSetup.Style.Holster;

        }
    }
    public void Equip()
    {
        StartCoroutine(_equip());
    }
    /// <summary>
    /// Plays the equip animation, reactivates the weapon after 0.7 seconds and sets Fight; with
    /// Fight already set nothing happens, and AI_Shotting waits on it before shooting.
    /// </summary>
    IEnumerator _equip()
    {
        if (setup.style != HumanSetup.Style.Fight)
        {
            if (currentWeapon)
            {
                animator.SetTrigger("Equip_heavy");
                yield return new WaitForSeconds(0.7f);
                if (currentWeapon)
                {
                    currentWeapon.gameObject.SetActive(true);
                }
            }

            setup.style = HumanSetup.Style.Fight;

        }
    }
    //HUMAN STATE MACHINE
    public enum RotateState { Stop, Move, Anim };
    public enum HandSystem { Anim, InAim, OutAim };
    public enum MoveSpeed { Slow, Med, High = 2 };
    /// <summary>
    /// Normal humans get weapons, the shooting AI and targetLook-weighted turning; Zombie humans
    /// get none of the weapon logic, face their path when moving, and set character_mode to 1.
    /// </summary>
    public enum HumanType
    {
        Normal,
        Zombie
    }

    //PRIVATE ATTRIBUTES TEST
    Vector2 detectEnamyRange = new Vector2(30, 100);
    float playerPriorityWeight = 0;
    /// <summary>
    /// Scales the animated move vector; move commands set it to about 1 (fast) or 0.3 to 0.4
    /// (slow), and covering resets it to 1.
    /// </summary>
    float maxSpeed = 1;

    //FIND COVER
    float lastCoverFind = 0;
    /// <summary>
    /// bestCurrentCover is the cover this human has reserved through useFrom; currentCover is the
    /// one still being walked to and is cleared on arrival while the reservation stays.
    /// </summary>
    Cover bestCurrentCover;
    Cover currentCover;
    /// <summary>
    /// The current target; EnamyFinder replaces it only with a visible, living candidate in range,
    /// and the other AI steps check it for null and death.
    /// </summary>
    Actor enamy;
    /// <summary>
    /// Named wrapper so the string-based StartCoroutine and StopCoroutine in Start, OnDeath and
    /// AI_END act on the same coroutine.
    /// </summary>
    IEnumerator AI_Process() { yield return AI_Main(); }

    /// <summary>
    /// Main AI loop, run once per physics step while alive; each step yields nested coroutines that
    /// Unity runs to completion before continuing.
    /// </summary>
    IEnumerator AI_Main()
    {
        playerPriorityWeight = UnityEngine.Random.Range(0, 1f);

        // The depth argument 4 bounds nesting: AI_Wait re-runs the job coroutines with depth minus
        // one, and any job called with depth 0 returns at once.
        while (!isDeath)
        {
            // Scripted move and fire jobs run before target and cover selection, so commands steer
            // each cycle first.
            yield return AIJOB_MoveTo(4);
            yield return AIJOB_FireTo(4);
            yield return EnamyFinder(4);
            //FIND ENAMY _ select
            //FIND COVER
            //MOVE & FIRE LOGIC 
            //find cover shotting
            yield return CoverFinder(4);
            // Normal humans run the shooting routine; zombies only pause 0.3 seconds.
            if(setup.humanType == HumanType.Normal)
                yield return AI_Shotting(4);
            else
                yield return AI_Zombie(); 

            // Guarantees at least one physics step per loop even when every step above returned
            // immediately.
            yield return new WaitForFixedUpdate();
        }
    }
    /// <summary>
    /// lastEnamyFind holds the next allowed search time, giving at most one enemy search per
    /// second.
    /// </summary>
    float lastEnamyFind = 0;
    /// <summary>
    /// Set at the first acquisition and never cleared, so the "EnamyIncomming" line gets one 30
    /// percent chance per life.
    /// </summary>
    bool sayEnamyIncomming = false;
    /// <summary>
    /// Picks the best candidate by score, then keeps it only if it is alive, visible from the right
    /// hand, this human has a weapon, and it is within detectEnamyRange.x horizontally.
    /// </summary>
    IEnumerator EnamyFinder(int d)
    {
        if (d > 0)
        {
            // lastEnamyFind is set one second ahead, so this test passes once a second of physics
            // time has elapsed.
            if (Time.fixedTime - lastEnamyFind > 0)
            {
                lastEnamyFind = Time.fixedTime + 1;
                var select = SelectEnamy(1f, 1f, _enamyTags);
                if (select.actor != null)
                {
                    if (!select.actor.isDeath)
                    {
                        if (IsSeen(select.actor.GetHeadPoint()))
                        {
                            if (currentWeapon)
                            {

                                var distance = GetDistanceXZ(transform.position, select.actor.transform.position);
                                // Only the x part of detectEnamyRange is used as the acquisition
                                // radius.
                                if (distance < detectEnamyRange.x)
                                {
                                    // Random.Range(0, 100) below 30 means 30 of 100 values speak.
                                    if (!sayEnamyIncomming)
                                    {
                                        sayEnamyIncomming = true;
                                        if (!isDeath)
                                        {
                                            if (UnityEngine.Random.Range(0, 100) < 30)
                                            {
                                                Say("EnamyIncomming");
                                            }
                                        }
                                    }
                                    // Out-of-range or hidden candidates leave the previous enemy
                                    // in place.
                                    enamy = select.actor;
                                }

                            }
                        }
                    }

                }
            }
            yield return AI_END();
        }
    }
    //FIND COVER
    IEnumerator CoverFinder(int d,bool force = false)
    {
        // Every 2 to 7 seconds, or when forced, releases the old reservation, picks and reserves a
        // new cover excluding the old one, and stands up.
        if (d > 0)
        {
            //FORCE FIND COVER
            if (Time.fixedTime - lastCoverFind > 0 ||force)
            {
                // Random.Range with float bounds gives any interval between 2 and 7 seconds.
                lastCoverFind = Time.fixedTime + UnityEngine.Random.Range(2f, 7);
                //FIND COVER
                if (bestCurrentCover )
                {
                    // Only releases the cover if this human still holds it.
                    if (bestCurrentCover.useFrom == this)
                    {
                        bestCurrentCover.useFrom = null;
                    }
                }
                // The old cover is passed so it is never picked twice in a row; without an enemy
                // SelectCover returns null and the human drops cover.
                bestCurrentCover = SelectCover(enamy, bestCurrentCover);
                if (bestCurrentCover)
                {
                    bestCurrentCover.useFrom = this;
                }
                // currentCover starts the walk handled in AI_Covering.
                currentCover = bestCurrentCover;
                Stand();
            }

            yield return AI_END();
        }
    }
    /// <summary>
    /// Angle in degrees between the gun's forward and the aim frame; shooting waits until it is
    /// under 30.
    /// </summary>
    float WeaponLookAtAngle()
    {
        return Vector3.Angle(currentWeapon.transform.forward, fixForward.forward);
    }

    /// <summary>
    /// Zombie step: only waits, with no job polling.
    /// </summary>
    IEnumerator AI_Zombie() {
        yield return AI_Wait(0.3f);
    }
    /// <summary>
    /// One engagement with a living enemy: equip if needed, aim at its head, then fire a burst
    /// shaped by the payload gun or the hand weapon type.
    /// </summary>
    private IEnumerator AI_Shotting(int d)
    {

        if (d > 0)
        {
            if (enamy != null && !enamy.isDeath)
            {
                //STAND PROCESS
                if (setup.style != HumanSetup.Style.Fight)
                {
                    // Waits for the full equip animation before aiming.
                    yield return _equip();
                }

                targetLook.position = enamy.GetHeadPoint();
                // Passing false for shooting keeps this wait from re-entering AI_Shotting while
                // still running movement, fire jobs, covering and enemy search.
                yield return AI_Wait(0.1f, d - 1, true, false, true, true);
                if (enamy != null)
                {

                    // Visibility is checked once and reused for the whole burst even if the enemy
                    // moves.
                    var isVis = IsSeen(enamy.GetHeadPoint());
                    if (isVis)
                        targetLook.position = enamy.GetHeadPoint();
                    yield return AI_Wait(0.3f);

                    if (enamy != null)
                    {
                        if (isVis)
                            targetLook.position = enamy.GetHeadPoint();

                        // With a payload only a machine gun fires; other payloads skip shooting.
                        if (hasPayload)
                        {
                            if (payLoadMatchinGun)
                            {
                                var fireRate = payLoadMatchinGun.fireRate;
                                // 15 to 24 shots, since the integer upper bound is excluded.
                                var fireCount = UnityEngine.Random.Range(15, 25);

                                for (int i = 0; i < fireCount; i++)
                                {
                                    if (enamy != null)
                                    {
                                        targetLook.position = enamy.GetHeadPoint();
                                    }
                                    payLoadMatchinGun.SetTarget(targetLook);
                                    Fire(0.4f);
                                    // Shot interval is 1 / (fireRate times 0.9 to 1.1); a fireRate
                                    // of 10 gives about 0.1 seconds and a burst of roughly 2
                                    // seconds.
                                    yield return AI_Wait(1f / (fireRate * UnityEngine.Random.Range(0.9f, 1.1f)), d - 1, true, false, true, true);
                                }
                                yield return AI_Wait(UnityEngine.Random.Range(0.5f, 2f), d - 1, true, false, true, true);
                            }
                        }
                        else
                        {
                            //USE WEAPON 
                            if (isVis)
                            {
                                // Fires only while the gun points within 30 degrees of the aim
                                // frame.
                                if (currentWeapon != null && WeaponLookAtAngle() < 30)
                                {
                                    // Also requires the gun to be mostly in its torso aim pose.
                                    if (finalState.autoWeaponAnimationWeight > 0.3f) //weight
                                    {
                                        if (currentWeapon != null)
                                        {
                                            switch (currentWeapon.type)
                                            {
                                                // Medium weapons: 4 to 6 shots, standing up first
                                                // when within 1.5 units of cover and crouching again
                                                // after.
                                                case Weapon.WeaponType.Medium:
                                                    {
                                                        //MIDIUM WEAPON
                                                        var fireCount = UnityEngine.Random.Range(4, 7);
                                                        // Shots per second; the interval below divides 1 by
                                                        // it.
                                                        var fireRate = currentWeapon.rate;

                                                        // Cover proximity is horizontal distance, so crouch
                                                        // state flips only at the cover itself.
                                                        if (bestCurrentCover)
                                                        {
                                                            var distance = GetDistanceXZ(transform.position, bestCurrentCover.transform.position);
                                                            if (distance < 1.5f)
                                                            {
                                                                Stand();
                                                                yield return AI_Wait(0.3f);
                                                            }
                                                        }
                                                        for (int i = 0; i < fireCount; i++)
                                                        {
                                                            if (currentWeapon && !isDeath)
                                                            {
                                                                // An empty weapon triggers reload and ends the burst
                                                                // after the reload animation plus 0.7 seconds.
                                                                if (currentWeapon.NeedReload()) //EMPTY 
                                                                {
                                                                    Reload();
                                                                    currentWeapon.Reload();
                                                                    // One physics step lets the Reload trigger start its
                                                                    // transition before IsReloading is polled.
                                                                    yield return new WaitForFixedUpdate();
                                                                    while (IsReloading())
                                                                    {
                                                                        yield return new WaitForFixedUpdate();
                                                                    }
                                                                    yield return AI_Wait(0.7f, d - 1, true, false, true, true);
                                                                    // Ends the burst after reloading; the next
                                                                    // engagement starts a new one.
                                                                    break;
                                                                }
                                                                else
                                                                {

                                                                    Fire();
                                                                    if (enamy != null)
                                                                    {
                                                                        targetLook.position = enamy.GetHeadPoint();
                                                                    }

                                                                    // A rate of 8 gives about 0.125 seconds between
                                                                    // shots, with other jobs still polled during the
                                                                    // wait.
                                                                    yield return AI_Wait(1 / (fireRate * UnityEngine.Random.Range(0.9f, 1.1f)), d - 1, true, false, true, true);
                                                                }

                                                            }

                                                        }
                                                        //FIRE FINISH
                                                        if (bestCurrentCover)
                                                        {
                                                            // Crouch again only when still near the cover.
                                                            var distance = GetDistanceXZ(transform.position, bestCurrentCover.transform.position);
                                                            if (distance < 1.5f)
                                                            {
                                                                Crouch();
                                                                yield return AI_Wait(0.3f);
                                                            }
                                                        }
                                                    }

                                                    break;
                                                // Small weapons: a 0.4 to 2 second pause, then 1 or
                                                // 2 shots with a bonus of 1 added to accuracy.
                                                case Weapon.WeaponType.Small:
                                                    //SMALL WEAPON
                                                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 2f));
                                                    {
                                                        // Integer Range(1, 3) yields 1 or 2.
                                                        var fireCount = UnityEngine.Random.Range(1,3);
                                                        for (int i = 0; i < fireCount; i++)
                                                        {
                                                            if (currentWeapon && !isDeath)
                                                            {

                                                                if (currentWeapon.NeedReload()) //EMPTY 
                                                                {
                                                                    Reload();
                                                                    currentWeapon.Reload();
                                                                    yield return new WaitForFixedUpdate();
                                                                    while (IsReloading())
                                                                    {
                                                                        yield return new WaitForFixedUpdate();
                                                                    }
                                                                    yield return AI_Wait(0.7f, d - 1, true, false, true, true);
                                                                    break;
                                                                }

                                                                else
                                                                {

                                                                    if (enamy != null)
                                                                    {
                                                                        targetLook.position = enamy.GetHeadPoint();
                                                                    }
                                                                    // The bonus of 1 is added after the clamp, so the
                                                                    // value passed is at least 1.04.
                                                                    Fire(1f);
                                                                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));

                                                                }

                                                            }

                                                        }
                                                    }
                                                    break;
                                                // Snipe weapons: a 1 to 3 second pause, an optional
                                                // reload with a further pause, then one shot with a
                                                // bonus of 70 added to accuracy.
                                                case Weapon.WeaponType.Snipe:
                                                    //SNIPE WEAPON
                                                    yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
                                                    if (currentWeapon && !isDeath)
                                                    {

                                                        if (currentWeapon.NeedReload()) //EMPTY                                                     
                                                        {
                                                            Reload();
                                                            currentWeapon.Reload();
                                                            yield return new WaitForFixedUpdate();
                                                            while (IsReloading())
                                                            {
                                                                yield return new WaitForFixedUpdate();
                                                            }
                                                            yield return AI_Wait(0.7f, d - 1, true, false, true, true);
                                                            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));

                                                        }

                                                        // Fires even straight after a reload; the extra wait
                                                        // above is the only delay.
                                                        Fire(70);
                                                        if (enamy != null)
                                                        {
                                                            targetLook.position = enamy.GetHeadPoint();

                                                        }
                                                        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
                                                    }

                                                    break;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

                // Checks death before the main loop resumes.
                yield return AI_END();
            }
        }
    }
    /// <summary>
    /// Drives a pending MoveToFast or MoveToSlow command: targetMove follows the command's
    /// transform each call until the body is within 1.5 units horizontally.
    /// </summary>
    IEnumerator AIJOB_MoveTo(int d)
    {
        if (d > 0)
        {
            // Runs only while a job is pending; SetCommandNode resets isDone and sets the command.
            if (!moveTo_job.isDone && moveTo_job.command != null)
            {
                //COMMAND MOVE
                if (moveTo_job.command.command == GameCommands.MoveToFast || moveTo_job.command.command == GameCommands.MoveToSlow)
                {
                    // Without a transform the job never completes.
                    if (moveTo_job.command._transformValue)
                    {
                        // Re-reading the transform each call lets the human chase a moving goal.
                        targetMove.position = moveTo_job.command._transformValue.position;
                        var dist = GetDistanceXZ(transform.position, moveTo_job.command._transformValue.position);
                        //DIR LOOK AT
                        smoothMoveDir = Vector3.Lerp(smoothMoveDir, navMeshAgnet.desiredVelocity.normalized, Time.fixedDeltaTime * 4f);
                        // With no living enemy the gaze leads along the smoothed path, four units
                        // ahead of the head; an enemy keeps the gaze on the enemy.
                        if (enamy == null||enamy.isDeath)
                        {
                            targetLook.position = headJoint.position + (smoothMoveDir.normalized * 4);

                        }

                        // On arrival the gaze turns along the goal's forward, unless an enemy
                        // holds it, and the command reports done.
                        if (dist < 1.5f)
                        {
                            if (enamy == null || enamy.isDeath)
                            {
                                targetLook.position = headJoint.position + moveTo_job.command._transformValue.forward * 4;
                            }
                            moveTo_job.isDone = true;
                            moveTo_job.command.DoneCommand(gameObject);
                        }

                    }
                }

            }
            yield return AI_END();
        }
    }

    /// <summary>
    /// Drives a pending FireTo command; only Rocket weapons are handled, so other weapon types
    /// leave the job pending.
    /// </summary>
    IEnumerator AIJOB_FireTo(int d)
    {
        if (d > 0)
        {
            if (!fireTo_job.isDone && fireTo_job.command != null)
            {
                //COMMAND FIRE
                if (fireTo_job.command.command == GameCommands.FireTo)
                {
                    Transform targetPoint = null;
                    // A GameObject value is read through its VariableNode; any other value falls
                    // back to the command's _transformValue.
                    if (fireTo_job.command._objectValue != null && fireTo_job.command._objectValue is GameObject)
                    {
                        var n = (fireTo_job.command._objectValue as GameObject).GetComponent<VariableNode>();
                        if (n != null && n._object != null)
                        {
                            //SET TARGET
                            var makeActor = n._object.GetComponent<Actor>();
                            if (makeActor)
                            {
                                // Actors are aimed at their head point when set, else their root;
                                // plain objects at their transform.
                                if(makeActor.headPoint)targetPoint = makeActor.headPoint;
                                else targetPoint = makeActor.transform;
                            }
                            else
                            {
                                targetPoint =  n._object.transform;
                            }
                        }
                    }
                    else targetPoint = fireTo_job.command._transformValue;

                    if (currentWeapon && targetPoint)
                    {

                        // Only the Rocket case exists; no other weapon type acts here.
                        switch (currentWeapon.type)
                        {
                            // Rocket: reload if empty, track the target for 2 to 4 seconds, then
                            // run the weapon's own FireBullet coroutine and report done.
                            case Weapon.WeaponType.Rocket:

                                if (currentWeapon != null && !isDeath)
                                {

                                    if (currentWeapon.NeedReload()) //EMPTY                                                     
                                    {
                                        Reload();
                                        currentWeapon.Reload();
                                        yield return new WaitForFixedUpdate();
                                        while (IsReloading())
                                        {
                                            yield return new WaitForFixedUpdate();
                                        }
                                        yield return AI_Wait_lookAt(1f,targetPoint);

                                    }
                                    // AI_Wait_lookAt keeps targetLook on the target during the
                                    // wait.
                                    yield return AI_Wait_lookAt(UnityEngine.Random.Range(2f,4f), targetPoint);
                                    if (!isDeath)
                                    {
                                        // The job completes only if the human survived the wait.
                                        yield return currentWeapon.FireBullet(targetPoint, this);
                                        fireTo_job.isDone = true;
                                        fireTo_job.command.DoneCommand(gameObject);
                                    }
                                }


                                break;

                        }
                    }

                    // Reached only for FireTo commands, so other commands skip the death check
                    // here.
                    yield return AI_END();
                }

            }


        }

    }
    /// <summary>
    /// Walks to the cover chosen by CoverFinder unless a move command is pending; on arrival it
    /// faces along the cover, releases it and crouches.
    /// </summary>
    IEnumerator AI_Covering(int d)
    {

        if (d > 0)
        {
            if (currentCover)
            {
                // Scripted movement wins: covering waits until the move job is done or absent.
                if (moveTo_job.isDone || moveTo_job.command == null)
                {
                    // Full speed toward cover, replacing any slower speed set by a move command.
                    maxSpeed = 1;
                    targetMove.position = currentCover.transform.position;
                    var dist = GetDistanceXZ(transform.position, currentCover.transform.position);

                    //DIR LOOK AT
                    smoothMoveDir = Vector3.Lerp(smoothMoveDir, navMeshAgnet.desiredVelocity.normalized, Time.fixedDeltaTime * 4f);

                    // 0.4 units horizontally counts as reached.
                    if (dist < 0.4f)
                    {
                        //LOOK ENAMY
                        targetLook.position = currentCover.transform.position + currentCover.transform.forward * 4;
                        //FINISH COVER 
                        currentCover.useFrom = null;
                        // Clearing currentCover stops the walk; bestCurrentCover still names it,
                        // so CoverFinder will skip it next time.
                        currentCover = null;
                        //SET CROUCH
                        Crouch();
                    }
                }
            }
            yield return AI_END();
        }
    }
    Vector3 smoothMoveDir;
    AICommandJob moveTo_job = new AICommandJob();
    AICommandJob fireTo_job = new AICommandJob();

    /// <summary>
    /// Horizontal distance: both y values are zeroed, so (0,0,0) and (3,10,4) are 5 apart.
    /// </summary>
    float GetDistanceXZ(Vector3 a, Vector3 b)
    {
        a.y = 0;
        b.y = 0;
        return Vector3.Distance(a, b);
    }
    /// <summary>
    /// Waits t seconds of physics time while running the enabled job coroutines each step with
    /// depth d minus one; because those jobs can themselves wait, the real time taken may exceed t.
    /// </summary>
    IEnumerator AI_Wait(float t,int d = 5,
        bool enamyFinder = true,
        bool aI_Shotting = true,
        bool aIJOB_MoveTo = true,
        bool ai_covering = true)
    {
        float time = t;
        while (time > 0)
        {
            // Time is counted in fixed steps: 0.3 seconds at a 0.02 step is 15 iterations.
            time -= Time.fixedDeltaTime;
            if (aIJOB_MoveTo) yield return AIJOB_MoveTo(d - 1);
            // Fire jobs run in every wait, with no flag to turn them off.
            yield return AIJOB_FireTo(d - 1);
            //find cover
            if (ai_covering) yield return AI_Covering(d - 1);
            if (aI_Shotting) yield return AI_Shotting(d - 1);
            if (enamyFinder) yield return EnamyFinder(d - 1);
            yield return new WaitForFixedUpdate();
        }
    }
    /// <summary>
    /// Plain wait without job polling; calls with only a time pick this overload, since C# prefers
    /// the candidate needing no default arguments.
    /// </summary>
    IEnumerator AI_Wait(float t)
    {
        float time = t;
        while (time > 0)
        {
            time -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
    /// <summary>
    /// Wait that keeps targetLook on trans each step, stopping the retarget if trans is destroyed.
    /// </summary>
    IEnumerator AI_Wait_lookAt(float t,Transform trans)
    {
        float time = t;
        while (time > 0)
        {
            if (trans)
            {
                targetLook.position = trans.position;
            }
            time -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
    //JOB
    public class AIJob
    {
        /// <summary>
        /// Set by the job coroutines when done; SetCommandNode resets it to false for a new
        /// command.
        /// </summary>
        public bool isDone;
    }
    [Serializable]
    public class AICommandJob : AIJob
    {
        /// <summary>
        /// The command being executed; a new command replaces it even if the previous one never
        /// finished.
        /// </summary>
        public CommandNode command;
    }

    /// <summary>
    /// Called at the end of each AI step; once dead it stops the whole AI_Process coroutine by
    /// name.
    /// </summary>
    IEnumerator AI_END()
    {
        if (isDeath)
        {
            StopCoroutine("AI_Process");
        }
        yield break;
    }
    /// <summary>
    /// Looks up vocal definitions by name, then items tagged "ALL" or this actor's tag, and plays a
    /// random clip from the first item that has clips.
    /// </summary>
    void Say(string name, bool hud = true)
    {
        foreach (var def in ShareResources.instacnce.ai_vocals)
        {
            if (def.name.Equals(name))
            {
                foreach (var m in def.items)
                {
                    // The "ALL" tag matches any actor.
                    if (m.tag.Equals("ALL") || m.tag.Equals(actorTag))
                    {
                        if (m.clip.Length > 0)
                        {
                            // A new line cuts off any line still playing.
                            if (vocalFx.isPlaying) vocalFx.Stop();
                            vocalFx.clip = m.clip[UnityEngine.Random.Range(0, m.clip.Length)];
                            vocalFx.Play();

                            if (hud)
                            {
                                TalkingStart();
                                // The HUD hides after the clip's length unless another line
                                // cancels it first through TalkingStart.
                                Invoke("TakingEnd", vocalFx.clip.length);
                            }
                            break;

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Result of SelectEnamy; hDistance and hAngle carry the winner's distance and angle scores, or
    /// -100 with no winner.
    /// </summary>
    [Serializable]
    public struct AISelectEnamyResult
    {
        public Actor actor;
        public float hDistance;
        public float sumH;
        public float hAngle;
    }
    /// <summary>
    /// Scores every living actor whose tag is in tags and returns the highest scorer; a null tags
    /// array skips every actor and returns no actor.
    /// </summary>
    public AISelectEnamyResult SelectEnamy(
        float disWeight = 1f,
        float angleWeight = 1f,
        string[] tags = null
        )
    {
        Actor bestActor = null;
        // Starting at 0 means only a strictly positive score can win, so a far, hidden target
        // behind the body is never chosen.
        float bestSumH = 0;
        float bestHDistance = -100;
        float bestHAngle = -100;
        var actors = Actor.GetAllActors();

        Vector3 pos = transform.position;
        Actor me = this;
        Vector3 forward = transform.forward;

        // Bonus for the player, drawn once per call: at difficulty 0 it lies between 0.1 and 0.4,
        // at difficulty 1 between 0.3 and 1.
        var playerHepler = Mathf.Lerp(UnityEngine.Random.Range(0.1f, 0.4f), UnityEngine.Random.Range(0.3f, 1f), GameManager.P.reslutDifficulty);

        //SELECT
        int countAct = actors.Count;
        for (int i = 0; i < countAct; i++)
        {
            bool tagS = false;
            // Tags are compared with the actor's actorTag; the first match ends the search.
            if (tags != null)
            {
                foreach (var comp in tags)
                {
                    if (actors[i].actorTag == comp)
                    {
                        tagS = true;
                        break;
                    }
                }
            }
            else continue;
            // Actors with no matching tag are skipped.
            if (!tagS) continue;

            // Self and dead actors are excluded.
            if (actors[i] != null && me != actors[i] && !actors[i].isDeath)
            {
                Vector3 selfPos = actors[i].transform.position;
                Vector3 selfHeadPos = actors[i].GetHeadPoint();
                Vector3 dirToTarget = (selfPos - pos).normalized;
                // Debug-only ray toward each candidate, visible in the Scene view for three
                // seconds.
                Debug.DrawRay(pos, dirToTarget, Color.blue, 3f);
                //WEIGHT DISTANCE COMP
                var weightDis = Mathf.InverseLerp(4, 2, Vector3.Distance(pos, selfPos)) * disWeight;
                //WEIGHT ANGLE COMP
                var weightAngle = Mathf.InverseLerp(180, 8, Vector3.Angle(forward, dirToTarget)) * angleWeight;
                //PLAYER PRIORITY WEIGHT
                var playerPriority = actors[i].actorTag.Equals("Fps") && IsEnamy("Fps") ? playerHepler : 0f;

                // Scores: distance gives 1 within 2 units and 0 beyond 4, angle gives 1 within 8
                // degrees and 0 at 180, visibility adds 0.3 and the player bonus applies to "Fps"
                // actors when "Fps" is an enemy tag.
                var seenWeight = 0f;
                if (IsSeen(selfHeadPos))
                {
                    seenWeight = 0.3f;
                }
                else
                {
                    seenWeight = 0f;
                }
                //COMP TOTAL ACTOR POITN
                var sumOfActor = weightDis + weightAngle + seenWeight + playerPriority;
                // Example: 3 units away scores 0.5, 94 degrees off scores 0.5, visible adds 0.3,
                // totalling 1.3; a later candidate must beat it strictly.
                if (bestSumH < sumOfActor)
                {
                    //SET HIGH VALUE
                    bestSumH = sumOfActor;

                    bestHDistance = weightDis;
                    bestHAngle = weightAngle;
                    bestActor = actors[i];



                }
            }
        }
        // sumH is left at its default in the result.
        return new AISelectEnamyResult()
        {
            actor = bestActor,
            hAngle = bestHAngle,
            hDistance = bestHDistance
        };
    }
    /// <summary>
    /// Picks the best free cover facing the enemy within 30 units of this human; without an enemy
    /// every cover fails the facing test and null is returned.
    /// </summary>
    public Cover SelectCover(Actor enamy, Cover currentCover)
    {

        Cover bestCover = null;
        // Any passing cover scores above this start, so the first one is always accepted.
        float bestCoverSum = -1000000f;
        Vector3 enamyPos = Vector3.zero;
        if (enamy)
        {
            enamyPos = enamy.GetHeadPoint();
        }

        Vector3 me = transform.position;
        foreach (Cover comp in Cover.GetAllCovers())
        {
            // The cover just left is never chosen again straight away.
            if (comp == currentCover) continue;//KILL CURRENT COVER
            // Covers reserved by a living actor are skipped; a dead reserver frees them.
            if (comp.useFrom)
            {
                if (!comp.useFrom.isDeath)
                {
                    continue;
                }
            }
            Vector3 coverPosition = comp.transform.position;
            //CHEK BEHIND CHECK
            Vector3 dir = Vector3.zero;
            if (enamy)
            {
                dir = enamyPos - coverPosition;
                dir.y = 0;
                dir = dir.normalized;
            }
            // Dot of the cover's forward with the horizontal direction to the enemy's head; 1
            // means the cover faces the enemy squarely.
            var bahindEnamy = enamy ? Vector3.Dot(comp.transform.forward, dir) : 0;//CHECK BACK
            // Below 0.2, beyond about 78 degrees off, the cover is rejected.
            if (bahindEnamy < 0.2f) continue;
            //DIST
            var distEnamy = enamy ? Mathf.InverseLerp(5, 20, Vector3.Distance(coverPosition, enamyPos)) * 0.3f : 0;//ENAMYDIST
            // Covers more than 30 units from this human are rejected.
            var distMe = Vector3.Distance(coverPosition, me);//ENAMYDIST
            if (distMe > 30) continue;
            // Nearness scores 0.6 within 2 units and 0 at 20; enemy distance adds up to 0.3 from
            // 20 units on, favouring cover not too close to the enemy.
            var waitMe = Mathf.InverseLerp(20, 2, distMe) * 0.6f;//MEDIST
            // Example: facing 0.9, enemy at 12.5 units (0.15) and self at 11 units (0.3) give
            // 1.35.
            var total = bahindEnamy + distEnamy + waitMe;
            if (total > bestCoverSum)
            {
                bestCoverSum = total;
                bestCover = comp;
            }
        }
        return bestCover;
    }
    /// <summary>
    /// Line of sight from the right hand bone to pos; any collider on eyeLayerMask in between
    /// counts as blocking.
    /// </summary>
    public bool IsSeen(Vector3 pos)
    {
        var from = rightHandJoint.position;
        RaycastHit hit;
        // Linecast returns true on any hit, which here means not seen.
        if (Physics.Linecast(from, pos, out hit, GameManager.P.eyeLayerMask))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Matches tag against the _enamyTags array, which the SetEnamyTags command rebuilds.
    /// </summary>
    public bool IsEnamy(string tag)
    {
        //HUMAN ENAMY
        int countE = _enamyTags.Length;
        for (int i = 0; i < countE; i++)
        {
            if (_enamyTags[i].Equals(tag))
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Starts a separate coroutine per command, so several commands can run at once; commands
    /// arriving after death are ignored.
    /// </summary>
    public void SetCommandNode(CommandNode cNode)
    {
        if (!isDeath)
        {
            // The coroutine runs on this component and ends with it.
            StartCoroutine(_setCommandNode(cNode));
        }
    }
    /// <summary>
    /// Carries out one command node; most commands report done through DoneCommand when finished,
    /// while move and fire commands only hand a job to the AI loop, which reports later.
    /// </summary>
    IEnumerator _setCommandNode(CommandNode cNode)
    {
        if (cNode)
        {

            // Commands that leave isDone false, such as the move, fire and no-op cases, never
            // report from here.
            bool isDone = false;
            switch (cNode.command)
            {
                case GameCommands.State_Crouch:
                    Crouch();
                    yield return AI_Wait(0.5f);
                    isDone = true;
                    break;
                case GameCommands.State_Stand:
                    Stand();
                    yield return AI_Wait(0.5f);
                    isDone = true;
                    break;

                case GameCommands.SetSpeedMode:
                    yield return AI_Wait(0.1f);
                    isDone = true;
                    break;
                case GameCommands.MoveToFast:
                    // A node with no transform value uses its own transform as the goal.
                    if (!cNode._transformValue) cNode._transformValue = cNode.transform;
                    moveTo_job.command = cNode;
                    moveTo_job.isDone = false;
                    SetTargetMove(cNode._transformValue.position);
                    // Fast moves scale the walk by 0.8 to 1.1, slow moves by 0.3 to 0.4, through
                    // maxSpeed.
                    maxSpeed = UnityEngine.Random.Range(0.8f, 1.1f);
                    break;
                case GameCommands.MoveToSlow:
                    if (!cNode._transformValue) cNode._transformValue = cNode.transform;
                    moveTo_job.command = cNode;
                    moveTo_job.isDone = false;
                    SetTargetMove(cNode._transformValue.position);
                    // Slow move: same job as MoveToFast with a lower speed scale.
                    maxSpeed = UnityEngine.Random.Range(0.3f, 0.4f);
                    break;
                // Only registers the job; AIJOB_FireTo aims, fires and reports later.
                case GameCommands.FireTo:
                    fireTo_job.command = cNode;
                    fireTo_job.isDone = false;
                    break;
                case GameCommands.Death:
                    Death();
                    yield return AI_Wait(0.5f);
                    isDone = true;
                    break;
                case GameCommands.SetHealth:
                    // Infinity sets an inherited flag; otherwise the number becomes health
                    // directly.
                    if (cNode.valueCommand == GameCommands.Value_Infinity)
                    {
                        infinityHealth = true;
                    }
                    else
                    {
                        health = cNode._numberValue;
                    }
                    isDone = true;
                    break;
                case GameCommands.Set_DetectEnamyRange:
                    // Example: "25,80" yields range (25, 80); a single "30" yields (30, 30).
                    var range = cNode._stringValue.Split(new char[] { ',' });
                    float min = 0;
                    float max = 0;
                    // Unparsable parts stay 0, and a range x of 0 means EnamyFinder never acquires
                    // anyone.
                    if (range.Length > 1)
                    {
                        float.TryParse(range[0], out min);
                        float.TryParse(range[1], out max);
                    }
                    else
                    {
                        float.TryParse(range[0], out min);
                        float.TryParse(range[0], out max);
                    }
                    // Only x is used by EnamyFinder.
                    detectEnamyRange = new Vector2(min, max);
                    isDone = true;
                    break;
                case GameCommands.HolsterWeapon:
                    yield return _holster();
                    isDone = true;
                    break;
                case GameCommands.HolsterHideWeapon:
                    yield return _holsterAndHide();
                    isDone = true;
                    break;
                // The weapon is destroyed and the style set to Holster so IK stops placing it.
                case GameCommands.DropWeapon:
                    if (currentWeapon != null) Destroy(currentWeapon.gameObject);
                    setup.style = HumanSetup.Style.Holster;
                    isDone = true;
                    break;
                case GameCommands.EquipWeapon:
                    // Yielding true waits one frame, then the end of that frame, before swapping
                    // weapons.
                    yield return true;
                    //GET GUN PERFAB
                    yield return new WaitForEndOfFrame();
                    string weaponName = cNode._stringValue;
                    // Prefabs are matched by object name; if none matches, the current weapon is
                    // kept and still equipped.
                    var go = setup.weaponPerfabs.Find((n) => n.name == weaponName);
                    if (go != null)
                    {
                        //DESTROY CURRENT WEAPON
                        if (currentWeapon != null) Destroy(currentWeapon.gameObject);
                        //ADD WEAPON
                        if(setup.humanType == HumanType.Normal)
                        {
                            // Zombies destroy their weapon here but never receive a new one.
                            currentWeapon = Instantiate(go, transform.position, transform.rotation).GetComponent<Weapon>();

                        }
                    }
          

                    // Runs the equip animation only if the style is not already Fight.
                    yield return _equip();
                    isDone = true;
                    break;
                // These custom item commands, and Open and Close, do nothing and never report
                // done.
                case GameCommands.Show_CharacterCustomItem:
                    break;
                case GameCommands.Hide_CharacterCustomItem:
                    break;

                /* ANIMATION CUTSCENE */
                case GameCommands.PlayLocalCutscene_Full_body:
                    // Only text values name a cutscene; other values report done at once.
                    if (cNode.valueCommand == GameCommands.Value_Text)
                    {
                        LocalCutscene(cNode._stringValue, 0.1f);
                        // Update overwrites this flag from the Main layer each frame, so the 0.5
                        // second wait gives the crossfade time to enter a state whose
                        // localCutscene flag then keeps it true.
                        finalState.asLocalcutScene = true;
                        yield return new WaitForSeconds(0.5f);
                        // Completes once the Main layer leaves the cutscene state and its flag
                        // returns to false.
                        yield return new WaitUntil(() => finalState.asLocalcutScene == false);
                    }
                    isDone = true;
                    break;
                case GameCommands.PlayLocalCutscene_Up_body:
                    // Upper-body cutscenes report done immediately without waiting for the clip.
                    if (cNode.valueCommand == GameCommands.Value_Text)
                    {
                        LocalUpBodyCutscene(cNode._stringValue, 0.1f);
                    }
                    isDone = true;
                    break;
                //TAG AI
                case GameCommands.SetEnamyTags:
                    if (cNode.valueCommand == GameCommands.Value_Text)
                    {
                        // Comma-separated tags replace both the list and the array that IsEnamy
                        // and EnamyFinder read.
                        enamyTags = cNode._stringValue.Split(new char[] { ',' }).ToList();
                        // _enamyTags is the array copy used on the hot path.
                        _enamyTags = enamyTags.ToArray();
                    }
                    isDone = true;
                    break;
                case GameCommands.SetActorName:
                    if (cNode.valueCommand == GameCommands.Value_Text)
                    {
                        actorName = cNode._stringValue;
                    }
                    isDone = true;
                    break;

                //VALUE SETUP
                case GameCommands.Value_float:
                    // Value nodes do nothing here and never report done.
                    break;
                //DELAY VALUE
                case GameCommands.Wait:
                    if (cNode.valueCommand == GameCommands.Value_Text)
                    {
                        // Any of , / _ - separates a range, so "1-3" waits a random 1 to 3 seconds
                        // and negative numbers cannot be written.
                        string[] deltas = cNode._stringValue.Split(new char[] { ',', '/', '_', '-' });
                        float wait = 0;
                        try
                        {
                            if (deltas.Length > 1)
                            {
                                // Two values give a random wait between them; extra parts are
                                // ignored.
                                wait = UnityEngine.Random.Range(float.Parse(deltas[0]), float.Parse(deltas[1]));
                            }
                            else
                            {
                                wait = float.Parse(deltas[0]);
                            }

                        }
                        catch
                        {

                        }
                        // A parse failure leaves wait at 0, so the command reports done without
                        // waiting.
                        if (wait > 0)
                        {
                            yield return new WaitForSeconds(wait);
                        }
                    }
                    isDone = true;
                    break;
                case GameCommands.Use:
                    //target use
                    if (cNode._objectValue != null && cNode._objectValue is GameObject)
                    {
                        // The target object is read through a VariableNode; missing links skip the
                        // use but still report done.
                        var variableNode = ((GameObject)cNode._objectValue).GetComponent<VariableNode>();
                        if (variableNode && variableNode._object)
                        {
                            MilitaryObject mObject = variableNode._object.GetComponent<MilitaryObject>();

                            // Integer values pass their number to Use; any other value passes -1.
                            if (cNode.valueCommand == GameCommands.Value_int)
                            {
                                if (mObject != null) mObject.Use(this, (int)cNode._numberValue);
                            }
                            else
                            {
                                if (mObject != null) mObject.Use(this, -1);
                            }
                        }
                    }
                    isDone = true;
                    break;
                case GameCommands.UnUse:
                    //target use
                    if (cNode._objectValue != null && cNode._objectValue is GameObject)
                    {
                        var variableNode = ((GameObject)cNode._objectValue).GetComponent<VariableNode>();
                        if (variableNode && variableNode._object)
                        {
                            // UnUse releases the target object for this human.
                            MilitaryObject mObject = variableNode._object.GetComponent<MilitaryObject>();
                            if (mObject != null) mObject.UnUse(this);
                        }
                    }
                    isDone = true;
                    break;
                case GameCommands.PatrolState:
                    // Patrol hangs the weapon on the patrol bone but keeps right-hand IK.
                    setup.style = HumanSetup.Style.Patrol;
                    isDone = true;
                    break;
                case GameCommands.ActiveBulletTimeEffect:

                    bulletTimeEffect = true;
                    isDone = true;
                    break;
                case GameCommands.Open:
                    break;
                case GameCommands.Close:
                    break;

            }
            // Reports completion back to the command node with this human's game object.
            if (isDone) cNode.DoneCommand(gameObject);
        }
    }
}
