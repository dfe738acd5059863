/*
 * Drives a tracked vehicle, either from keyboard input or by replaying the attached Craft's
 * channels. Outside play mode, Update turns keys into speed and steer, FixedUpdate moves the
 * transform, and in record mode LateUpdate writes pose, acceleration and steer into channels 0 to
 * 2. In play mode, FixedUpdate reads those channels back instead. The body bone and every wheel
 * chain are detached in Start and placed each frame by ground raycasts: BodyProcess springs body
 * tilt and height toward the four main wheels' ground hits, and ProcessWheel seats each chain and
 * spins its root. LateUpdate also scrolls the belt texture, aims head, tube and camera at the
 * target, and sets engine audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Craft))]
public class Tank : MilitaryObject
{
    public enum Mode
    {
        None = 0,
        CraftRecordMode = 1
    }

    [System.Serializable]
    public class SetupClass
    {
        public Transform actorHeadPoint;
        public Transform head;
        public Transform tube;
        /// <summary>
        /// Minimum and maximum pitch in degrees, passed to ClampAngle for the tube.
        /// </summary>
        public Vector2 tubeLimit;
        public Transform bodyBone;
        public float sandyBeltSpeed = 1f;
        /// <summary>
        /// The four main wheels; BodyProcess raycasts only under these.
        /// </summary>
        public Tank.Wheel bl, br, fl, fr;
        public Tank.Wheel[] otherRightWheels, otherLeftWheels;
        public float heightOffset;
        public Renderer sandyBeltRenderer;
        /// <summary>
        /// Index into the belt renderer's materials whose main texture offset is scrolled.
        /// </summary>
        public int sandyBeltRendererId;
        public Tank.SpringSetting spring;
        public Tank.CameraSetting camera;
        public Tank.EngineSetting engine;
    }
    [System.Serializable]
    public class Wheel
    {
        [HideInInspector]
        public bool isRight;
        /// <summary>
        /// Accumulated spin in degrees; it grows without wrapping.
        /// </summary>
        [HideInInspector]
        public float rotate;
        /// <summary>
        /// Chain's local position captured in InitWheel, later turned into a world point through
        /// bodyBone.TransformPoint.
        /// </summary>
        [HideInInspector]
        public Vector3 firstPosChain;
        public Transform root;
        public Transform chain;
        public float radius = 1f;
    }
    [System.Serializable]
    public class SpringSetting
    {
        public float spring = 15, damp = 5;
    }
    [System.Serializable]
    public class EngineSetting
    {
        public float maxSpeed = 50f;
        public float breakPower = 10f;
        public float acceleration = 4f;
    }
    [System.Serializable]
    public class CameraSetting
    {
        public Vector3 cameraOffset;
        public Vector3 targetOffset;
    }
    public SetupClass setup;
    public float steer;
    public float speed;
    /// <summary>
    /// In play mode acceleration comes from channel 1; otherwise it is the finite difference of
    /// velocity.
    /// </summary>
    private Vector3 prevPosition, velocity, prevVelocity, acceleration, firstBodyPos;
    private Vector3 bodySuspentionFinalValueTemp, bodySuspentionFinalValue, bodySuspentionPosFinalValueTemp, bodySuspentionPosFinalValue;
    /// <summary>
    /// The fixed-update value is one step's forward speed; the late-update value sums those across
    /// all fixed steps since the last LateUpdate.
    /// </summary>
    private float forwadSpeed_lateUpdate, forwadSpeed_fixedUpdate;
    private Craft craft;
    /// <summary>
    /// Rays start this far above the sampled point along body up; wheel rays start twice as high.
    /// </summary>
    private const float raycastHeight = 4f;
    public Transform target;
    public CamLink fpsCamera;
    private AudioSource audioSource;

    private float sandyOffset;
    private float forwadSpeed_lateUpdateSmooth;
    private CamLink camLink;
    private Vector3 camLinkSpringTemp;

    void Start()
    {
        craft = GetComponent<Craft>();
        audioSource = GetComponent<AudioSource>();

        // MakeCamera assigns camLink before its first yield, so FixedUpdate can already move it in
        // record mode.
        if(craft.status == Craft.Status.RecordMode)
        {
            StartCoroutine(MakeCamera());

            HUD_FadeSystem.P.FadeOut();
        }

        headPoint = setup.actorHeadPoint;

        this.firstBodyPos = setup.bodyBone.localPosition;

        // Seeded so the first velocity is not measured from the world origin.
        prevPosition = transform.position;

        InitWheel(setup.bl);
        InitWheel(setup.br);
        // Extra right wheels are flagged before InitWheel; extra left wheels keep the default
        // false.
        foreach (var e in setup.otherRightWheels)
        {
            e.isRight = true;
            InitWheel(e);
        }
        foreach (var e in setup.otherLeftWheels)
        {
            InitWheel(e);
        }
        InitWheel(setup.fl);
        InitWheel(setup.fr);


        // Detached so BodyProcess can set its world pose freely; OnDestroy must therefore destroy
        // it explicitly.
        setup.bodyBone.parent = null;

        // Set after init for the main right wheels; left wheels keep isRight false, so the steer
        // term in ProcessWheel splits by side.
        setup.fr.isRight = setup.br.isRight = true;
    }
    void FixedUpdate()
    {
        // Runs first, so it uses the acceleration left by the previous step.
        BodyProcess();

        if (craft.status == Craft.Status.PlayMode)
        {
            var positionChannel = craft.GetChannel(0);
            // Channel 0's localPosition is used directly as the world position. Under player
            // control it is shifted sideways by steerInput along the channel's right axis.
            transform.position = positionChannel.localPosition;
            if (craft.playerControl)
            {
                transform.position += positionChannel.right * craft.steerInput;
            }
            transform.rotation = positionChannel.rotation;

            var accelerationChannel = craft.GetChannel(1);
            this.acceleration = accelerationChannel.position;

            if (craft.playerControl)
            {
                // Under player control the recorded acceleration is scaled by the absolute speed
                // input, so zero input gives a flat body.
                this.acceleration *= Mathf.Abs(craft.speedInput);
            }

            var steerChannel = craft.GetChannel(2);
            this.steer = steerChannel.position.x;

            // Reports the forward speed measured on the previous step, because the new value is
            // only computed below.
            craft.forwadVelocity = forwadSpeed_fixedUpdate;
        }

        // Derived from displacement in every mode. For example, moving 0.1 units in a 0.02 s step
        // gives 5 units/s.
        velocity = (transform.position - prevPosition) / Time.fixedDeltaTime;
        prevPosition = transform.position;

        if (craft.status != Craft.Status.PlayMode)
        {
            this.acceleration = (velocity - prevVelocity) / Time.fixedDeltaTime;
            prevVelocity = velocity;
        }

        forwadSpeed_fixedUpdate = Vector3.Dot(velocity, transform.forward);
        // Summed so that LateUpdate sees every fixed step since its last run, or zero if none ran.
        forwadSpeed_lateUpdate += forwadSpeed_fixedUpdate;

        //Moving

        transform.position += setup.bodyBone.forward * speed * Time.fixedDeltaTime;
        // Steer is applied as degrees per second about the tank's own up.
        transform.RotateAround(transform.position, transform.up, steer * Time.fixedDeltaTime);

        if (craft.status == Craft.Status.RecordMode)
        {
            // The camera follows the offset point through a spring with constants 10 and 7, then
            // faces the target offset.
            camLink.transform.position = SRUtil.FSpring(camLink.transform.position, transform.TransformPoint(setup.camera.cameraOffset), ref camLinkSpringTemp, 10f, 7f);
            camLink.transform.LookAt(transform.TransformPoint(setup.camera.targetOffset));
        }
    }
    void OnDestroy()
    {
        // The body bone is no longer a child, so it would outlive the tank.
        if (setup.bodyBone)
        {
            Destroy(setup.bodyBone.gameObject);
        }
        // The chains were detached in Start, so each goes with the wheel under it, the other
        // wheels' too.
        if (setup.bl.chain)
        {
            Destroy(setup.bl.chain.gameObject);
        }
        if (setup.br.chain)
        {
            Destroy(setup.br.chain.gameObject);
        }
        if (setup.fr.chain)
        {
            Destroy(setup.fr.chain.gameObject);
        }
        if (setup.fl.chain)
        {
            Destroy(setup.fl.chain.gameObject);
        }
        foreach (var e in setup.otherRightWheels)
        {
            Destroy(e.chain.gameObject);
        }
        foreach (var e in setup.otherLeftWheels)
        {
            Destroy(e.chain.gameObject);
        }
    }
    void Update()
    {
        // Outside playback the tank is driven from the keyboard.
        if (craft.status != Craft.Status.PlayMode)
        {
            ControlProcess();
        }
    }
    void LateUpdate()
    {
        // Distance covered since the last frame. For example, two fixed steps at 5 units/s with a
        // 0.02 s step give 0.2.
        float wheelTurnSpeed = forwadSpeed_lateUpdate * Time.fixedDeltaTime;

        sandyOffset += (wheelTurnSpeed + steer * 0.002f) * setup.sandyBeltSpeed;
        // The remainder keeps the offset within (-1, 1) while keeping its sign, so the scroll runs
        // both ways.
        sandyOffset = sandyOffset % 1f;

        setup.sandyBeltRenderer.materials[setup.sandyBeltRendererId].SetTextureOffset("_MainTex", new Vector2(0f, sandyOffset));

        ProcessWheel(setup.bl);
        ProcessWheel(setup.br);
        ProcessWheel(setup.fl);
        ProcessWheel(setup.fr);

        foreach (var e in setup.otherRightWheels)
        {
            ProcessWheel(e);
        }
        foreach (var e in setup.otherLeftWheels)
        {
            ProcessWheel(e);
        }

        // Cleared only after every wheel has used it, so the next frame sums afresh.
        forwadSpeed_lateUpdate = 0f;

        if (craft.status == Craft.Status.RecordMode)
        {
            // The channel order matches what FixedUpdate reads in play mode: 0 is pose, 1 is
            // acceleration, 2 is steer in x.
            craft.SetChannel(0, transform.position, transform.rotation);
            craft.SetChannel(1, acceleration);
            craft.SetChannel(2, new Vector3(steer, 0f, 0f));
        }
        setup.head.LookAt(target);
        // The head keeps only its local yaw from LookAt.
        var r = setup.head.localEulerAngles;
        r.x = 0f;
        r.z = 0f;
        setup.head.localEulerAngles = r;
        
        setup.tube.LookAt(target);
        r = setup.tube.localEulerAngles;
        r.y = 0f;
        r.z = 0f;
        // The tube keeps only its local pitch, clamped within tubeLimit.
        r.x = SRUtil.ClampAngle(r.x, setup.tubeLimit.x, setup.tubeLimit.y);
        setup.tube.localEulerAngles = r;

        fpsCamera.transform.LookAt(target);

        // Pitch heads for 0.8 to 1.0; at 1 unit/s the target is 0.9. Volume reaches 1 at 2.5
        // units/s with no steer.
        audioSource.pitch = Mathf.Lerp(audioSource.pitch, 0.8f + Mathf.Clamp(velocity.magnitude * 0.1f, 0f, 0.2f), Time.deltaTime * 20f);
        audioSource.volume = Mathf.Lerp(audioSource.volume, Mathf.Clamp(velocity.magnitude * 0.4f + Mathf.Abs(steer * 0.2f), 0f, 1f), Time.deltaTime * 20f);
    }

    /// <summary>
    /// The four main wheels are raycast in nested order; one miss skips the whole fit and leaves
    /// the body at the tank's position.
    /// </summary>
    private void BodyProcess()
    {
        RaycastHit hit;

        Vector3 pos0 = setup.bodyBone.TransformPoint(setup.bl.firstPosChain);
        Vector3 upDir = setup.bodyBone.up;

        bool isBodyProcess = false;

        // Casts down up to 200 units against the shared car ground mask.
        if (Physics.Raycast(pos0 + upDir * raycastHeight, -upDir, out hit, 200f, ShareResources.instacnce.carGroundLayerMask))
        {
            Vector3 pos = hit.point;

            pos0 = setup.bodyBone.TransformPoint(setup.br.firstPosChain);

            if (Physics.Raycast(pos0 + upDir * raycastHeight, -upDir, out hit, 200f, ShareResources.instacnce.carGroundLayerMask))
            {
                Vector3 pos2 = hit.point;


                pos0 = setup.bodyBone.TransformPoint(setup.fl.firstPosChain);


                if (Physics.Raycast(pos0 + upDir * raycastHeight, -upDir, out hit, 200f, ShareResources.instacnce.carGroundLayerMask))
                {
                    Vector3 pos3 = hit.point;


                    pos0 = setup.bodyBone.TransformPoint(setup.fr.firstPosChain);


                    if (Physics.Raycast(pos0 + upDir * raycastHeight, -upDir, out hit, 200f, ShareResources.instacnce.carGroundLayerMask))
                    {
                        Vector3 pos4 = hit.point;

                        // Two triangles, each spanning one wheel pair's midpoint and the opposite
                        // pair, give two normals that are averaged.
                        Vector3 normalMiddle1 = SRUtil.TriangleToNormal(Vector3.Lerp(pos, pos2, 0.5f), pos3, pos4);
                        Vector3 normalMiddle2 = SRUtil.TriangleToNormal(Vector3.Lerp(pos3, pos4, 0.5f), pos2, pos);
                        Vector3 normalTotal = (normalMiddle1 + normalMiddle2) * 0.5f;

                        Vector3 pitchForward = acceleration;
                        pitchForward.y = 0f;

                        // Pushes the target up vector against horizontal acceleration: 10 units/s²
                        // along z shifts it by 0.1 the other way, leaning the body.
                        normalTotal -= pitchForward / 100f;

                        // The temp field carries the spring's velocity between calls, so each
                        // value needs its own temp.
                        bodySuspentionFinalValue = SRUtil.FSpring(bodySuspentionFinalValue, normalTotal, ref bodySuspentionFinalValueTemp, setup.spring.spring, setup.spring.damp);

                        Vector3 pos_offset = (pos3 + pos4 + pos + pos2) * 0.25f;
                        // The height target is the mean of the four hits, raised along the normal
                        // by heightOffset.
                        bodySuspentionPosFinalValue = SRUtil.FSpring(bodySuspentionPosFinalValue, pos_offset + normalTotal * setup.heightOffset, ref bodySuspentionPosFinalValueTemp, setup.spring.spring, setup.spring.damp);




                        Vector3 carPosY = transform.position;
                        carPosY.y = pos_offset.y;
                        // Outside play mode the tank snaps to the raw ground height; the body
                        // below takes the sprung height instead.
                        if(craft.status != Craft.Status.PlayMode)
                        {
                            transform.position = carPosY;
                        }

                        Vector3 bodySkeletonPos = setup.bodyBone.position;
                        bodySkeletonPos.x = carPosY.x;
                        bodySkeletonPos.z = carPosY.z;
                        bodySkeletonPos.y = bodySuspentionPosFinalValue.y;
                        setup.bodyBone.position = bodySkeletonPos;

                        // Tilt comes from the sprung up vector, then the tank's yaw is added about
                        // the body's up.
                        Vector3 angles = Quaternion.FromToRotation(Vector3.up, bodySuspentionFinalValue).eulerAngles;

                        setup.bodyBone.eulerAngles = angles;

                        setup.bodyBone.Rotate(setup.bodyBone.up, transform.eulerAngles.y, Space.World);

                        isBodyProcess = true;
                    }
                }
            }
        }

        if (!isBodyProcess)
        {
            setup.bodyBone.position = transform.position;
        }
    }
    private void ProcessWheel(Wheel wheel)
    {
        // Rotation in degrees is the distance covered over the radius: 0.5 units on a radius-1
        // wheel adds about 28.6. Steer adds turn in opposite directions on the right and left
        // sides.
        wheel.rotate += (forwadSpeed_lateUpdate * Time.fixedDeltaTime * Mathf.Rad2Deg + steer * (wheel.isRight ? 1 : -1) * Time.deltaTime * Mathf.PI) / wheel.radius;

        Vector3 upDir = setup.bodyBone.up;

        RaycastHit hit;

        Vector3 pos0 = setup.bodyBone.TransformPoint(wheel.firstPosChain);

        // The hit is taken as the track's contact point, so the chain centre sits one radius above
        // it.
        if (Physics.Raycast(pos0 + upDir * (raycastHeight * 2f), -upDir, out hit, 200f, ShareResources.instacnce.carGroundLayerMask))
        {
            Vector3 pos2 = hit.point + upDir * wheel.radius;

            wheel.chain.position = pos2;



            // The chain takes the tank's rotation, then its root spins about local x by the
            // accumulated angle.
            wheel.chain.rotation = transform.rotation;
            wheel.root.localEulerAngles = new Vector3(wheel.rotate, 0f, 0f);
        }
        else
        {
            // With no ground below, the chain sits at its body-relative point.
            wheel.chain.position = pos0;
        }
    }
    private void InitWheel(Wheel wheel)
    {
        // Must be read before detaching, since localPosition becomes world position once the
        // parent is cleared.
        wheel.firstPosChain = wheel.chain.localPosition;
        wheel.chain.parent = null;
    }
    private void ControlProcess()
    {
        // Space brakes at breakPower units/s² on top of a slight lerp toward zero.
        if (Input.GetKey(KeyCode.Space))
        {
            speed = Mathf.Lerp(speed, 0f, Time.deltaTime * 0.1f);
            speed = Mathf.MoveTowards(speed, 0f, Time.deltaTime * setup.engine.breakPower);
        }
        else if (Input.GetAxisRaw("Vertical") > 0f)
        {
            speed = Mathf.MoveTowards(speed, setup.engine.maxSpeed, Time.deltaTime * setup.engine.acceleration);
        }
        else if (Input.GetAxisRaw("Vertical") < 0f)
        {
            // Reverse is capped at 30% of maxSpeed: 50 gives -15.
            speed = Mathf.MoveTowards(speed, -setup.engine.maxSpeed * 0.3f, Time.deltaTime * setup.engine.acceleration);
        }
        else
        {
            // Coasting decays by a slow lerp plus 0.5 units/s².
            speed = Mathf.Lerp(speed, 0f, Time.deltaTime * 0.2f);
            speed = Mathf.MoveTowards(speed, 0f, Time.deltaTime * 0.5f);
        }


        if (craft.status != Craft.Status.PlayMode)
        {
            // Steer eases toward the shared curve's value at the smoothed absolute forward speed,
            // signed by the horizontal axis.
            steer = Mathf.Lerp(steer, ShareResources.instacnce.speedToSteerCar.Evaluate(Mathf.Abs(forwadSpeed_lateUpdateSmooth)) * Input.GetAxisRaw("Horizontal"), Time.deltaTime * 3f);
        }

        // Smooths the per-frame sum, which can be several steps' speeds or zero.
        forwadSpeed_lateUpdateSmooth = Mathf.Lerp(forwadSpeed_lateUpdateSmooth, forwadSpeed_lateUpdate, Time.deltaTime * 4f);
    }

    IEnumerator MakeCamera()
    {
        GameObject cam = Instantiate(ShareResources.instacnce.camLinkSourcePerfab);

        cam.transform.localPosition = Vector3.zero;
        cam.transform.localRotation = Quaternion.identity;
        camLink = cam.GetComponent<CamLink>();

        // Each yield waits one frame, so the FPS player and input are switched off two frames
        // after the camera appears.
        yield return true;
        yield return true;

        FPSPlayer.instance.gameObject.SetActive(false);
        InputSystem.SetInputActive(false);
        camLink.Set();
    }
}
