/*
 * Drives the first-person arms and camera in code, not from Animator curves. FixedUpdate smooths
 * the player's aim angle velocity and advances three recoil springs and the tilt value at a fixed
 * rate. Fire() adds kicks to those springs' companion values, so the recoil appears over the next
 * fixed steps. LateUpdate (skipped while paused) runs Process, which adds sine walk sway to the
 * anim* fields, places animatorRoot from yAngleBone, rotates it around the aim point and both
 * hands, pulls the aim point onto the camera as aiming completes, and writes the camera's local
 * rotation.
 */
using UnityEngine;

[System.Serializable]
public class FpsWeaponAnimGeneratorParams
{
    /// <summary>
    /// Each axis of a channel yields Sin(animTimer * speed.axis * channel multiplier + seed.axis) *
    /// power.axis, so the float scales every axis' frequency, seed is a phase in radians and power
    /// the amplitude; with power 2, the sway on that axis swings between -2 and 2.
    /// </summary>
    public float leftHandRotSpeed = 1.0f;    
    public Vector3 leftHandRot_power;
    public Vector3 leftHandRot_speed;
    public Vector3 leftHandRot_seed;

    public float handPosSpeedA = 1.0f;
    public Vector3 handPos_power;
    public Vector3 handPos_speed;
    public Vector3 handPos_seed;

