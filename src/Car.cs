/*
 * Drives a ground vehicle and poses its body and wheels from downward raycasts in three modes set
 * on the required Craft component. In RecordMode the car is driven from the keyboard, and each
 * frame its pose, acceleration and steer are written to craft channels 0, 1 and 2. In PlayMode
 * FixedUpdate reads those same channels back. Otherwise a NavMeshAgent plans the path and a
 * coroutine sets speed and steer. Each physics step first fits the suspended body to the ground,
 * then moves the root by speed and steer. LateUpdate places the wheels, which Start detaches from
 * the hierarchy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Craft))]
public class Car : MilitaryObject {

    public SetupClass setup;
    [System.Serializable]
    public class SetupClass {
        public Transform actorHeadPoint;
        public Transform bodyBone;
        public Wheel bl;
        public Wheel br;
        public Wheel fl;
        public Wheel fr;
        public Wheel bl2;
        public Wheel br2;
        /// <summary>
        /// Distance along the fitted ground normal that the body sits above the average wheel
        /// contact point.
        /// </summary>
        public float heightOffset;
        public SpringSetting spring;
        public CameraSetting camera;
        public EngineSetting engine;
    }
    [System.Serializable]
    public class Wheel {
        [HideInInspector]
        public bool isRight;
        [HideInInspector]
        public bool isForwad;
        public Transform root;
        public float radius = 1;
        [HideInInspector]
        public float rotate;
        [HideInInspector]
        public Vector3 firstPosition;
    }
    [System.Serializable]
    public class SpringSetting {
        public float spring = 15;
        public float damp = 5;
    }
    [System.Serializable]
    public class EngineSetting {
        public float maxSpeed = 50;
        public float breakPower = 10;
        public float acceleration = 4;
    }
    [System.Serializable]
    public class CameraSetting {
        public Vector3 cameraOffset;
        public Vector3 targetOffset;
    }
    public float steer;
    public float speed;

    private Vector3 prevPosition;
    private Vector3 velocity;
    private Vector3 prevVelocity;
    private Vector3 acceleration;
    private Vector3 firstBodyPos;
    /// <summary>
    /// The *Temp fields hold velocity state that SRUtil.FSpring carries by reference between steps,
    /// one per sprung value.
    /// </summary>
    private Vector3 bodySuspentionFinalValueTemp;
    private Vector3 bodySuspentionFinalValue;
    private Vector3 bodySuspentionPosFinalValueTemp;
    private Vector3 bodySuspentionPosFinalValue;
    /// <summary>
    /// Sum of forwadSpeed_fixedUpdate over the physics steps since the last LateUpdate, which
    /// clears it; multiplied by fixedDeltaTime it gives the distance rolled in that frame.
    /// </summary>
    private float forwadSpeed_lateUpdate;
    private float forwadSpeed_fixedUpdate;
    private Craft craft;
    const float raycastHeight = 4;
    private AudioSource audioSource;

    private void Start() {
        // updatePosition and updateRotation are off, so the agent only plans a path; Update feeds
        // it the car's real position each frame.
        navMeshAgnet = gameObject.AddComponent<NavMeshAgent>();
        navMeshAgnet.angularSpeed = 6000f;
        navMeshAgnet.autoBraking = true;
        navMeshAgnet.stoppingDistance = 0.3f;
        navMeshAgnet.radius = 2.25f;
        navMeshAgnet.height = 2.0f;
        navMeshAgnet.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
        navMeshAgnet.autoRepath = true;
        navMeshAgnet.updatePosition = false;
        navMeshAgnet.updateRotation = false;
        audioSource = GetComponent<AudioSource>();
        craft = GetComponent<Craft>();
        if (craft.status == Craft.Status.RecordMode) {
            StartCoroutine(MakeCamera());
            HUD_FadeSystem.P.FadeOut();
        }
        // Body and wheels are detached from the car below so they can be posed in world space;
        // OnDestroy removes them explicitly for the same reason.
        firstBodyPos = setup.bodyBone.localPosition;
        prevPosition = transform.position;
        InitWheel(setup.bl);
        InitWheel(setup.br);
        if (setup.bl2.root) {
            InitWheel(setup.bl2);
        }
        if (setup.br2.root) {
            InitWheel(setup.br2);
        }
        InitWheel(setup.fl);
        InitWheel(setup.fr);
        setup.bodyBone.parent = null;
        setup.fr.isRight = setup.br.isRight = true;
        headPoint = setup.actorHeadPoint;
    }
    private void FixedUpdate() { 
        BodyProcess();
        if (craft.status == Craft.Status.PlayMode) {
            var pos = craft.GetChannel(0);
            transform.position = pos.localPosition;
            if (craft.playerControl) {
                transform.position += pos.right * craft.steerInput;
            }
            transform.rotation = pos.rotation;

            var acc = craft.GetChannel(1);

            acceleration = acc.position;
            if (craft.playerControl) {
                acceleration *= Mathf.Abs(craft.speedInput);
            }

            var steerChannel = craft.GetChannel(2);
            var steerVec = steerChannel.position;
            steer = steerVec.x;
            craft.forwadVelocity = forwadSpeed_fixedUpdate;
        }
        // Velocity is measured from actual displacement, so it includes playback placement as well
        // as speed-driven motion.
        velocity = (transform.position - prevPosition) / Time.fixedDeltaTime;
        prevPosition = transform.position;
        if (craft.status != Craft.Status.PlayMode) {
            // In PlayMode acceleration comes from channel 1 instead of being differentiated here.
            acceleration = (velocity - prevVelocity) / Time.fixedDeltaTime;
            prevVelocity = velocity;
        }
        forwadSpeed_fixedUpdate = Vector3.Dot(velocity, transform.forward);
        // Accumulates rather than assigns because several physics steps can run per rendered
        // frame.
        forwadSpeed_lateUpdate += forwadSpeed_fixedUpdate;
        transform.position += setup.bodyBone.forward * speed * Time.fixedDeltaTime;
        // Turns about the midpoint of the rear wheels at speed*steer/2 degrees per second; for
        // example speed 20 and steer 30 at a 0.02 s step give 6 degrees.
        transform.RotateAround(Vector3.Lerp(setup.bl.root.position, setup.br.root.position, 0.5f), transform.up, speed * steer / 2 * Time.fixedDeltaTime);
        if (craft.status == Craft.Status.RecordMode) {
            // The camera rig springs toward an offset in car space and then faces a second
            // car-space point.
            camLink.transform.position = SRUtil.FSpring(camLink.transform.position, transform.TransformPoint(setup.camera.cameraOffset), ref camLinkSpringTemp, 10, 7);
            camLink.transform.LookAt(transform.TransformPoint(setup.camera.targetOffset));
        }
    }
    private void OnDestroy() {
        // Each part is checked before destruction because the second rear pair is optional and its
        // root may be unset.
        if (setup.bodyBone) {
            Destroy(setup.bodyBone.gameObject);
        }
        if (setup.bl.root) {
            Destroy(setup.bl.root.gameObject);
        }
        if (setup.br.root) {
            Destroy(setup.br.root.gameObject);
        }
        if (setup.bl2.root) {
            Destroy(setup.bl2.root.gameObject);
        }
        if (setup.br2.root) {
            Destroy(setup.br2.root.gameObject);
        }
        if (setup.fr.root) {
            Destroy(setup.fr.root.gameObject);
        }
        if (setup.fl.root) {
            Destroy(setup.fl.root.gameObject);
        }
    }
    private void Update() {
        navMeshAgnet.nextPosition = transform.position;
        // A recording car is driven from the keyboard; otherwise the AI or the recording sets
        // speed and steer.
        if (craft.status == Craft.Status.RecordMode) {
            ControlProcess();
        }
        // Pitch eases toward 0.5 plus a tenth of the speed, capped at 0.9 extra, so it stays
        // between 0.5 and 1.4; at 5 m/s the target is 1.0.
        audioSource.pitch = Mathf.Lerp(audioSource.pitch, 0.5f + Mathf.Clamp(velocity.magnitude * 0.1f, 0, 0.9f), Time.deltaTime * 20);
    }
    private void LateUpdate() {
        ProcessWheel(setup.bl);
        ProcessWheel(setup.br);
        ProcessWheel(setup.fl);
        ProcessWheel(setup.fr);
        if (setup.br2.root) {
            ProcessWheel(setup.br2);
            ProcessWheel(setup.bl2);
        }
        // Set after the wheels are processed, so the front wheels ignore steer on the first frame
        // only.
        setup.fl.isForwad = setup.fr.isForwad = true;
        forwadSpeed_lateUpdate = 0;
        if(craft.status == Craft.Status.RecordMode) {
            // Written after FixedUpdate has moved the car, so the recording holds the frame's
            // final pose.
            craft.SetChannel(0, transform.position, transform.rotation);
            craft.SetChannel(1, acceleration);
            craft.SetChannel(2, new Vector3(steer, 0, 0));
        }
    }
    void BodyProcess() {
        Vector3 bl, br, fl, fr;
        RaycastHit hit;
        Vector3 pos = setup.bodyBone.TransformPoint(setup.bl.firstPosition);
        Vector3 ur = setup.bodyBone.up;
        bool sucsess = false;
        // Each of the four rays starts raycastHeight above a wheel rest point and casts down the
        // body's up axis; the body is fitted only if all four hit.
        if (Physics.Raycast(pos + ur * raycastHeight, -ur, out hit, 200, ShareResources.instacnce.carGroundLayerMask)) {
            bl = hit.point;

            pos = setup.bodyBone.TransformPoint(setup.br.firstPosition);
            if (Physics.Raycast(pos + ur * raycastHeight, -ur, out hit, 200, ShareResources.instacnce.carGroundLayerMask)) {
                br = hit.point;

                pos = setup.bodyBone.TransformPoint(setup.fl.firstPosition);
                if (Physics.Raycast(pos + ur * raycastHeight, -ur, out hit, 200, ShareResources.instacnce.carGroundLayerMask)) {
                    fl = hit.point;

                    pos = setup.bodyBone.TransformPoint(setup.fr.firstPosition);
                    if (Physics.Raycast(pos + ur * raycastHeight, -ur, out hit, 200, ShareResources.instacnce.carGroundLayerMask)) {
                        fr = hit.point;

                        // Two triangles, each joining one axle's midpoint to the other axle's
                        // wheels, give two normals whose average resists a single wheel's bump.
                        var n1 = SRUtil.TriangleToNormal(Vector3.Lerp(bl, br, 0.5f), fl, fr);
                        var n2 = SRUtil.TriangleToNormal(Vector3.Lerp(fl, fr, 0.5f), br, bl);

                        var n = (n1 + n2) / 2;
                        var acceleration2 = acceleration;
                        acceleration2.y = 0;
                        // Subtracting a hundredth of horizontal acceleration leans the body
                        // against it; 10 units of forward acceleration shift the normal back by
                        // 0.1.
                        n -= acceleration2 / 100;

                        bodySuspentionFinalValue = SRUtil.FSpring(bodySuspentionFinalValue, n, ref bodySuspentionFinalValueTemp, setup.spring.spring, setup.spring.damp);

                        var pos2 = (fl + fr + bl + br) / 4f;
                        bodySuspentionPosFinalValue = SRUtil.FSpring(bodySuspentionPosFinalValue, pos2 + n * setup.heightOffset, ref bodySuspentionPosFinalValueTemp, setup.spring.spring, setup.spring.damp);
                        Vector3 playerPos = transform.position;
                        playerPos.y = pos2.y;
                        // Outside PlayMode the root height snaps to the average contact height; in
                        // playback, height comes from the recorded pose.
                        if (craft.status != Craft.Status.PlayMode) {
                            transform.position = playerPos;
                        }
                        Vector3 bodyPos = setup.bodyBone.position;
                        bodyPos.x = playerPos.x;
                        bodyPos.z = playerPos.z;
                        bodyPos.y = bodySuspentionPosFinalValue.y;
                        setup.bodyBone.position = bodyPos;

                        // Tilt comes from rotating world up onto the sprung normal, and heading is
                        // then added as the root's yaw about the body's own up.
                        Vector3 v = Quaternion.FromToRotation(Vector3.up, bodySuspentionFinalValue).eulerAngles;
                        setup.bodyBone.eulerAngles = v;
                        setup.bodyBone.Rotate(setup.bodyBone.up, transform.eulerAngles.y, Space.World);
                        sucsess = true;
                    }
                }
            }
        }
        if (!sucsess) {
            // If any ray misses, the body snaps to the root and keeps its previous rotation.
            setup.bodyBone.position = transform.position;
        }
    }
    void ProcessWheel(Wheel wheel) {
        // Angle grows by the distance covered over the radius, in degrees: the rolling angle.
        wheel.rotate += forwadSpeed_lateUpdate * Time.fixedDeltaTime * Mathf.Rad2Deg / wheel.radius;
        RaycastHit hit;
        Vector3 ur = setup.bodyBone.up;
        Vector3 pos = setup.bodyBone.TransformPoint(wheel.firstPosition);
        if (Physics.Raycast(pos + ur * 3, -ur, out hit, 200, ShareResources.instacnce.carGroundLayerMask)) {

            Vector3 prelwPos = wheel.root.position;
            Vector3 nowPos = hit.point + ur * wheel.radius;
            Vector3 finalPos;
            finalPos.x = nowPos.x;
            // A wheel rises to a bump at once but drops at most 20 units per second, which softens
            // the drop into dips.
            if (nowPos.y > prelwPos.y) {
                finalPos.y = nowPos.y;
            } else {
                finalPos.y = Mathf.MoveTowards(prelwPos.y, nowPos.y, Time.deltaTime * 20);
            }
            finalPos.z = nowPos.z;
            wheel.root.position = finalPos;
            wheel.root.rotation = transform.rotation;
            // Starts from the car's rotation, then rolls about X and, for front wheels, yaws by
            // steer.
            wheel.root.localRotation *= Quaternion.Euler(wheel.rotate, wheel.isForwad ? steer : 0, 0);

        } else {
            // With no ground hit, the wheel returns to its rest point on the body.
            wheel.root.position = pos;
        }
    }
    void InitWheel(Wheel wheel) {
        wheel.rotate = 0;
        wheel.firstPosition = wheel.root.localPosition;
        wheel.root.parent = null;
    }
    void ControlProcess() {
        if (Input.GetKey(KeyCode.Space)) {
            // Braking combines a proportional ease toward zero with a fixed decrease of breakPower
            // per second.
            speed = Mathf.Lerp(speed, 0, Time.deltaTime * 0.1f);
            speed = Mathf.MoveTowards(speed, 0, Time.deltaTime * setup.engine.breakPower);
        } else if (Input.GetAxisRaw("Vertical") > 0) {
            speed = Mathf.MoveTowards(speed, setup.engine.maxSpeed, Time.deltaTime * setup.engine.acceleration);
        } else if (Input.GetAxisRaw("Vertical") < 0) {
            // Reverse is capped at 30 percent of top speed; with maxSpeed 50 that is -15.
            speed = Mathf.MoveTowards(speed, -setup.engine.maxSpeed * 0.3f, Time.deltaTime * setup.engine.acceleration);
        } else {
            speed = Mathf.Lerp(speed, 0, Time.deltaTime * 0.2f);
            speed = Mathf.MoveTowards(speed, 0, Time.deltaTime * 0.5f);
        }

        if(craft.status != Craft.Status.PlayMode) {
            // Steer range shrinks or grows with the smoothed forward speed through the shared
            // speed curve, scaled by the horizontal axis.
            steer = Mathf.Lerp(steer, ShareResources.instacnce.speedToSteerCar.Evaluate(Mathf.Abs(forwadSpeed_lateUpdateSmooth)) * Input.GetAxisRaw("Horizontal"), Time.deltaTime * 3);
        }
        forwadSpeed_lateUpdateSmooth = Mathf.Lerp(forwadSpeed_lateUpdateSmooth, forwadSpeed_lateUpdate, Time.deltaTime * 4);
    }
    #region animal-ai
    private NavMeshAgent navMeshAgnet;
    public Transform target;
    private float forwadSpeed_lateUpdateSmooth;
    private void AI_MoveTo(Vector3 point) {
        // Stops any earlier move so only one coroutine writes speed and steer at a time.
        if (_ai_move_to_c != null) {
            StopCoroutine(_ai_move_to_c);
        }
        _ai_move_to_c = StartCoroutine(_AI_MoveTo(point));
    }
    IEnumerator _AI_MoveTo(Vector3 point) {
        navMeshAgnet.SetDestination(point);
        // Waits a few frames so the agent has time to compute the path before corners are read.
        yield return true;
        yield return new WaitForEndOfFrame();
        yield return true;
        while (true) {
            if (navMeshAgnet.path.corners.Length > 1) {
                // corners[0] is the path start, so corners[1] is the next point to head for.
                Vector3 pos = navMeshAgnet.path.corners[1];
                float diff = _ai_angle_to_target(pos);
                steer = Mathf.MoveTowards(steer, Mathf.Clamp(diff, -50, 50), Time.deltaTime * 60);
                // Target speed falls with the heading error: 0 degrees gives maxSpeed, and 50
                // degrees with maxSpeed 50 gives 50/5.5, about 9.1.
                speed = Mathf.MoveTowards(speed, (setup.engine.maxSpeed / (1 + Mathf.Abs(diff * 0.09f))), Time.deltaTime * setup.engine.acceleration);
                Debug.DrawLine(transform.position, pos);
            } else {
                steer = Mathf.MoveTowards(steer, 0, Time.deltaTime * 60);
            }
            // Within 7 units the car brakes at half breakPower until speed reaches zero, then
            // leaves the loop.
            if (Vector3.Distance(transform.position, point) < 7) {
                while (speed > 0) {
                    speed = Mathf.MoveTowards(speed, 0, Time.deltaTime * setup.engine.breakPower * 0.5f);
                    yield return true;
                }
                break;
            }
            yield return true;
            Debug.Log("OK");
        }
        // The isDone flag makes the command report completion only once.
        if(_aiMoveJob != null && !_aiMoveJob.isDone) {
            _aiMoveJob.isDone = true;
            _aiMoveJob.command.DoneCommand(gameObject);
        }
    }
    float _ai_angle_to_target(Vector3 pos) {
        Vector3 targetDir = pos - transform.position;
        // sign between vectors tells which direction to turn
        float d = Vector3.Dot(transform.right, targetDir);
        // A target to the right gives a positive angle, matching the positive steer that
        // RotateAround in FixedUpdate uses to turn right.
        float angle = Vector3.Angle(transform.forward, targetDir) * Mathf.Sign(d);
        return angle;
    }
    Coroutine _ai_move_to_c;
    Human.AICommandJob _aiMoveJob;
    public void SetCommandNode(CommandNode cNode) {
        // A null node is ignored; both move commands follow the same path, falling back to the
        // node's own transform when it has no target transform.
        if (cNode) {
            bool done = false;
            switch (cNode.command) {
                case GameCommands.MoveToFast:
                _aiMoveJob = new Human.AICommandJob();
			    if(!cNode._transformValue) {
                    cNode._transformValue = cNode.transform;
                }
				_aiMoveJob.command = cNode; 
                AI_MoveTo(cNode._transformValue.position);
                break;
                case GameCommands.MoveToSlow:
                _aiMoveJob = new Human.AICommandJob();
			    if(!cNode._transformValue) {
                    cNode._transformValue = cNode.transform;
                }
				_aiMoveJob.command = cNode; 
                AI_MoveTo(cNode._transformValue.position);
                break;
            }
            if (done) {
                cNode.DoneCommand(gameObject);
            }
        }
    }
    #endregion
    #region Cam
    public enum Mode {
        None, CraftRecordMode
    }

    Vector3 camLinkSpringTemp;
    CamLink camLink;
    private IEnumerator MakeCamera() {
        // After two frames the first-person player and input are turned off and the camera rig
        // takes over through CamLink.Set.
        GameObject cam = Instantiate<GameObject>(ShareResources.instacnce.camLinkSourcePerfab);
        cam.transform.localPosition = Vector3.zero;
        cam.transform.localRotation = Quaternion.identity;
        camLink = cam.GetComponent<CamLink>();
        yield return true;
        yield return true;
        FPSPlayer.instance.gameObject.SetActive(false);
        InputSystem.SetInputActive(false);
        camLink.Set();
    }
    #endregion
}
