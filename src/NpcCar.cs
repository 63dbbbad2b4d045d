/*
 * Moves a traffic car straight ahead at its own speed each physics step. It hands itself back to
 * Game's pool when it is more than 10 units behind the player, farther ahead than NPC_DISAPPEAR_Z,
 * or below y -5. Collisions slow a following car, give crash effects with the player, or remove
 * the lighter of two traffic cars after a second.
 */
using UnityEngine;

public class NpcCar : Car
{
    /// <summary>
    /// Lane id from init; Game maps it back to its lane count.
    /// </summary>
    private int roadIdx = 1;

    void Awake()
    {
        enabled = true;

        trans = transform;
        rigid = GetComponent<Rigidbody>();
        checkFlashRender(trans);
    }

    void FixedUpdate()
    {
        if (!PlayerCar.isReady || GameUI.paused)
        {
            return;
        }

        // While flashing, the car does not move forward.
        if (!flashState)
        {
            trans.Translate(moveSpeed * Global.VECTOR_FORWARD * Time.fixedDeltaTime);
        }

        Vector3 pos = trans.position;
        float playerZ = PlayerCar.instance.getTrans().position.z;
        if (playerZ > pos.z + 10 || pos.z > playerZ + Global.NPC_DISAPPEAR_Z || pos.y < -5)
        {
            Game.instance.recycleNpcCar(this);
        }
        updateState();
    }

    void OnCollisionEnter(Collision colInfo)
    {
        Transform otherTrans = colInfo.transform;
        // Hitting another car's NPC_DETECT object makes that car brake to one below this car's
        // speed, subject to the clamp in setMoveSpeed: 40 here gives 39.
        if (otherTrans.name.Equals(Global.NPC_DETECT))
        {
            NpcCar otherCar = otherTrans.root.GetComponent<NpcCar>();
            otherCar.brake(moveSpeed-1);
        }
        else 
        {
            Car car = otherTrans.root.GetComponent<Car>();
            if (null != car)
            {
                if (car is PlayerCar)
                {
                    // Below a player speed of 60, both cars flash and this one is recycled after a
                    // second; at 60 or above, only the player car flashes with -1 and this car
                    // stays.
                    if (((PlayerCar)car).getMoveSpeed() < 60f)
                    {
                        AudioPlayer.instance.playSound(Global.GameSound.LowCrash.ToString());
                        ((PlayerCar)car).flashCar(0);
                        flashCar(0);
                        DelayInvoke.delayDo(() => { Game.instance.recycleNpcCar(this); }, 1f);
                    }
                    else
                    {
                        AudioPlayer.instance.playSound(Global.GameSound.HardCrash.ToString());
                        ((PlayerCar)car).flashCar(-1);
                    }
                }
                else if (car is NpcCar)
                {
                    //调整一下位置
                    Vector3 pos = trans.position;
                    // Puts the car back on the road, upright and with its body reset, before
                    // settling the crash.
                    pos.y = 0.1f;
                    trans.position = pos;
                    trans.eulerAngles = Global.VECTOR_ZERO;
                    resetRigid();
                    if (!flashState && !car.flashState)
                    {
                        // The lighter car is flashed and recycled after a second; with equal mass,
                        // the other car is the one chosen.
                        if (getMass() < car.getMass())
                        {
                            car = this;
                        }
                        car.flashCar(0);
                        DelayInvoke.delayDo(() => { Game.instance.recycleNpcCar((NpcCar)car); }, 1f);
                    }
                }
            }
        }
    }

    public void init(float posZ, int roadId, float speed)
    {
        base.init(false);

        Vector3 pos = Vector3.zero;
        pos.z = posZ;
        pos.y = 0.1f;
        // Puts the car at the centre of its lane, half a width back toward zero: roadId 2 gives
        // 1.5 widths, and roadId -1 gives -0.5 widths.
        pos.x = Global.ROAD_WIDTH * roadId + Global.HALF_ROAD_WIDTH * (roadId > 0 ? -1 : 1);
        trans.position = pos;
        trans.eulerAngles = Vector3.zero;

        roadIdx = roadId;
        initSpeed = speed;
        moveSpeed = speed;

        if (null != rigid)
        {
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
            // All constraints are frozen, so the body is not moved by physics; motion comes from
            // Translate in FixedUpdate.
            rigid.constraints = RigidbodyConstraints.FreezeAll;
        }
        enabled = true;
    }

    public int getRoadIdx()
    {
        return roadIdx;
    }

    public void brake(float toSpeed)
    {
        setMoveSpeed(toSpeed);
    }

    /// <summary>
    /// The base value is clamped to Game's NPC speed range afterwards.
    /// </summary>
    protected override void setMoveSpeed(float speed)
    {
        base.setMoveSpeed(speed);
        if (moveSpeed > Game.instance.npcCarMaxSpeed)
        {
            moveSpeed = Game.instance.npcCarMaxSpeed;
        }
        else if (moveSpeed < Game.instance.npcCarMinSpeed)
        {
            moveSpeed = Game.instance.npcCarMinSpeed;
        }
    }
}