    public float cameraRotSpeedA = 1.0f;
    public Vector3 cameraRot_power;
    public Vector3 cameraRot_speed;
    public Vector3 cameraRot_seed;
}
/// <summary>
/// FPSプレイヤーのアニメを制御するメインスクリプト。
/// </summary>
public class FPSAnimSystem : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so when several instances exist the last one to wake is the one kept.
    /// </summary>
    public static FPSAnimSystem instance;

    FPSPlayer fpsPlayer;

    public Transform animatorRoot;
    Animator animator;
    public Transform leftHand;
    public Transform rightHand;

    public Transform angleBone;
    public Transform yAngleBone;
    public Transform heightBone;
    public float angle;
    public float yAngle;
    /// <summary>
    /// FOVの値。
    /// </summary>
    [Space(20.0f)]
    public float anim_fov_01;
    /// <summary>
    /// エイムの掌握度合い。1.0fでFPS視点を固定。
    /// </summary>
    [Space(20.0f)]
    public float anim_amingAlignment;
    /// <summary>
    /// エイム回転増減値。武器での補正。
    /// </summary>
    [Space(10.0f)]
    public float animAimRotX;
    /// <summary>
    /// エイム回転増減値。武器での補正。
    /// </summary>
    public float animAimRotY;
    /// <summary>
    /// 左手回転増減値。武器での補正。
    /// </summary>
    [Space(10.0f)]
    public float animLeftHandRotX;
    /// <summary>
    /// 左手回転増減値。武器での補正。
    /// </summary>
    public float animLeftHandRotY;
    /// <summary>
    /// 左手回転増減値。武器での補正。
    /// </summary>
    public float animLeftHandRotZ;
    /// <summary>
    /// 右手回転増減値。武器での補正。
    /// </summary>
    [Space(10.0f)]
    public float animRightHandRotX;
    /// <summary>
    /// 右手回転増減値。武器での補正。
    /// </summary>
    public float animRightHandRotY;
    /// <summary>
    /// 右手回転増減値。武器での補正。
    /// </summary>
    public float animRightHandRotZ;
    /// <summary>
    /// pカメラ回転増減値。武器での補正。
    /// </summary>
    [Space(10.0f)]
    public float animCamRotX;
    /// <summary>
    /// pカメラ回転増減値。武器での補正。
    /// </summary>
    public float animCamRotY;

    public float animCamRotZ;
    /// <summary>
    /// 武器座標増減値。武器での補正。
    /// </summary>
    [Space(10.0f)]
    public float animHandPosX;
    /// <summary>
    /// 武器座標増減値。武器での補正。
    /// </summary>
    public float animHandPosY;
    /// <summary> 
    /// 武器座標増減値。武器での補正。
    /// </summary>
    public float animHandPosZ;

    /// <summary>
    /// Smoothed copy of the player's angle velocity, each axis clamped to ±4 before smoothing; the
    /// Temp field is the ref companion that FSpring carries between fixed steps.
    /// </summary>
    Vector2 fpsAngleVelocity;
    Vector2 fpsAngleVelocityTemp;

    /// <summary>
    /// Each recoil spring pairs a value that settles back to 0 with the ref companion FSpring
    /// updates; Fire writes only the companions, and Process reads only the values.
    /// </summary>
    float fireZPos_spring;
    float fireZPos_spring_temp;

    float fireXRot_spring;
    float fireXRot_spring_temp;

    float fireZRot_spring;
    float fireZRot_spring_temp;

    /// <summary>
    /// エクストラなカメラ回転。主な用途はバネ類。
    /// </summary>
    [HideInInspector]
    public Vector3 extra_animCamRot;

    /// <summary>
    /// プレーヤーの高さ
    /// </summary>
    [Space(10.0f)]
    public float animPlayerHeight = 1.2f;

    /// <summary>
    /// 入力の傾きからカメラのZ軸回転に加える値。
    /// </summary>
    float cameraXTilt;

    /// <summary>
    /// セットアップモード。歩行アニメの重みを常に1.0にする。
    /// </summary>
    public bool setupMode;
    /// <summary>
    /// Phase of the walk sway; it advances only while the player moves, so the sway holds its pose
    /// when standing still.
    /// </summary>
    float animTimer;
    /// <summary>
    /// Eased toward Clamp01(speed * 12), so any speed of 1/12 or more counts as full walking.
    /// </summary>
    float velocityMagnitude;
    private void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        fpsPlayer = GetComponent<FPSPlayer>();
        animator = GetComponent<Animator>();
    }
    // Update is called once per frame
    void LateUpdate()
    {
        // Only Process is skipped while paused; FixedUpdate has no pause check, so the springs and
        // tilt keep running.
        if (GameManager.P.pause) return;

        Process();
    }
    private void FixedUpdate()
    {
        // Clamping to ±4 caps the sway from fast mouse turns before the spring smooths it; an
        // input of 9 is treated as 4.
        Vector2 lastAngleV = fpsPlayer.GetAngleVelocity();
        lastAngleV.x = Mathf.Clamp(lastAngleV.x, -4.0f, 4.0f);
        lastAngleV.y = Mathf.Clamp(lastAngleV.y, -4.0f, 4.0f);
        fpsAngleVelocity = SRUtil.FSpring(fpsAngleVelocity, lastAngleV, ref fpsAngleVelocityTemp, 16.0f, 12.0f);

        //FIRE反動Z
        fireZPos_spring = SRUtil.FSpring(fireZPos_spring, 0.0f, ref fireZPos_spring_temp, 35.0f, 20.0f);
        //FIRE反動X
        fireXRot_spring = SRUtil.FSpring(fireXRot_spring, 0.0f, ref fireXRot_spring_temp, 25.0f, 8.0f);
        //FIRE反動Z
        fireZRot_spring = SRUtil.FSpring(fireZRot_spring, 0.0f, ref fireZRot_spring_temp, 7.0f, 5.0f);

        // Moves about fixedDeltaTime * 6 of the remaining gap per step, toward -Tilt * 20; a Tilt
        // of 1 targets -20 degrees of camera roll.
        cameraXTilt = Mathf.Lerp(cameraXTilt, -InputSystem.Tilt * 20.0f, Time.fixedDeltaTime * 6.0f);
    }


    /// <summary>
    /// 射撃の反動をバネに加える。
    /// </summary>
    public void Fire()
    {
        FPSPlayer.WeaponClass current = FPSPlayer.GetCurrentWeapon();
        // Recoil damping by aim: alignment 0 gives zp = 1 and full kick, 1 gives 0.1; lagPower.x
        // of 1 at zp 1 subtracts 30 from the X-rotation companion.
        float zp = Mathf.Lerp(1.0f, 0.1f, anim_amingAlignment);

        fireZPos_spring_temp += current.lagPower.z;
        // The push-back companion is kept within [-1, lagLimitZ], so rapid fire cannot stack the
        // kick beyond the weapon's limit.
        fireZPos_spring_temp = Mathf.Clamp(fireZPos_spring_temp, -1.0f, current.lagLimitZ);

        fireXRot_spring_temp -= current.lagPower.x * 30.0f * zp;
        fireZRot_spring_temp -= current.lagPower.y * 10.0f * zp;

    }


    /// <summary>
    /// 現在のFovを返す。武器側。
    /// </summary>
    /// <returns></returns>
    public float GetFov()
    {
        FPSPlayer.WeaponClass current = FPSPlayer.GetCurrentWeapon();
        if(current == null)
        {
            return 60.0f;
        }
        // The inner Lerp picks the aim FOV along zoomScroll, the outer blends from the hip FOV by
        // alignment; with noAimFov 70, aimFov 50, aimFov_ZoomMax 20 and zoomScroll 0.5 the aim FOV
        // is 35, and alignment 0.5 gives 52.5.
        return Mathf.LerpUnclamped(current.noAimFov, Mathf.Lerp(current.aimFov, current.aimFov_ZoomMax, FPSPlayer.instance.zoomScroll), anim_amingAlignment);
    }

    void Process()
    {
        FPSPlayer.WeaponClass current = FPSPlayer.GetCurrentWeapon();

        Vector3 velo = fpsPlayer.GetVelosity();
        // Smoothed at Time.deltaTime * 10 per frame so sway fades in and out instead of snapping
        // when movement starts or stops.
        velocityMagnitude = Mathf.Lerp(velocityMagnitude, Mathf.Clamp01(velo.magnitude * 12), Time.deltaTime * 10.0f);


        if (current != null)
        {
            // Sway weight: setupMode forces 1 for tuning, otherwise the current clip's walkWeight,
            // and 0 with no clip so the sway is muted.
            float w = 0.0f;
            if (setupMode)
            {
                w = 1.0f;
            }
            else if (fpsPlayer.currentClip)
            {
                w = fpsPlayer.currentClip.walkWeight;
            }
            else
            {
                w = 0.0f;
            }
            FpsWeaponAnimGeneratorParams currentWalkAnimSetting = current.walkAnimSettings;

                
            // Aim damping shared by most offsets below: alignment 0 gives 1, 0.5 gives 0.56, 1
            // gives 0.12.
            float zAIm = Mathf.Lerp(1.0f, 0.12f, anim_amingAlignment);

            

            velo.y = 0.0f;

            animTimer += Time.deltaTime * velocityMagnitude;
            //計算
            //左
            Vector3 tmp_left = Vector3.zero;
            tmp_left.x += Mathf.Sin(animTimer * currentWalkAnimSetting.leftHandRot_speed.x * currentWalkAnimSetting.leftHandRotSpeed + currentWalkAnimSetting.leftHandRot_seed.x) * currentWalkAnimSetting.leftHandRot_power.x;
            tmp_left.y += Mathf.Sin(animTimer * currentWalkAnimSetting.leftHandRot_speed.y * currentWalkAnimSetting.leftHandRotSpeed + currentWalkAnimSetting.leftHandRot_seed.y) * currentWalkAnimSetting.leftHandRot_power.y;
            tmp_left.z += Mathf.Sin(animTimer * currentWalkAnimSetting.leftHandRot_speed.z * currentWalkAnimSetting.leftHandRotSpeed + currentWalkAnimSetting.leftHandRot_seed.z) * currentWalkAnimSetting.leftHandRot_power.z;
            // The sway term is added onto the field's existing value, so the field keeps what it
            // already held in addition to this frame's sway.
            animLeftHandRotX = animLeftHandRotX + tmp_left.x * w * zAIm;
            animLeftHandRotY = animLeftHandRotY + tmp_left.y * w * zAIm;
            animLeftHandRotZ = animLeftHandRotZ + tmp_left.z * w * zAIm;
            //曲
            Vector3 tmp_hand = Vector3.zero;
            tmp_hand.x += Mathf.Sin(animTimer * currentWalkAnimSetting.handPos_speed.x * currentWalkAnimSetting.handPosSpeedA + currentWalkAnimSetting.handPos_seed.x) * currentWalkAnimSetting.handPos_power.x;
            tmp_hand.y += Mathf.Sin(animTimer * currentWalkAnimSetting.handPos_speed.y * currentWalkAnimSetting.handPosSpeedA + currentWalkAnimSetting.handPos_seed.y) * currentWalkAnimSetting.handPos_power.y;
            tmp_hand.z += Mathf.Sin(animTimer * currentWalkAnimSetting.handPos_speed.z * currentWalkAnimSetting.handPosSpeedA + currentWalkAnimSetting.handPos_seed.z) * currentWalkAnimSetting.handPos_power.z;
            animHandPosX = animHandPosX + tmp_hand.x * w * zAIm;
            animHandPosY = animHandPosY + tmp_hand.y * w * zAIm;
            animHandPosZ = animHandPosZ + tmp_hand.z * w * zAIm;
            //心
            Vector3 tmp_cam = Vector3.zero;
            tmp_cam.x += Mathf.Sin(animTimer * currentWalkAnimSetting.cameraRot_speed.x * currentWalkAnimSetting.cameraRotSpeedA + currentWalkAnimSetting.cameraRot_seed.x) * currentWalkAnimSetting.cameraRot_power.x;
            tmp_cam.y += Mathf.Sin(animTimer * currentWalkAnimSetting.cameraRot_speed.y * currentWalkAnimSetting.cameraRotSpeedA + currentWalkAnimSetting.cameraRot_seed.y) * currentWalkAnimSetting.cameraRot_power.y;
            tmp_cam.z += Mathf.Sin(animTimer * currentWalkAnimSetting.cameraRot_speed.z * currentWalkAnimSetting.cameraRotSpeedA + currentWalkAnimSetting.cameraRot_seed.z) * currentWalkAnimSetting.cameraRot_power.z;
            animCamRotX = animCamRotX + tmp_cam.x * w * zAIm; 
            animCamRotY = animCamRotY + tmp_cam.y * w * zAIm;
            animCamRotZ = animCamRotZ + tmp_cam.z * w * zAIm;



            //ルート初期化
            angleBone.localEulerAngles = Vector3.zero;
            heightBone.localPosition = Vector3.zero;

            //Animator適応がないので、Velocityで回転
            Vector2 eulerAngle = Vector2.zero;
            Vector3 leftHandEuler = Vector3.zero;
            Vector3 rightHandEuler = Vector3.zero;
            eulerAngle += new Vector2(animAimRotX, animAimRotY) * zAIm;
            if (fpsPlayer.currentClip)
            {
                // Clip rotations are scaled by the clip's weight and by zAIm, so a clip at weight
                // 0.5 while fully aimed contributes 0.5 * 0.12 = 0.06 of its value.
                eulerAngle += new Vector2(fpsPlayer.currentClip.animAimRotX, fpsPlayer.currentClip.animAimRotY) * fpsPlayer.currentClip.weight * zAIm;
            }
            leftHandEuler += new Vector3(animLeftHandRotX, animLeftHandRotY, animLeftHandRotZ) * zAIm;
            rightHandEuler += new Vector3(animRightHandRotX, animRightHandRotY, animRightHandRotZ) * zAIm;

            if (fpsPlayer.currentClip)
            {
                leftHandEuler += new Vector3(fpsPlayer.currentClip.animLeftHandRotX, fpsPlayer.currentClip.animLeftHandRotY, fpsPlayer.currentClip.animLeftHandRotZ) * fpsPlayer.currentClip.weight * zAIm;

                rightHandEuler += new Vector3(fpsPlayer.currentClip.animRightHandRotX, fpsPlayer.currentClip.animRightHandRotY, fpsPlayer.currentClip.animRightHandRotZ) * fpsPlayer.currentClip.weight * zAIm;
            }

            // Recoil springs are added after the zAIm scaling, so the X and Z recoil rotation is
            // not reduced again by aiming here; Fire already damped the kick through zp.
            rightHandEuler.x += fireXRot_spring;
            rightHandEuler.z += fireZRot_spring;

            //回転適応
            eulerAngle.x = -fpsAngleVelocity.x * 0.4f * current.aimVelocityIntencity;
            eulerAngle.y = fpsAngleVelocity.y * 0.2f * current.aimVelocityIntencity;


            // offsetAimRot applies only in proportion to alignment, reaching its full value when
            // fully aimed.
            eulerAngle += current.offsetAimRot * anim_amingAlignment;



            //腕のルートポジション
            Vector3 xA = yAngleBone.transform.up;
            Vector3 zA = yAngleBone.transform.right;
            // Root starts exactly on yAngleBone each frame, so nothing from the previous frame's
            // placement carries over.
            animatorRoot.position = yAngleBone.transform.position;
            animatorRoot.rotation = yAngleBone.transform.rotation * Quaternion.Euler(current.handOffsetRotation * (1.0f - anim_amingAlignment) * zAIm);
            // Hand offset fades out as alignment reaches 1; recoil moves the root along -z and the
            // walk sway is taken at 1/10 scale, both damped by zAIm; a sway of 0.5 with zAIm 1
            // shifts 0.05 units.
            animatorRoot.localPosition = animatorRoot.localPosition + (current.handOffsetPosition * (1.0f - anim_amingAlignment)) + (new Vector3(0, 0, -fireZPos_spring) + new Vector3(animHandPosX * 0.1f,animHandPosY*0.1f,animHandPosZ*0.1f))*zAIm;

            if (current.aimTransform != null)
            {
                // Turning around the aim point rather than the root keeps the sights in place
                // while the arms swing; x turns about yAngleBone's up axis and y about its right
                // axis.
                animatorRoot.RotateAround(current.aimTransform.position, xA, eulerAngle.x + animAimRotX);
                animatorRoot.RotateAround(current.aimTransform.position, zA, eulerAngle.y + animAimRotY);
            }
            // Each RotateAround reads animatorRoot's axes after the previous turn, so the order
            // up, forward, right for each hand changes the result.
            animatorRoot.RotateAround(rightHand.position, animatorRoot.up, rightHandEuler.y);
            animatorRoot.RotateAround(rightHand.position, animatorRoot.forward, rightHandEuler.z);
            animatorRoot.RotateAround(rightHand.position, animatorRoot.right, rightHandEuler.x);
            animatorRoot.RotateAround(leftHand.position, animatorRoot.up, leftHandEuler.y);
            animatorRoot.RotateAround(leftHand.position, animatorRoot.forward, leftHandEuler.z);
            animatorRoot.RotateAround(leftHand.position, animatorRoot.right, leftHandEuler.x);
            //回転修正――位置
            if (fpsPlayer.camLink && current.aimTransform != null)
            {
                // The aim point's offset from the camera is measured in yAngleBone's local space;
                // adding it scaled by alignment slides the root so that, at alignment 1, the aim
                // point meets the camera on x and y, while zeroing z keeps the weapon's depth.
                Vector3 otherP = yAngleBone.transform.InverseTransformPoint(fpsPlayer.camLink.transform.position);
                Vector3 thisP = yAngleBone.transform.InverseTransformPoint(current.aimTransform.position);
                Vector3 outP = (otherP - thisP) * anim_amingAlignment;
                outP.z = 0.0f;
                animatorRoot.localPosition = animatorRoot.localPosition + outP;
            }
            //回転修正――カメラ
            if (fpsPlayer && fpsPlayer.camLink)
            {
                // Camera roll combines the z sway with the input tilt; clip camera rotation and
                // extra_animCamRot are both damped by zAIm before the sum overwrites the camera's
                // local angles.
                Vector3 camOutAngle = new Vector3(animCamRotX, animCamRotY, animCamRotZ + cameraXTilt);
                if (fpsPlayer.currentClip)
                {
                    camOutAngle = camOutAngle + new Vector3(fpsPlayer.currentClip.animCamRotX, fpsPlayer.currentClip.animCamRotY, fpsPlayer.currentClip.animCamRotZ) * fpsPlayer.currentClip.weight * zAIm;
                }
                camOutAngle += extra_animCamRot * zAIm;
                fpsPlayer.camLink.transform.localEulerAngles = camOutAngle;
            }

            angleBone.localEulerAngles = new Vector3(angle, 0.0f, 0.0f);
            yAngleBone.localEulerAngles = new Vector3(0.0f, yAngle, 0.0f);

            // Height is applied relative to 1.5, so the default 1.2 lowers the bone by 0.3.
            heightBone.localPosition = new Vector3(0.0f, animPlayerHeight - 1.5f, 0.0f);
        }
        

    }
}
