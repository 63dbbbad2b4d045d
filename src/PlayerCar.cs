using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// The player's car. It starts itself when Game instantiates it, drives on each fixed step from the
/// held controls or the tilt, and keeps the camera rig (Game's transform) behind it.
/// </summary>
public class PlayerCar : Car
{
    public enum AnimState
    {
        Acc,
        Brake,
        Left,
        Right
    }

    public static PlayerCar instance = null;
    public static bool isReady = false;
    public static bool dying = false;

    // Stats map to driving figures: top speed is twice the speed stat, so car 0 (35) reaches 70,
    // and speed, acceleration and braking are in units per second.
    private const float SPEED_RATE = 2F;
    private const float ACC_RATE = 0.5F;
    private const float BRAKE_RATE = 1F;
    private const float HANDLE_RATE = 0.1F;

    // The centre of the outermost lane, as NpcCar.init places lane 2.
    private const float MAX_X = Global.ROAD_WIDTH * Global.MAX_ROAD_IDX - Global.HALF_ROAD_WIDTH;

    private Animation anim;
    private bool closeCam = false;
    private float maxSpeed;
    private float accSpeed;
    private float brakeSpeed;
    private float handleSpeed;

    void Awake()
    {
        instance = this;
        trans = transform;
        rigid = GetComponent<Rigidbody>();
        anim = GetComponent<Animation>();
        checkFlashRender(trans);
        init(false);
    }

    public override void init(bool revive)
    {
        base.init(revive);

        int car = PlayerData.curCarIdx;
        maxSpeed = Global.getCarStat(Global.BASE_SPEED, PlayerData.speedUpgradeLevel, car) * SPEED_RATE;
        accSpeed = Global.getCarStat(Global.BASE_ACC, PlayerData.accUpgradeLevel, car) * ACC_RATE;
        brakeSpeed = Global.getCarStat(Global.BASE_BRAKE, PlayerData.brakeUpgradeLevel, car) * BRAKE_RATE;
        handleSpeed = Global.getCarStat(Global.BASE_HANDLE, PlayerData.handleUpgradeLevel, car) * HANDLE_RATE;

        trans.position = new Vector3(Global.HALF_ROAD_WIDTH, 0.1f, 0);
        trans.eulerAngles = Global.VECTOR_ZERO;
        initSpeed = Game.instance.playerCarInitSpeed;
        setMoveSpeed(initSpeed);

        GetComponent<MeshRenderer>().materials[0].color = Global.COLOR_VALUE[PlayerData.curColorIdx[car]];
        if (null != rigid)
        {
            rigid.constraints = Global.CAR_RIGID_CONST;
        }
        resetRigid();

        dying = false;
        isReady = true;
        updateCam();
    }

    void FixedUpdate()
    {
        if (!isReady || dying || GameUI.paused)
        {
            return;
        }

        float dt = Time.fixedDeltaTime;
        if (GameUI.brakePressed)
        {
            setMoveSpeed(System.Math.Max(0, moveSpeed - brakeSpeed * dt));
        }
        else if (GameUI.accPressed || Global.GasMode.AUTO == PlayerData.gasMode)
        {
            setMoveSpeed(System.Math.Min(maxSpeed, moveSpeed + accSpeed * dt));
        }

        float side = 0;
        if (Global.ControlMode.BUTTON == PlayerData.controlMode)
        {
            side = (GameUI.rightPressed ? 1 : 0) - (GameUI.leftPressed ? 1 : 0);
        }
        else
        {
            // Full tilt at the default sensitivity of 0.5 steers as fast as a held button.
            side = Input.acceleration.x * PlayerData.sensitivity * 2;
        }

        Vector3 pos = trans.position;
        pos.x = System.Math.Max(-MAX_X, System.Math.Min(MAX_X, pos.x + side * handleSpeed * dt));
        pos.z += moveSpeed * dt;
        trans.position = pos;

        move();
        updateState();
        updateCam();
    }

    /// <summary>
    /// Normal view behind the car, pulled back with a wider field above HIGH_SPEED, or the close view.
    /// </summary>
    private void updateCam()
    {
        Game game = Game.instance;
        float h = game.camNormalH;
        float z = game.camNormalZ;
        float field = game.camNormalField;
        float angleX = game.camNormalAngleX;
        if (closeCam)
        {
            h = game.cam2H;
            z = game.cam2Z;
            angleX = 0;
        }
        else if (moveSpeed > Global.HIGH_SPEED)
        {
            z = game.camSpeedZ;
            field = game.camSpeedField;
        }

        Vector3 pos = trans.position;
        game.getTrans().position = new Vector3(pos.x, h, pos.z - z);
        game.getTrans().eulerAngles = new Vector3(angleX, 0, 0);
        Game.mainCam.fieldOfView = field;
    }

    public void changeCamMode()
    {
        closeCam = !closeCam;
        updateCam();
    }

    /// <summary>
    /// A new hit costs CAR_HIT_LOSS_SPEED and shakes the camera; a negative lossLife takes lives
    /// through GameUI, which revives or kills the car.
    /// </summary>
    public override void flashCar(int lossLife)
    {
        bool newHit = !flashState;
        base.flashCar(lossLife);

        if (!isReady || dying || GameUI.paused)
        {
            return;
        }

        if (newHit)
        {
            setMoveSpeed(System.Math.Max(0, moveSpeed - Global.CAR_HIT_LOSS_SPEED));
            Game.instance.shakeCam(new Vector3(0.2f, 0.2f, 0));
        }

        if (lossLife < 0)
        {
            GameUI.instance.updateLife(lossLife);
        }
    }

    /// <summary>
    /// The car stops, and the game-over dialog opens a moment later.
    /// </summary>
    public void showDie()
    {
        dying = true;
        setMoveSpeed(0);
        resetRigid();
        DelayInvoke.delayDo(() => { Facade.Instance.SendNotification(Global.GAME_TO_GAMEOVER); }, 1f);
    }

    public void playAnim(AnimState state)
    {
        if (null != anim)
        {
            anim.Play(state.ToString());
        }
    }

    public Transform getTrans()
    {
        return trans;
    }

    public float getMoveSpeed()
    {
        return moveSpeed;
    }
}
